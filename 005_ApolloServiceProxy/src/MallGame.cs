using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Wraps the MallGame endpoints: the games set up for the caller's mall.
    /// </summary>
    public static class MallGame
    {
        public static async Task<ApiResult<IEnumerable<Models.MallGame>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.MallGame>>("MallGame");
        }

        public static async Task<ApiResult<Models.MallGame>> Create(Models.MallGame model)
        {
            return await HttpBase.Post("MallGame", model);
        }

        public static async Task<ApiResult<bool>> Update(Models.MallGame model)
        {
            // Full PUT; the id must be inside the model.
            var response = await HttpBase.PutRaw("MallGame", model);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
