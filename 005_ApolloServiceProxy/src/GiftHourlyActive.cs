using System.Collections.Generic;
using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Active hour windows per gift, all addressed by gift id.
    /// </summary>
    public static class GiftHourlyActive
    {
        /// <summary>
        /// Gift hour aralığı listesini dönderir
        /// </summary>
        /// <param name="giftId">Giftin Id'si.</param>
        /// <returns></returns>
        public static async Task<ApiResult<IEnumerable<Models.GiftHourlyActive>>> GetList(int giftId)
        {
            return await HttpBase.Get<IEnumerable<Models.GiftHourlyActive>>($"GiftHourlyActive/{giftId}");
        }

        /// <summary>
        /// Gift hour aralığı listesi oluşturur.
        /// </summary>
        /// <param name="giftId">Giftin Id'si.</param>
        /// <param name="model">Hangi tarihten hangi tarihe kadar ödülün aktif olabilceğini berlirten entity dizisi.</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Create(int giftId, IEnumerable<Models.GiftHourlyActive> model)
        {
            // The whole window list for the gift is posted in one request.
            var response = await HttpBase.PostRaw($"GiftHourlyActive/{giftId}", model);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Belirtilen Id'ye göre gift hour active olanı siler.
        /// </summary>
        /// <param name="giftId">Giftin Id'si.</param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Delete(int giftId)
        {
            // Deletes by gift id, so every window of that gift is addressed by the same route used
            // to list them.
            var response = await HttpBase.DeleteRaw($"GiftHourlyActive/{giftId}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
