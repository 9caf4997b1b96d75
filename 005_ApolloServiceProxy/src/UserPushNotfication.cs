/*
 * Sends a DELETE for a user's mobile device link and reports only whether the status was a
 * success.
 */
using System;
using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    public static class UserPushNotfication
    {
        public static async Task<ApiResult<bool>> BreakMobileDevice(Guid userId)
        {
            var httpMessage = await HttpBase.DeleteRaw($"userpushnotification/breakmobiledevice/{userId}");
            return new ApiResult<bool>(httpMessage.IsSuccessStatusCode, httpMessage.StatusCode, httpMessage.IsSuccessStatusCode);
        }
    }
}
