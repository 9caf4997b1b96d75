/*
 * Reads and posts the shop list tied to one extra point record, keyed by extraPointsId in the
 * route.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    public static class ExtraPointIncludedShop
    {
        public static async Task<ApiResult<IEnumerable<Models.ExtraPointIncludedShop>>> GetList(int extraPointsId)
        {
            return await HttpBase.Get<IEnumerable<Models.ExtraPointIncludedShop>>($"extrapointincludedshop/{extraPointsId}");
        }

        /// <summary>
        /// Posts the whole collection in one request and returns only whether the status code was a
        /// success.
        /// </summary>
        public static async Task<ApiResult<bool>> Create(int extraPointsId, IEnumerable<Models.ExtraPointIncludedShop> extraPointIncludedShops)
        {
            var response = await HttpBase.PostRaw($"extrapointincludedshop/{extraPointsId}", extraPointIncludedShops);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
