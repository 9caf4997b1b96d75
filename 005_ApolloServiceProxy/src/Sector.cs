/*
 * Maps sector operations onto the sector endpoint and addresses a single sector by name in an id
 * query value passed through ToUrlString. Reads and the batch create return deserialized data. The
 * other writes return only whether the response status was successful. No state is kept between
 * calls.
 */
namespace ApolloServiceProxy
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Models;

    public static class Sector
    {
        public static async Task<ApiResult<IEnumerable<Models.Sector>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.Sector>>("sector" );
        }

        public static async Task<ApiResult<Models.Sector>> Get(string sectorName)
        {
            return await HttpBase.Get<Models.Sector>("sector/?id=" + sectorName.ToUrlString());
        }

        public static async Task<ApiResult<IEnumerable<Models.Sector>>> Create(IEnumerable<Models.Sector> sectors)
        {
            return await HttpBase.Post("sector", sectors);
        }

        /// <summary>
        /// The sector is found by the separately passed name rather than by any field of the model,
        /// so the body may carry a different name than the query.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(string originalSectorName, Models.Sector sector)
        {
            var response = await HttpBase.PutRaw("sector/?id=" + originalSectorName.ToUrlString(), sector);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Sends only the listed fields as a PATCH to the same id-keyed path that the full PUT
        /// uses.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(string sectorName, Dictionary<string, dynamic> fields)
        {
            var response = await HttpBase.PatchRaw("sector/?id=" + sectorName.ToUrlString(), fields);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
        
        
        public static async Task<ApiResult<bool>> Delete(string id)
        {
            var response = await HttpBase.DeleteRaw("sector/?id=" + id.ToUrlString());
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Both values ride in the query, and the empty object only supplies a body. A null limit
        /// interpolates as an empty value, giving numberOfMaxReceipt= with nothing after it.
        /// </summary>
        public static async Task<ApiResult<bool>> SetMaxNumberOfReceiptsInADayBySector(string sector, int? numberOfMaxReceipt)
        {
            var response = await HttpBase.PatchRaw(
                               $"sector?sector={sector.ToUrlString()}&numberOfMaxReceipt={numberOfMaxReceipt}",
                               new object());
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
