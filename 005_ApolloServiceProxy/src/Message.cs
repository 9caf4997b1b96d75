/*
 * Forwards list, get, create, update and delete calls for messages, which are addressed by integer
 * id. Typed calls return the deserialized message, while Update and Delete give their success flag
 * as the boolean value with the status code alongside.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public static class Message
    {
        public static async Task<ApiResult<IEnumerable<Models.Message>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.Message>>("message");
        }

        public static async Task<ApiResult<Models.Message>> Get(int id)
        {
            return await HttpBase.Get<Models.Message>($"message/{id}");
        }

        public static async Task<ApiResult<Models.Message>> Create(Models.Message model)
        {
            return await HttpBase.Post<Models.Message>("message", model);
        }

        public static async Task<ApiResult<bool>> Update(Models.Message model)
        {
            // No id appears in the URL, so the message to replace is identified only by the body.
            var response=await HttpBase.PutRaw("message", model);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(int id)
        {
            var response = await HttpBase.DeleteRaw($"message/{id}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
