/*
 * Proxies point quota endpoints, which are grouped by campaign like multipliers. A campaign's
 * quotas can be listed, copied to another campaign with Clone or removed with DeleteAll. Single
 * quotas are read, created, updated or deleted by id, and Raw calls return their success flag as
 * the value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public static class PointQuota
    {
        public static async Task<ApiResult<IEnumerable<Models.PointQuota>>> GetList(int? campaignId)
        {
            // A null campaignId leaves the value empty, giving pointQuota/?campaignId=.
            return await HttpBase.Get<IEnumerable<Models.PointQuota>>($"pointQuota/?campaignId={campaignId}");
        }

        public static async Task<ApiResult<Models.PointQuota>> Get(int pointQuotaId)
        {
            return await HttpBase.Get<Models.PointQuota>($"pointQuota/{pointQuotaId}");
        }

        public static async Task<ApiResult<Models.PointQuota>> Create(Models.PointQuota pointQuota)
        {
            return await HttpBase.Post<Models.PointQuota>("pointQuota", pointQuota);
        }

        public static async Task<ApiResult<bool>> Clone(int oldCampaignId, int newCampaignId)
        {
            // Copies from oldCampaignId to newCampaignId with an empty body, since both ids travel
            // in the query.
            var response = await HttpBase.PostRaw($"pointQuota/Clone/?oldCampaignId={oldCampaignId}&newCampaignId={newCampaignId}", new object());

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Update(Models.PointQuota pointQuota)
        {
            // The quota to update is identified only by the body.
            var response = await HttpBase.PutRaw("pointQuota", pointQuota);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(int pointQuotaId)
        {
            var response = await HttpBase.DeleteRaw($"pointQuota/{pointQuotaId}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> DeleteAll(int campaignId)
        {
            // Removes every quota of the campaign in one request.
            var response = await HttpBase.DeleteRaw($"pointQuota/?campaignId={campaignId}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
