using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Points given to a member by hand, per campaign.
    /// </summary>
    public static class ManualGain
    {
        public static async Task<ApiResult<IEnumerable<Models.ManualGain>>> Get(string mobilePhone, int campaignId)
        {
            // Gains are read per member and campaign. The tests expect an empty list for another
            // campaign id.
            return await HttpBase.Get<IEnumerable<Models.ManualGain>>($"manualgain/?mobilePhone={mobilePhone}&campaignId={campaignId}");
        }

        public static async Task<ApiResult<Models.ManualGain>> Create(Models.ManualGain manualGain)
        {
            return await HttpBase.Post<Models.ManualGain>("manualgain", manualGain);
        }
    }
}
