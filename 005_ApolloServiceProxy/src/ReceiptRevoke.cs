/*
 * Lists, fetches by id and creates receipt revocation records over the receiptrevoke route. Each
 * call returns HttpBase's typed ApiResult as is, so Create yields an ApiResult<ReceiptRevoke> from
 * HttpBase.Post rather than a bare success flag.
 */
using Models;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ApolloServiceProxy
{
    public static class ReceiptRevoke
    {
        public static async Task<ApiResult<IEnumerable<Models.ReceiptRevoke>>> GetList()
        {
            return await HttpBase.Get<IEnumerable<Models.ReceiptRevoke>>($"receiptrevoke");
        }

        public static async Task<ApiResult<Models.ReceiptRevoke>> Get(int receiptRevokeId)
        {
            return await HttpBase.Get<Models.ReceiptRevoke>($"receiptrevoke/{receiptRevokeId}");
        }

        public static async Task<ApiResult<Models.ReceiptRevoke>> Create(Models.ReceiptRevoke receiptRevoke)
        {
            return await HttpBase.Post<Models.ReceiptRevoke>($"receiptrevoke", receiptRevoke);
        }
    }
}
