using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace ApolloServiceProxy
{
    /// <summary>
    /// Hands out the shared HttpClient built from the Initialize settings: one that sends the mall
    /// code and one that does not. Both send the bearer token and go through the proxy when one is
    /// set.
    /// </summary>
    public static class HttpClientFactory
    {
        /// <summary>
        /// One lock guards both fields, so Get and Reset never race on them.
        /// </summary>
        private static readonly object Lock = new object();
        private static HttpClient _withMallCode;
        private static HttpClient _withoutMallCode;

        public static HttpClient Get(bool withoutMallCode)
        {
            lock (Lock)
            {
                // Each client is built on first use and then reused. Setup values changed
                // afterwards reach requests only after Reset.
                return withoutMallCode
                    ? _withoutMallCode ??= Create(false)
                    : _withMallCode ??= Create(true);
            }
        }

        internal static void Reset()
        {
            lock (Lock)
            {
                _withMallCode = null;
                _withoutMallCode = null;
            }
        }

        private static HttpClient Create(bool withMallCode)
        {
            var setup = Initialize.Setup();
            var handler = new HttpClientHandler();
            // A ProxyStatus of "0" turns the proxy off. Any other status uses a proxy, but only
            // when a server is named.
            if (setup.ProxyStatus != "0" && !string.IsNullOrEmpty(setup.ProxyServer))
            {
                // The port is appended with a colon only when given, so server "p" and port "8080"
                // give "p:8080".
                var proxy = new WebProxy(setup.ProxyServer + (string.IsNullOrEmpty(setup.ProxyPort) ? "" : ":" + setup.ProxyPort));
                if (!string.IsNullOrEmpty(setup.ProxyUsername))
                    proxy.Credentials = new NetworkCredential(setup.ProxyUsername, setup.ProxyPassword);
                handler.Proxy = proxy;
                handler.UseProxy = true;
            }

            var client = new HttpClient(handler) { BaseAddress = new Uri(setup.BasePath.TrimEnd('/') + "/") };
            // The header holds the token that was current when this client was built.
            if (!string.IsNullOrEmpty(setup.Token))
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", setup.Token);
            // Only the with-mall-code client sends this header, and only when a mall code is set.
            if (withMallCode && !string.IsNullOrEmpty(setup.MallCode))
                client.DefaultRequestHeaders.Add("MallCode", setup.MallCode);
            return client;
        }
    }
}
