using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Malls are keyed by their code, which stands in the path.
    /// </summary>
    public static class Mall
    {
        public static async Task<ApiResult<Models.Mall>> Get(string mallCode)
        {
            return await HttpBase.Get<Models.Mall>($"mall/{mallCode}");
        }

        public static async Task<ApiResult<IEnumerable<Models.Mall>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.Mall>>("mall");
        }

        public static async Task<ApiResult<Models.Mall>> Create(Models.Mall mall)
        {
            return await HttpBase.Post("mall", mall);
        }

        public static async Task<ApiResult<bool>> Update(Models.Mall mall)
        {
            var response = await HttpBase.PutRaw($"mall/{mall.Code}", mall);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// A partial update: only the keys in fields are sent as the PATCH body.
        /// </summary>
        public static async Task<ApiResult<bool>> Update(string mallCode, Dictionary<string, object> fields)
        {
            var response = await HttpBase.PatchRaw($"mall/{mallCode}", fields);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> UpdateSidebarSetting(Models.MallSidebarSetting setting)
        {
            return await Update(setting.MallCode, new Dictionary<string, object> { [nameof(Models.Mall.MallSidebarSetting)] = setting });
        }

        /// <summary>
        /// The signed-in user's malls, code to name; empty when they can't be read.
        /// </summary>
        public static async Task<Dictionary<string, string>> GetUserMalls()
        {
            var malls = await User.GetMalls(Initialize.UserTokenInfo.UserId);
            return (malls.Result ?? Enumerable.Empty<Models.UserMall>()).ToDictionary(m => m.MallCode, m => m.MallName);
        }
    }
}
