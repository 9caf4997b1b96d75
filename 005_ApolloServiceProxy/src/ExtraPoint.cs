/*
 * Thin async wrappers over the extraPoint REST routes. Reads and Create return the deserialized
 * body through HttpBase. Update, Delete and DeleteAll take the raw response and report only
 * whether the status code was a success, putting that flag in both the value and the success field
 * of ApiResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public static class ExtraPoint
    {
        /// <summary>
        /// API'den extra point listesi alır
        /// </summary>
        /// <param name="campaignId"></param>
        /// <returns></returns>
        public static async Task<ApiResult<IEnumerable<Models.ExtraPoint>>> GetList(int? campaignId)
        {
            // A null campaignId interpolates as an empty string, so the request is sent as
            // campaignId= with no value.
            return await HttpBase.Get<IEnumerable<Models.ExtraPoint>>($"extraPoint/?campaignId={campaignId}");
        }

        /// <summary>
        /// API'den Extra point'i alır.
        /// </summary>
        /// <param name="extraPointId"></param>
        /// <returns></returns>
        public static async Task<ApiResult<Models.ExtraPoint>> Get(int extraPointId)
        {
            return await HttpBase.Get<Models.ExtraPoint>($"extraPoint/{extraPointId}");
        }

        public static async Task<ApiResult<Models.ExtraPoint>> Create(Models.ExtraPoint extraPoint)
        {
            return await HttpBase.Post("extraPoint", extraPoint);
        }

        /// <summary>
        /// Sends the whole object with PUT to the collection route, so no id appears in the URL.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(Models.ExtraPoint extraPoint)
        {
            var response = await HttpBase.PutRaw("extraPoint", extraPoint);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// API'den Extra point'i siler.
        /// </summary>
        /// <param name="extraPointId"></param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> Delete(int extraPointId)
        {
            var response = await HttpBase.DeleteRaw($"extraPoint/{extraPointId}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// İlgili kampanyanın bütün extra point'lerini siler.
        /// </summary>
        /// <param name="campaignId"></param>
        /// <returns></returns>
        public static async Task<ApiResult<bool>> DeleteAll(int campaignId)
        {
            // Sends DELETE to the collection route filtered by campaignId, unlike Delete, which
            // names a single id in the path.
            var response = await HttpBase.DeleteRaw($"extraPoint/?campaignId={campaignId}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
