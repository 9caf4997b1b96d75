/*
 * Proxies SMS trigger templates keyed by integer id through HttpBase. Reads and create return
 * deserialized models. Update and delete reduce the response to its success flag.
 */
namespace ApolloServiceProxy
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Models;

    public static class SmsTriggerTemplate
    {
        /// <summary>
        /// A null filter interpolates as an empty value, giving isActive=, while true is written by
        /// bool.ToString as isActive=True.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.SmsTriggerTemplate>>> GetList(bool? isActive = null)
        {
            return await HttpBase.Get<IEnumerable<Models.SmsTriggerTemplate>>(
                       $"SmsTriggerTemplate/?isActive={isActive}");
        }

        public static async Task<ApiResult<Models.SmsTriggerTemplate>> Get(int id)
        {
            return await HttpBase.Get<Models.SmsTriggerTemplate>($"SmsTriggerTemplate/{id}");
        }

        public static async Task<ApiResult<Models.SmsTriggerTemplate>> Create(Models.SmsTriggerTemplate model)
        {
            return await HttpBase.Post("SmsTriggerTemplate", model);
        }

        /// <summary>
        /// The PUT path carries no id, so only the model body tells which template is meant.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(Models.SmsTriggerTemplate model)
        {
            var response = await HttpBase.PutRaw("SmsTriggerTemplate", model);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(int id)
        {
            var response = await HttpBase.DeleteRaw($"SmsTriggerTemplate/{id}");
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
