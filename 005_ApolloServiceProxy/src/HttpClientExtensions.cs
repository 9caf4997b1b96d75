/*
 * Adds PatchAsync to HttpClient by building a request with the PATCH verb and handing it to
 * SendAsync. The four overloads differ only in whether the URI is a string or a Uri and whether a
 * cancellation token is passed through.
 */
using System;
using System.Net.Http;
using System.Threading;
 
namespace ApolloServiceProxy
{
    public static class HttpClientExtensions
    {
        public static async System.Threading.Tasks.Task<HttpResponseMessage> PatchAsync(this HttpClient client, string requestUri, HttpContent content)
        {
            // HttpMethod is built from the verb text, and the content is attached to the request
            // so the body goes out with the PATCH.
            var method = new HttpMethod("PATCH");

            var httpRequestMessage = new HttpRequestMessage(method, requestUri)
            {
                Content = content
            };

            return await client.SendAsync(httpRequestMessage);
        }
        public static async System.Threading.Tasks.Task<HttpResponseMessage> PatchAsync(this HttpClient client, Uri requestUri, HttpContent content)
        {
            var method = new HttpMethod("PATCH");

            var httpRequestMessage = new HttpRequestMessage(method, requestUri)
            {
                Content = content
            };

            return await client.SendAsync(httpRequestMessage);
        }

        /// <summary>
        /// The token goes straight to SendAsync, so cancelling it aborts the pending send; the
        /// overloads without a token cannot be cancelled this way.
        /// </summary>
        public static async System.Threading.Tasks.Task<HttpResponseMessage> PatchAsync(this HttpClient client, string requestUri, HttpContent content, CancellationToken cancellationToken)
        {
            var method = new HttpMethod("PATCH");

            var httpRequestMessage = new HttpRequestMessage(method, requestUri)
            {
                Content = content
            };

            return await client.SendAsync(httpRequestMessage, cancellationToken);
        }
        public static async System.Threading.Tasks.Task<HttpResponseMessage> PatchAsync(this HttpClient client, Uri requestUri, HttpContent content, CancellationToken cancellationToken)
        {
            var method = new HttpMethod("PATCH");

            var httpRequestMessage = new HttpRequestMessage(method, requestUri)
            {
                Content = content
            };

            return await client.SendAsync(httpRequestMessage, cancellationToken);
        }
    }
}
