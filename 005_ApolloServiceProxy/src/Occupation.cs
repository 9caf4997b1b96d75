/*
 * Proxies occupation endpoints, which are addressed by name in the query. Create sends a
 * collection in one call and returns the stored collection. OccupationExcelReport issues a GET and
 * reports only whether it succeeded.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public static class Occupation
    {
        public static async Task<ApiResult<IEnumerable<Models.Occupation>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.Occupation>>("occupation");
        }

        public static async Task<ApiResult<IEnumerable<Models.Occupation>>> Create(IEnumerable<Models.Occupation> occupation)
        {
            return await HttpBase.Post<IEnumerable<Models.Occupation>>("occupation", occupation);
        }

        public static async Task<ApiResult<bool>> Delete(string name)
        {
            var response = await HttpBase.DeleteRaw($"occupation?name={name}");
            
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Update(string originalName, Models.Occupation model)
        {
            // originalName selects the stored entry, so a rename sends the old name here and the
            // new name in model.
            var response = await HttpBase.PutRaw($"occupation?originalName={originalName}", model);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
        public static async Task<ApiResult<bool>> OccupationExcelReport(string recipients)
        {
            // Only the status is used; the recipients string passes through ToUrlString and the
            // response content is not read.
            var response = await HttpBase.GetRaw($"occupation/occupationexcellist/?recipients={recipients.ToUrlString()}");
            
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

    }
}
