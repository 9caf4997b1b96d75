/*
 * Wraps a service call's outcome: the decoded value, the HTTP status, a success flag supplied by
 * the caller and optional error text. It can be used directly as the value it holds.
 */
using Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net;
using System.Net.Http;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace ApolloServiceProxy
{
    public struct ApiResult<T>
    {
        public ApiResult(T result, HttpStatusCode statusCode, bool isSuccessStatusCode, string responseErrorMessage = null)
        {
            Result = result;
            StatusCode = statusCode;
            IsSuccessStatusCode = isSuccessStatusCode;
            ResponseErrorMessage = responseErrorMessage;
        }

        public bool IsSuccessStatusCode { get; private set; }

        public string ResponseErrorMessage { get; private set; }

        public T Result { get; }

        public HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Depends only on StatusCode: any status of 300 or above counts, so 302 and 404 both give
        /// true.
        /// </summary>
        public bool HasError => StatusCode == HttpStatusCode.NotFound || StatusCode == HttpStatusCode.BadRequest || (int)this.StatusCode >= 300;

        /// <summary>
        /// Gives back Result even when the call failed, so a failed call converts to whatever
        /// default the caller stored.
        /// </summary>
        public static implicit operator T(ApiResult<T> d)
        {
            return d.Result;
        }
    }
}
