using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Wraps the MallGameArgument endpoints, scoped to a mall game.
    /// </summary>
    public static class MallGameArgument
    {
        public static async Task<ApiResult<IEnumerable<Models.MallGameArgument>>> GetList(int mallGameId)
        {
            // The mall game filter goes in the query string, not the path.
            return await HttpBase.Get<IEnumerable<Models.MallGameArgument>>($"MallGameArgument/?mallGameId={mallGameId}");
        }

        /// <summary>
        /// A single POST carries both new (id 0) and existing arguments; only the status is kept.
        /// </summary>
        public static async Task<ApiResult<bool>> CreateOrUpdate(IEnumerable<Models.MallGameArgument> arguments)
        {
            var response = await HttpBase.PostRaw("MallGameArgument", arguments);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
