/*
 * Asks the server, in a single GET, to recalculate campaign gains for one phone and date range,
 * and returns the reply as a string. The two flags are interpolated as "True" or "False", and the
 * phone and dates go through ToUrlString.
 */
using Models;
using System.Threading.Tasks;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Dynamic;
using Newtonsoft.Json;
using RavenClientProxy;

namespace ApolloServiceProxy
{
    public static class ReceiptCampaignGain
    {
        public static async Task<ApiResult<string>> ReCalculate(int campaignId, string mobilePhone, DateTime? startDate, DateTime? endDate, bool allReceiptReCalculate, bool extraPointsRecalculate)
        {
            return await HttpBase.Get<string>($"receiptcampaigngain/recalculate/?campaignId={campaignId}&mobilePhone={mobilePhone.ToUrlString()}&startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}&allReceiptReCalculate={allReceiptReCalculate}&extraPointsRecalculate={extraPointsRecalculate}");
        }
    }
}
