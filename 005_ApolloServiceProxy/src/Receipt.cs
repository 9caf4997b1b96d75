/*
 * Calls the receipt routes by phone number, board name or id, and sends receipt batches for
 * creation, full or partial update and revocation. Lookups return HttpBase.Get's ApiResult
 * directly. Write calls keep only the HTTP status, and Create also copies an "ErrorCode" response
 * header into its result. Active and revoked lists share one route: they differ only by
 * isActive=true or false and by the model type the reply is read into.
 */
using Models;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Linq;

namespace ApolloServiceProxy
{
    public static class Receipt
    {
        public static async Task<ApiResult<IEnumerable<Models.Receipt>>> GetActiveReceiptListWithMobilePhone(string mobilePhone)
        {
            // mobilePhone is concatenated into the path as given, so a null phone yields
            // "receipt//?isActive=true".
            return await HttpBase.Get<IEnumerable<Models.Receipt>>("receipt/" + mobilePhone + "/?isActive=true");
        }

        public static async Task<ApiResult<IEnumerable<Models.Receipt>>> GetFilteredActiveReceiptListWithMobilePhone(string mobilePhone, int skip, int take, Guid? tagId = null, List<string> shops = null, string createdBy = null, string receiptNumber = null, decimal? minAmount = null, decimal? maxAmount = null, DateTime? startDate = null, DateTime? endDate = null)
        {
            // The shops list is expanded into repeated keys: ["A","B"] joins to "shops=A&shops=B",
            // while null or an empty list leaves a single empty "shops=". Other null filters
            // become empty values, and only the two dates pass through ToUrlString.
            return await HttpBase.Get<IEnumerable<Models.Receipt>>($"receipt/filtered/{mobilePhone}?$skip={skip}&$take={take}&tagId={tagId}&shops={string.Join("&shops=", shops ?? new List<string>())}&createdBy={createdBy}&receiptNumber={receiptNumber}&minAmount={minAmount}&maxAmount={maxAmount}&startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}");
        }

        public static async Task<ApiResult<int>> GetFilteredActiveReceiptCountWithMobilePhone(string mobilePhone, Guid? tagId = null, List<string> shops = null, string createdBy = null, string receiptNumber = null, decimal? minAmount = null, decimal? maxAmount = null, DateTime? startDate = null, DateTime? endDate = null)
        {
            // Uses the list call's filters without paging. Passing both calls the same arguments
            // keeps the count in line with the pages listed.
            return await HttpBase.Get<int>($"receipt/filtered/{mobilePhone}/count?tagId={tagId}&shops={string.Join("&shops=", shops ?? new List<string>())}&createdBy={createdBy}&receiptNumber={receiptNumber}&minAmount={minAmount}&maxAmount={maxAmount}&startDate={startDate.ToUrlString()}&endDate={endDate.ToUrlString()}");
        }

        public static async Task<ApiResult<decimal>> GetActiveReceiptTotalAmountWithMobilePhone(string mobilePhone)
        {
            return await HttpBase.Get<decimal>("receipt/" + mobilePhone + "/totalAmount");
        }

        public static async Task<ApiResult<IEnumerable<Models.RevokedReceipt>>> GetRevokedReceiptListWithMobilePhone(string mobilePhone)
        {
            return await HttpBase.Get<IEnumerable<Models.RevokedReceipt>>("receipt/" + mobilePhone + "/?isActive=false");
        }

        public static async Task<ApiResult<IEnumerable<Models.Receipt>>> GetActiveReceiptListWithBoardName(string boardName)
        {
            // boardName goes into the query as given. Only the isActive value separates this call
            // from the revoked-list call below.
            return await HttpBase.Get<IEnumerable<Models.Receipt>>("receipt/?boardName=" + boardName + "&isActive=true");
        }

        public static async Task<ApiResult<IEnumerable<Models.RevokedReceipt>>> GetRevokedReceiptListWithBoardName(string boardName)
        {
            return await HttpBase.Get<IEnumerable<Models.RevokedReceipt>>("receipt/?boardName=" + boardName + "&isActive=false");
        }

        public static async Task<ApiResult<Models.Receipt>> Get(string receiptId)
        {
            return await HttpBase.Get<Models.Receipt>("receipt/" + receiptId);
        }

        public static async Task<ApiResult<int>> GetTotalCount(string mobilePhone, string shopBoardName, DateTime? startDate = null, DateTime? endDate = null)
        {
            // Unlike the filtered calls, shopBoardName passes through ToUrlString here, while the
            // phone still goes into the path as given.
            return await HttpBase.Get<int>("receipt/" + mobilePhone + "/?shopBoardName=" + shopBoardName.ToUrlString() + "&startDate=" + startDate.ToUrlString() + "&endDate=" + endDate.ToUrlString());
        }

        public static async Task<ApiResult<bool>> Create(IEnumerable<Models.Receipt> receipts)
        {
            HttpResponseMessage res = await HttpBase.PostRaw<IEnumerable<Models.Receipt>>("receipt", receipts);
            string errorCode = null;
            // TryGetValues returns false when the header is absent, which leaves errorCode null.
            // When the header has several values, only the first is kept.
            if (res.Headers.TryGetValues("ErrorCode", out var values)) errorCode = values.FirstOrDefault();
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode, errorCode);
        }

        public static async Task<ApiResult<bool>> Update(Models.Receipt receipt)
        {
            HttpResponseMessage res = await HttpBase.PutRaw<Models.Receipt>($"receipt", receipt);
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Update(int id, Dictionary<string, object> fields)
        {
            // Sends only the given field names and values as a PATCH against the numeric id,
            // rather than the whole receipt that Update(Receipt) sends.
            HttpResponseMessage res = await HttpBase.PatchRaw<Dictionary<string, object>>($"receipt/{id}", fields);
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Revoke(string revokeDescription, IEnumerable<Models.Receipt> receipts)
        {
            // The description travels in the query string through ToUrlString, while the receipts
            // go in the request body.
            HttpResponseMessage res = await HttpBase.PostRaw<IEnumerable<Models.Receipt>>("receipt/revoke?revokeDescription=" + revokeDescription.ToUrlString(), receipts);
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }
    }
}
