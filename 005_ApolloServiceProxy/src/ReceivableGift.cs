/*
 * Fetches, in one GET, the gifts under a campaign id for a mobile phone, with the phone passed
 * through ToUrlString in the query.
 */
using Models;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ApolloServiceProxy
{
    public static class ReceivableGift
    {
        public static async Task<ApiResult<IEnumerable<Models.ReceivableGift>>> GetList(int campaignId, string mobilePhone)
        {
            return await HttpBase.Get<IEnumerable<Models.ReceivableGift>>($"receivablegift/{campaignId}/?mobilePhone={mobilePhone.ToUrlString()}");
        }
    }
}
