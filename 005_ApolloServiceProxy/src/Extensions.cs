/*
 * Helpers for building request URLs and for probing a proxy. The ToUrlString overloads turn a
 * value into an escaped query-string piece, with null giving an empty string, and the DateTime
 * forms go through one shared encoder. SoketConnect first opens a raw TCP connection to the host
 * and port. Only if that succeeds does it send an HTTPS request through the same endpoint, used as
 * a web proxy with the given credentials.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    public static class Extensions
    {
        /// <summary>
        /// Formats with the invariant culture so a double 3.5 becomes "3.5" on any machine, then
        /// percent-escapes the text, so "a b" becomes "a%20b".
        /// </summary>
        public static string ToUrlString<T>(this T obj)
        {
            if (obj == null)
                return string.Empty;

            return Uri.EscapeDataString(Convert.ToString(obj, CultureInfo.InvariantCulture));
        }

        public static string ToUrlString(this DateTime? datetTime)
        {
            if (datetTime.HasValue)
                return DateTimeUrlEncode(datetTime.Value);
            else
                return string.Empty;
        }

        public static string ToUrlString(this DateTime datetTime)
        {
            return DateTimeUrlEncode(datetTime);
        }

        /// <summary>
        /// Rebuilds the value from year down to second with Unspecified kind. This drops fractions
        /// of a second, so the round-trip "O" format prints seven zero fraction digits and no
        /// offset or Z, and UrlEncode then escapes the colons.
        /// </summary>
        private static string DateTimeUrlEncode(DateTime datetTime)
        {
            var dateTime = new DateTime(datetTime.Year, datetTime.Month, datetTime.Day,
                                         datetTime.Hour, datetTime.Minute, datetTime.Second, DateTimeKind.Unspecified);
            return WebUtility.UrlEncode(Convert.ToString(dateTime.ToString("O"), CultureInfo.InvariantCulture));
        }

        public static async Task<bool> SoketConnect(string server, int port, string username = "", string password = "")
        {
            bool result = false;
            try
            {
                using (Socket soketControl = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    soketControl.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 200);
                    System.Threading.Thread.Sleep(500);
                    // IPAddress.Parse accepts only a literal address, so a host name throws here
                    // and the catch below makes the method return false.
                    IPEndPoint hedef = new IPEndPoint(IPAddress.Parse(server), port);
                    soketControl.Connect(hedef);
                    if (soketControl.Connected)
                    {
                        result = true;
                    }
                    soketControl.Close();
                }
            }
            catch (Exception) //Bağlanamadı
            {
                result = false; //Hata nedeniyle bağlantı kurma isteğine false tür.
            }
            if (result == false)
                return false;

            try
            {

                var proxyUri = $"{server}:{port}";

                var credential = new NetworkCredential(username, password);

                var proxy = new WebProxy(proxyUri, false)
                {
                    UseDefaultCredentials = false,
                    Credentials = credential
                };

                var httpClientHandler = new HttpClientHandler()
                {
                    Proxy = proxy,
                    PreAuthenticate = true,
                    UseDefaultCredentials = false,
                    Credentials = credential
                };

                var httpClient = new HttpClient(httpClientHandler);

                HttpResponseMessage response = await httpClient.GetAsync("https://google.com");

                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
