using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Gift image wrappers: listed per gift, addressed by image id.
    /// </summary>
    public static class GiftImage
    {
        public static async Task<ApiResult<IEnumerable<Models.GiftImage>>> GetList(int giftId)
        {
            return await HttpBase.Get<IEnumerable<Models.GiftImage>>($"giftimage/?giftId={giftId}");
        }

        public static async Task<ApiResult<Models.GiftImage>> Create(Models.GiftImage model)
        {
            return await HttpBase.Post("giftimage", model);
        }

        /// <summary>
        /// The whole image record is replaced; its id travels inside the model.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(Models.GiftImage model)
        {
            var response = await HttpBase.PutRaw("giftimage", model);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(int id)
        {
            var response = await HttpBase.DeleteRaw($"giftimage/{id}");
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
