using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Location listing and creation for catchment areas.
    /// </summary>
    public static class CatchmentAreaLocation
    {
        /// <summary>
        /// Gets list of catchment area location by catchmentype
        /// </summary>
        /// <param name="catchmentType">Catchment Type id of selected area location, Type ids can be found from(Enumeration)</param>
        public static async Task<ApiResult<IEnumerable<Models.CatchmentAreaLocation>>> GetList(string catchmentType)
        {
            // The type text is appended without encoding. A null type is sent as an empty value.
            return await HttpBase.Get<IEnumerable<Models.CatchmentAreaLocation>>($"CatchmentAreaLocation/?catchmentType="+catchmentType);
        }
        /// <summary>
        /// Creates new catchment area location on given catchment area id
        /// </summary>
        /// <param name="catchmentAreaId">Catchment area id which to insert new area location</param>
        /// <param name="items">catchment area locations to insert</param>
        public static async Task<ApiResult<bool>> Create(int catchmentAreaId, IEnumerable<Models.CatchmentAreaLocation> items)
        {
            // The area id in the path decides which area every item in the batch belongs to.
            var responseMessage = await HttpBase.PostRaw($"CatchmentAreaLocation/{catchmentAreaId}",items);
            return new ApiResult<bool>(responseMessage.IsSuccessStatusCode,responseMessage.StatusCode,responseMessage.IsSuccessStatusCode);
        }
    }
}
