/*
 * Wraps the quotagift HTTP routes as static async calls and keeps no state, so they can be called
 * in any order. The lookup and create calls return HttpBase's typed ApiResult unchanged. The
 * batch, update and delete calls use the Raw helpers instead and reduce each HttpResponseMessage
 * to a success flag plus its status code.
 */
using Models;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ApolloServiceProxy
{
    public static class QuotaGift
    {
        public static async Task<ApiResult<IEnumerable<Models.QuotaGift>>> GetList(int? campaignId)
        {
            // A null campaignId interpolates as an empty string, which gives
            // "quotagift/?campaignId=".
            return await HttpBase.Get<IEnumerable<Models.QuotaGift>>($"quotagift/?campaignId={campaignId}");
        }

        public static async Task<ApiResult<int>> GetCount(int? campaignId, int? scope, string giftName = null, string quotaName = null, DateTime? date = null)
        {
            // campaignId sits in the path, so a null value gives "quotagift/count/?scope=...". The
            // date goes through ToUrlString, while giftName and quotaName are inserted as given
            // and come out empty when null.
            return await HttpBase.Get<int>($"quotagift/count/{campaignId}?scope={scope}&giftName={giftName}&quotaName={quotaName}&date={date.ToUrlString()}");
        }

        public static async Task<ApiResult<IEnumerable<Models.QuotaGift>>> GetPagedList(int? campaignId, int scope, string giftName = null, string quotaName = null, DateTime? date = null, int skip = 0, int take = 20)
        {
            // Takes the same filters as GetCount plus paging under the names $skip and $take. With
            // the defaults, the query ends "&$skip=0&$take=20".
            return await HttpBase.Get<IEnumerable<Models.QuotaGift>>($"quotagift/?campaignId={campaignId}&scope={scope}&giftName={giftName}&quotaName={quotaName}&date={date.ToUrlString()}&$skip={skip}&$take={take}");
        }

        public static async Task<ApiResult<Models.QuotaGift>> Get(int quotaGiftId)
        {
            return await HttpBase.Get<Models.QuotaGift>($"quotagift/{quotaGiftId}");
        }

        public static async Task<ApiResult<Models.QuotaGift>> Create(Models.QuotaGift quotaGift)
        {
            return await HttpBase.Post<Models.QuotaGift>($"quotagift", quotaGift);
        }

        public static async Task<ApiResult<bool>> CreateOrUpdate(IEnumerable<Models.QuotaGift> values)
        {
            // The response body is never read. IsSuccessStatusCode fills both bool arguments of
            // the result, so a failed batch reports false together with its status code.
            HttpResponseMessage res = await HttpBase.PostRaw<IEnumerable<Models.QuotaGift>>($"QuotaGift/batch", values);

            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Update(Models.QuotaGift quotaGift)
        {
            // No id appears in the URL, so the record is identified only by what the quotaGift
            // body carries.
            HttpResponseMessage res = await HttpBase.PutRaw<Models.QuotaGift>($"quotagift", quotaGift);
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Delete(int quotaGiftId)
        {
            HttpResponseMessage res = await HttpBase.DeleteRaw($"quotagift/{quotaGiftId}");
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }
    }
}
