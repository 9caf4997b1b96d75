/*
 * Calls the user endpoints. The read calls return decoded lists. The write calls return only
 * whether the status was a success, without reading the response body, so ResponseErrorMessage is
 * always null for them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    public static class User
    {
        public static async Task<ApiResult<IEnumerable<Models.User>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.User>>("user");
        }

        public static async Task<ApiResult<bool>> Create(IEnumerable<Models.User> users)
        {
            // The whole collection is sent in one POST, so a batch gets a single status.
            var apiMessage = await HttpBase.PostRaw("user", users);
            return new ApiResult<bool>(apiMessage.IsSuccessStatusCode, apiMessage.StatusCode, apiMessage.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Update(IEnumerable<Models.User> users)
        {
            // Update sends the same collection shape with PUT, and also yields one status for the
            // whole batch.
            var apiMessage = await HttpBase.PutRaw("user", users);
            return new ApiResult<bool>(apiMessage.IsSuccessStatusCode, apiMessage.StatusCode, apiMessage.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> ChangePassword(Models.PasswordChangeRequest request)
        {
            // This call and ResetPassword are the only calls here sent with withoutMallCode, as
            // the token calls are.
            var httpMessage = await HttpBase.PutRaw("user/changepassword", request, withoutMallCode: true);
            return new ApiResult<bool>(httpMessage.IsSuccessStatusCode, httpMessage.StatusCode, httpMessage.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> ResetPassword(Models.PasswordChangeRequest request)
        {
            var httpMessage = await HttpBase.PutRaw("user/resetpassword", request, withoutMallCode: true);
            return new ApiResult<bool>(httpMessage.IsSuccessStatusCode, httpMessage.StatusCode, httpMessage.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<IEnumerable<Models.UserMall>>> GetMalls(Guid userId)
        {
            // Users are looked up by Guid, and the list comes back through HttpBase.Get.
            return await HttpBase.Get<IEnumerable<Models.UserMall>>($"user/{userId}/malls");
        }

        public static async Task<ApiResult<bool>> CreateUserMall(Models.UserMall userMall)
        {
            var httpMessage = await HttpBase.PostRaw("user/mall", userMall);
            return new ApiResult<bool>(httpMessage.IsSuccessStatusCode, httpMessage.StatusCode, httpMessage.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> DeleteUserMall(Guid userMallId)
        {
            // Here the user-mall id comes before the usermall segment, not a user id.
            var httpMessage = await HttpBase.DeleteRaw($"user/{userMallId}/usermall");
            return new ApiResult<bool>(httpMessage.IsSuccessStatusCode, httpMessage.StatusCode, httpMessage.IsSuccessStatusCode);
        }
    }
}
