/*
 * Forwards create, read, update and delete calls for member types, which are addressed by name in
 * the query string rather than by id. Update and Delete return only whether the call succeeded,
 * together with the status code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public static class MemberType
    {
        public static async Task<ApiResult<IEnumerable<Models.MemberType>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.MemberType>>("membertype");
        }

        public static async Task<ApiResult<Models.MemberType>> Create(Models.MemberType memberType)
        {
            return await HttpBase.Post<Models.MemberType>("membertype", memberType);
        }

        public static async Task<ApiResult<bool>> Update(string originalName, Models.MemberType memberType)
        {
            // originalName selects the stored type, so a rename sends the old name here and the
            // new name inside memberType.
            var response=await HttpBase.PutRaw($"membertype?originalName={originalName}", memberType);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(string name)
        {
            var response = await HttpBase.DeleteRaw($"membertype?name={name}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
