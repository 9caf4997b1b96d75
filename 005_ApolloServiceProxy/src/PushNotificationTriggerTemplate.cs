/*
 * Forwards list, get, create, update and delete calls for push notification trigger templates,
 * which are addressed by integer id. GetList can be narrowed by activity, and Update and Delete
 * report success as their value with the status code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public static class PushNotificationTriggerTemplate
    {
        public static async Task<ApiResult<IEnumerable<Models.PushNotificationTriggerTemplate>>> GetList(bool?  isActive=null)
        {
            // isActive interpolates as True or False, and null leaves the value empty, as in
            // PushNotificationTriggerTemplate/?isActive=.
            return await HttpBase.Get<IEnumerable<Models.PushNotificationTriggerTemplate>>($"PushNotificationTriggerTemplate/?isActive={isActive}");
        }

        public static async Task<ApiResult<Models.PushNotificationTriggerTemplate>> Get(int id)
        {
            return await HttpBase.Get<Models.PushNotificationTriggerTemplate>($"PushNotificationTriggerTemplate/{id}");
        }

        public static async Task<ApiResult<Models.PushNotificationTriggerTemplate>> Create(Models.PushNotificationTriggerTemplate model)
        {
            return await HttpBase.Post<Models.PushNotificationTriggerTemplate>("PushNotificationTriggerTemplate", model);
        }

        public static async Task<ApiResult<bool>> Update(Models.PushNotificationTriggerTemplate model)
        {
            // The template to update is identified only by the body.
            var response = await HttpBase.PutRaw("PushNotificationTriggerTemplate", model);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(int id)
        {
            var response = await HttpBase.DeleteRaw($"PushNotificationTriggerTemplate/{id}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
