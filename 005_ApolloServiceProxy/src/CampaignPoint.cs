using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Read-only queries over members' campaign points.
    /// </summary>
    public class CampaignPoint
    {
        /// <summary>
        /// Gets list of CampaignPoints depends on given mobile phone and showOldCampaigns boolean value
        /// </summary>
        /// <param name="mobilePhone">Member's mobile phone to retrieve campaigns point list</param>
        /// <param name="showOldCampaigns">Boolean restriction for Passive(archived/ended) campaigns or not </param>
        public static async Task<ApiResult<IEnumerable<Models.CampaignPoint>>> GetList(string mobilePhone,
            bool showOldCampaigns = false)
        {
            // The phone is a path segment, so a null phone gives "campaignpoint/". The bool is
            // sent as "True" or "False".
            return await HttpBase.Get<IEnumerable<Models.CampaignPoint>>(
                $"campaignpoint/{mobilePhone}?showOldCampaigns={showOldCampaigns}");
        } 
        /// <summary>
        /// Gets member's point history by given campaignId and mobilePhone 
        /// </summary>
        /// <param name="campaignId">Campaign id which to retrieve point history</param>
        /// <param name="mobilePhone">Member's mobile phone to restriction point history</param>
        public static async Task<ApiResult<IEnumerable<PointHistoryPeriodGroup>>> GetPointHistory(int campaignId, string mobilePhone)
        {
            // Campaign id comes before the phone in the path. The server groups the history into
            // periods.
            return await HttpBase.Get<IEnumerable<PointHistoryPeriodGroup>>($"campaignpoint/{campaignId}/history/{mobilePhone}");
        }
    }
}
