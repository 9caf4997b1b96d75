/*
 * Proxies multiplier endpoints, which are grouped by campaign. A campaign's multipliers can be
 * listed, copied to another campaign or removed in one call, and single multipliers are handled by
 * id. Raw calls report their success flag as the value with the status code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public static class Multiplier
    {
        public static async Task<ApiResult<IEnumerable<Models.Multiplier>>> GetList(int? campaignId)
        {
            // A null campaignId interpolates as an empty string, giving multiplier/?campaignId=
            // with no value.
            return await HttpBase.Get<IEnumerable<Models.Multiplier>>($"multiplier/?campaignId={campaignId}");
        }

        public static async Task<ApiResult<Models.Multiplier>> Get(int multiplierId)
        {
            return await HttpBase.Get<Models.Multiplier>($"multiplier/{multiplierId}");
        }

        public static async Task<ApiResult<Models.Multiplier>> Create(Models.Multiplier multiplier)
        {
            return await HttpBase.Post<Models.Multiplier>("multiplier", multiplier);
        }

        public static async Task<ApiResult<bool>> Clone(int oldCampaignId, int newCampaignId)
        {
            // Both campaign ids travel in the query, and an empty object is posted because the
            // call carries no body data.
            var response = await HttpBase.PostRaw($"multiplier/clone/?oldCampaignId={oldCampaignId}&newCampaignId={newCampaignId}", new object());

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Update(Models.Multiplier multiplier)
        {
            // The multiplier to update is identified only by the body.
            var response = await HttpBase.PutRaw("multiplier", multiplier);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(int multiplierId)
        {
            var response = await HttpBase.DeleteRaw($"multiplier/{multiplierId}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> DeleteAll(int campaignId)
        {
            // Removes every multiplier of the campaign in one request, while Delete targets a
            // single id.
            var response = await HttpBase.DeleteRaw($"multiplier/?campaignId={campaignId}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
