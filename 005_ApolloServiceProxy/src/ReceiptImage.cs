/*
 * Posts a batch of receipt images in one request and reports only whether the HTTP status was
 * successful, along with the status code. The response body is ignored.
 */
using Models;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace ApolloServiceProxy
{
    public static class ReceiptImage
    {
        public static async Task<ApiResult<bool>> Create(IEnumerable<Models.ReceiptImage> receiptImages)
        {
            HttpResponseMessage res = await HttpBase.PostRaw<IEnumerable<Models.ReceiptImage>>($"receiptImage", receiptImages);
            return new ApiResult<bool>(res.IsSuccessStatusCode, res.StatusCode, res.IsSuccessStatusCode);
        }
    }
}
