/*
 * Requests a member's batch detail from the service by mobile phone through one GET call.
 */
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public class Batch
    {
        public static async Task<ApiResult<MemberDetailBatchModel>> GetMemberDetail(string mobilePhone = null)
        {
            // A null phone joins as empty text, so the request becomes "batch/?mobilePhone=".
            return await HttpBase.Get<MemberDetailBatchModel>("batch/?mobilePhone=" + mobilePhone ?? "");
        }
    }
}
