/*
 * Proxies shop images, which are listed per shop by board name and otherwise addressed by integer
 * id. Create returns the stored model. Both Update overloads and Delete return only whether the
 * response succeeded.
 */
namespace ApolloServiceProxy
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Models;

    public static class ShopImage
    {
        /// <summary>
        /// The board name is a path segment after list: the request goes to ShopImage/list/
        /// followed by the ToUrlString result.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.ShopImage>>> GetList(string shopBoardName)
        {
            return await HttpBase.Get<IEnumerable<Models.ShopImage>>(
                       "ShopImage/list/" + shopBoardName.ToUrlString());
        }

        public static async Task<ApiResult<Models.ShopImage>> Get(int id)
        {
            return await HttpBase.Get<Models.ShopImage>($"ShopImage/{id}");
        }

        public static async Task<ApiResult<Models.ShopImage>> Create(Models.ShopImage model)
        {
            return await HttpBase.Post("ShopImage", model);
        }

        public static async Task<ApiResult<bool>> Update(Models.ShopImage model)
        {
            var response = await HttpBase.PutRaw("ShopImage", model);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(int id)
        {
            var response = await HttpBase.DeleteRaw($"ShopImage/{id}");
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// This is the partial counterpart of the PUT Update. Only the given fields are patched,
        /// and the id sits in the path because no model is sent.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(int id, Dictionary<string, dynamic> fields)
        {
            var response = await HttpBase.PatchRaw($"ShopImage/{id}", fields);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
