/*
 * Proxies pending receipt endpoints: the open list, paged rejected and approved lists with
 * matching count calls, single lookups, approve, reject, unlock, and reject reasons. Paging is
 * left to the caller, who pairs a List call for one page with the Count call for the total.
 * Approve returns a ReceiptCheckResult from the server, while Reject and Unlock report only
 * success.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public class PendingReceipt
    {
        public static async Task<ApiResult<IEnumerable<Models.PendingReceipt>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.PendingReceipt>>("PendingReceipt");
        }

        /// <summary>
        /// skip is the number of records passed over and take is the page size; for example, page 3
        /// with 25 per page uses skip 50 and take 25.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.PendingReceipt>>> GetRejectedList(int skip, int take)
        {
            return await HttpBase.Get<IEnumerable<Models.PendingReceipt>>($"PendingReceipt/Rejected?$skip={skip}&$take={take}");
        }

        /// <summary>
        /// Counterpart of GetRejectedList, used to work out the number of pages.
        /// </summary>
        public static async Task<ApiResult<int>> GetRejectedCount()
        {
            return await HttpBase.Get<int>($"PendingReceipt/Rejected/Count");
        }

        public static async Task<ApiResult<IEnumerable<Models.PendingReceipt>>> GetApprovedList(int skip, int take)
        {
            return await HttpBase.Get<IEnumerable<Models.PendingReceipt>>($"PendingReceipt/Approved?$skip={skip}&$take={take}");
        }

        /// <summary>
        /// Counterpart of GetApprovedList, used to work out the number of pages.
        /// </summary>
        public static async Task<ApiResult<int>> GetApprovedCount()
        {
            return await HttpBase.Get<int>($"PendingReceipt/Approved/Count");
        }

        public static async Task<ApiResult<Models.PendingReceipt>> GetById(int pendingReceiptId)
        {
            return await HttpBase.Get<Models.PendingReceipt>($"PendingReceipt/{pendingReceiptId}");
        }

        public static async Task<ApiResult<Models.PendingReceipt>> GetByMobilePhone(string mobilePhone)
        {
            // The phone passes through ToUrlString and goes in the query, whereas
            // Member.GetByMobilePhone puts it in the path.
            return await HttpBase.Get<Models.PendingReceipt>($"PendingReceipt/?mobilePhone={mobilePhone.ToUrlString()}");
        }

        /// <summary>
        /// Sends the whole receipt as the POST body and gets back a ReceiptCheckResult rather than
        /// the receipt.
        /// </summary>
        public static async Task<ApiResult<ReceiptCheckResult>> Approve(Models.PendingReceipt pendingReceipt)
        {
            return await HttpBase.Post<ReceiptCheckResult>("PendingReceipt", pendingReceipt);
        }

        /// <summary>
        /// An empty object is posted as the body, because all data goes in the path and query.
        /// </summary>
        public static async Task<ApiResult<bool>> Reject(int pendingReceiptId, string reason, string description, bool? andDelete = false)
        {
            // reason and description are URL-encoded; andDelete is written as
            // "True", "False" or an empty value when null.
            var response = await HttpBase.PostRaw($"PendingReceipt/{pendingReceiptId}?reason={reason.ToUrlString()}&description={description.ToUrlString()}&andDelete={andDelete}", new object());

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<IEnumerable<Models.PendingReceiptRejectReason>>> GetRejectReasonList()
        {
            return await HttpBase.Get<IEnumerable<Models.PendingReceiptRejectReason>>("PendingReceipt/RejectReason");
        }

        public static async Task<ApiResult<IEnumerable<Models.PendingReceiptRejectReason>>> CreateReceiptRejectReason(IEnumerable<Models.PendingReceiptRejectReason> pendingReceiptRejectReasons)
        {
            // Reject reasons are created in bulk, and the created collection is returned.
            return await HttpBase.Post<IEnumerable<Models.PendingReceiptRejectReason>>("pendingReceiptRejectReason/Create", pendingReceiptRejectReasons);
        }

        public static async Task<ApiResult<bool>> UpdateReceiptRejectReason(string rejectReason, Models.PendingReceiptRejectReason pendingReceiptRejectReasons)
        {
            // The reason to update is sent as the PUT body to the fixed Update path.
            var response = await HttpBase.PutRaw("pendingReceiptRejectReason/Update", pendingReceiptRejectReasons);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> Unlock(int pendingReceiptId)
        {
            // Posts an empty object to the unlock action path for the given receipt.
            var response = await HttpBase.PostRaw($"PendingReceipt/{pendingReceiptId}/action/unlock", new object());

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<int>> GetLastId()
        {
            return await HttpBase.Get<int>("PendingReceipt/lastId");
        }
    }
}
