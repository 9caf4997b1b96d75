/*
 * Static helpers send GET, DELETE, HEAD, POST, PUT and PATCH requests through clients taken from
 * HttpClientFactory. Every request path is normalised by FixUrlPath, and each public method checks
 * for a 401 status and calls OnUnauthorizedResponse. Entity-sending calls go through SendEntity,
 * which rewrites DateTime members in place with FixDateTime and then serializes to JSON. Typed
 * calls turn the response into an ApiResult through DeserializeAsResponse. Get and GetRaw first
 * call RenewBearerToken, which reads and updates the token held by Initialize.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    public static class HttpBase
    {
        #region GetMethods

        /// <summary>
        /// Renews the bearer token first if it is near expiry, then sends the GET. The response is
        /// disposed once DeserializeAsResponse has read it into an ApiResult.
        /// </summary>
        public static async Task<ApiResult<T>> Get<T>(string path, bool withoutMallCode = false)
        {
            await RenewBearerToken(path);
            using (var response = await HttpClientFactory.Get(withoutMallCode).GetAsync(FixUrlPath(path)))
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                    OnUnauthorizedResponse();
                return await DeserializeAsResponse<T>(response);
            }
        }

        /// <summary>
        /// Does the same token renewal and GET as Get, but returns the response undisposed, so the
        /// caller owns it and must dispose it.
        /// </summary>
        public static async Task<HttpResponseMessage> GetRaw(string path, bool withoutMallCode = false)
        {
            await RenewBearerToken(path);
            var response = await HttpClientFactory.Get(withoutMallCode).GetAsync(FixUrlPath(path));
            if (response.StatusCode == HttpStatusCode.Unauthorized)
                OnUnauthorizedResponse();
            return response;
        }

        /// <summary>
        /// Unlike the GET helpers this does not call RenewBearerToken, and the caller owns the
        /// returned response.
        /// </summary>
        public static async Task<HttpResponseMessage> DeleteRaw(string path, bool withoutMallCode = false)
        {
            HttpResponseMessage response = await HttpClientFactory.Get(withoutMallCode).DeleteAsync(FixUrlPath(path));
            if (response.StatusCode == HttpStatusCode.Unauthorized)
                OnUnauthorizedResponse();
            return response;
        }

        /// <summary>
        /// Always uses the client with the mall code and skips token renewal. The request carries
        /// no content.
        /// </summary>
        public static async Task<HttpResponseMessage> HeadRaw(string path)
        {
            HttpClient httpClient = HttpClientFactory.Get(false);
            var req = new HttpRequestMessage(HttpMethod.Head, FixUrlPath(path));
            HttpResponseMessage response = await httpClient.SendAsync(req);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
                OnUnauthorizedResponse();
            return response;
        }
        #endregion

        /// <summary>
        /// Recursively rewrites DateTime values inside entity in place through FixTimeTimeZone, so
        /// the caller's object is changed before it is serialized. Dictionaries are checked first,
        /// then enumerables, then plain objects.
        /// </summary>
        private static void FixDateTime(object entity)
        {
            string emptyString = string.Empty;
            // An empty string stops here. A non-empty string is IEnumerable and falls through to
            // the element walk below.
            if (entity == null || emptyString.Equals(entity))
                return;
            Type type = entity.GetType();
            var dictionary = entity as IDictionary;
            if (dictionary != null)
            {
                // Only dictionaries whose second generic argument is DateTime are rewritten; keys
                // of any type are handled through the non-generic dictionary.
                if (dictionary.GetType().GetGenericArguments()[1] != typeof(DateTime))
                {
                    return;
                }
                // Keys are copied to a list first because assigning through the indexer while
                // enumerating Keys would invalidate the enumerator.
                var keys = dictionary.Keys.Cast<object>().ToList();

                foreach (object key in keys)
                {
                    var dateTime = (DateTime)dictionary[key];
                    dictionary[key] = FixTimeTimeZone(dateTime);
                }
            }
            else
            {
                // Each element goes back through FixDateTime, so every item in a list of objects
                // has its DateTime members rewritten.
                if (entity is IEnumerable entityEnumerable)
                {
                    var enumerator = entityEnumerable.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        var currentObj = enumerator.Current;
                        FixDateTime(currentObj);
                    }
                }
                else
                {
                    // Only public instance DateTime fields that are not readonly, and public
                    // settable non-indexed DateTime properties, are rewritten. Nullable DateTime?
                    // members have a different type and are left alone.
                    type.GetFields().Where(f => f.FieldType == typeof(DateTime) && !f.IsStatic && !f.IsInitOnly).ToList()
                   .ForEach(x => x.SetValue(entity, FixTimeTimeZone((DateTime)x.GetValue(entity))));

                    type.GetProperties().Where(p => p.PropertyType == typeof(DateTime) && p.CanWrite && p.GetIndexParameters().Length == 0).ToList()
                   .ForEach(x => x.SetValue(entity, FixTimeTimeZone((DateTime)x.GetValue(entity))));

                    // Recursion into child objects covers only class-typed members whose type is
                    // nested inside another type, since Type.MemberType is NestedType just for
                    // nested types. Members of a top-level class type are not descended into.
                    type.GetProperties().Where(p => p.PropertyType != typeof(DateTime) && p.PropertyType.IsClass && !p.PropertyType.IsPrimitive && p.PropertyType.IsClass && p.PropertyType.MemberType == MemberTypes.NestedType).ToList()
                   .ForEach(x =>
                   {
                       var val = x.GetValue(entity);
                       if (val != null)
                           FixDateTime(val);
                   });

                    type.GetFields().Where(f => f.FieldType != typeof(DateTime) && f.FieldType.IsClass && !f.FieldType.IsPrimitive && f.FieldType.IsClass && f.FieldType.MemberType == MemberTypes.NestedType).ToList()
                    .ForEach(x =>
                    {
                        var val = x.GetValue(entity);
                        if (val != null)
                            FixDateTime(val);
                    });
                }

            }
        }

        /// <summary>
        /// Serializes the entity as UTF-8 JSON and sends it with the chosen verb. Extra headers are
        /// added to this request only and take precedence over the client's default headers.
        /// </summary>
        private static async Task<HttpResponseMessage> SendEntity(SendType type, string path, object entity, bool withoutMallCode = false, Dictionary<string, string> headers = null)
        {
            HttpClient client = HttpClientFactory.Get(withoutMallCode);

            // This must run before serialization. FixTimeTimeZone gives each DateTime Kind
            // Unspecified, and DateTimeZoneHandling.Utc then writes the wall-clock value with a Z
            // suffix instead of converting it, so a local 14:30 goes out as 14:30:00Z.
            FixDateTime(entity);

            string output = JsonConvert.SerializeObject(entity,
                new JsonSerializerSettings
                {
                    DateFormatHandling = DateFormatHandling.IsoDateFormat,
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc
                });
            // The content is disposed when this block ends, after the response has arrived. The
            // response itself is returned undisposed to the caller.
            using (var content = new StringContent(output, System.Text.Encoding.UTF8, "application/json"))
            {
                string correctPath = FixUrlPath(path);
                HttpResponseMessage response;
                switch (type)
                {
                    case SendType.HttpPost:
                        response = await SendWithHeaders(client, HttpMethod.Post, correctPath, content, headers);
                        break;

                    case SendType.HttpPut:
                        response = await SendWithHeaders(client, HttpMethod.Put, correctPath, content, headers);
                        break;

                    case SendType.HttpPatch:
                        response = await SendWithHeaders(client, new HttpMethod("PATCH"), correctPath, content, headers);
                        break;

                    // DELETE sends no body, even though the entity was already rewritten and
                    // serialized above.
                    case SendType.HttpDelete:
                        response = await SendWithHeaders(client, HttpMethod.Delete, correctPath, null, headers);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(type), type, null);
                }

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                    OnUnauthorizedResponse();

                return response;
            }
        }

        /// <summary>
        /// HttpRequestHeaders.Add throws InvalidOperationException for content header names such as
        /// Content-Type, and FormatException for values it cannot parse.
        /// </summary>
        private static Task<HttpResponseMessage> SendWithHeaders(HttpClient client, HttpMethod method, string path, HttpContent content, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(method, path) { Content = content };
            if (headers is { })
                foreach (var header in headers)
                    request.Headers.Add(header.Key, header.Value);
            return client.SendAsync(request);
        }

        internal enum SendType
        {
            HttpPost = 0,
            HttpPut = 1,
            HttpPatch = 3,
            HttpDelete = 4
        }

        public static async Task<HttpResponseMessage> PutRaw<T>(string path, T entity, bool withoutMallCode = false, Dictionary<string, string> headers = null)
        {
            return await SendEntity(SendType.HttpPut, path, entity, withoutMallCode, headers);
        }

        public static async Task<HttpResponseMessage> PatchRaw<T>(string path, T entity, bool withoutMallCode = false, Dictionary<string, string> headers = null)
        {
            return await SendEntity(SendType.HttpPatch, path, entity, withoutMallCode, headers);
        }

        /// <summary>
        /// The response body is read back as the same type T as the sent entity. An argument typed
        /// exactly T binds here rather than to the object overload, so use that overload when the
        /// reply type differs.
        /// </summary>
        public static async Task<ApiResult<T>> Post<T>(string path, T entity, bool withoutMallCode = false)
        {
            return await DeserializeAsResponse<T>(await SendEntity(SendType.HttpPost, path, entity, withoutMallCode));
        }

        /// <summary>
        /// RenewBearerToken uses this overload with T as string and an empty object, whose JSON is
        /// {}.
        /// </summary>
        public static async Task<ApiResult<T>> Post<T>(string path, object entity, bool withoutMallCode = false, Dictionary<string, string> headers = null)
        {
            return await DeserializeAsResponse<T>(await SendEntity(SendType.HttpPost, path, entity, withoutMallCode, headers));
        }

        /// <summary>
        /// Sends with the mall code and no extra headers, and returns the raw response for the
        /// caller to dispose.
        /// </summary>
        public static async Task<HttpResponseMessage> PostRaw<T>(string path, T entity)
        {
            return await SendEntity(SendType.HttpPost, path, entity);
        }

        /// <summary>
        /// Sends the bytes as a single multipart part, using name as both the form field name and
        /// the file name. No token renewal is done.
        /// </summary>
        public static async Task<ApiResult<T>> PostBytes<T>(string path, string name, byte[] bytes, string contentType, bool withoutMallCode = false)
        {
            HttpClient client = HttpClientFactory.Get(withoutMallCode);
            var byteArrayContent = new ByteArrayContent(bytes);
            byteArrayContent.Headers?.Add("Content-Type", contentType);

            using (MultipartFormDataContent formDataContent = new MultipartFormDataContent())
            {
                // Only the media type is replaced, so the boundary parameter set by
                // MultipartFormDataContent stays in the header.
                formDataContent.Headers.ContentType.MediaType = "multipart/form-data";
                formDataContent.Add(byteArrayContent, name, name);

                using (HttpResponseMessage response = await client.PostAsync(FixUrlPath(path), formDataContent))
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                        OnUnauthorizedResponse();
                    return await DeserializeAsResponse<T>(response);
                }
            }
        }

        /// <summary>
        /// Result is filled only for a non-empty successful body that deserializes. Otherwise
        /// Result is default and the message is the body with surrounding quotes trimmed, so a 400
        /// whose body is "Bad id" gives the message Bad id.
        /// </summary>
        private static async Task<ApiResult<T>> DeserializeAsResponse<T>(HttpResponseMessage response)
        {
            string responseBody = await response.Content?.ReadAsStringAsync();
            string str = responseBody?.Trim('"');
            try
            {
                // A 404 or a missing body yields a null message, even when the 404 carries text.
                if (response.StatusCode == HttpStatusCode.NotFound || responseBody == null)
                {
                    return new ApiResult<T>(default(T), response.StatusCode, response.IsSuccessStatusCode, null);
                }

                return string.IsNullOrEmpty(responseBody) || !response.IsSuccessStatusCode
                    ? new ApiResult<T>(default(T), response.StatusCode, response.IsSuccessStatusCode, str)
                    : new ApiResult<T>(JsonConvert.DeserializeObject<T>(responseBody, new JsonSerializerSettings
                    {
                        DateFormatHandling = DateFormatHandling.IsoDateFormat,
                        DateTimeZoneHandling = DateTimeZoneHandling.Utc
                    }), response.StatusCode, response.IsSuccessStatusCode, null);
            }
            catch
            {
                // Any deserialization error is swallowed and reported as a default Result with the
                // trimmed body as the message, while IsSuccessStatusCode can still be true.
                // Callers must therefore check Result rather than wait for an exception.
                return new ApiResult<T>(default(T), response.StatusCode, response.IsSuccessStatusCode, str);
            }
        }

        private static void OnUnauthorizedResponse()
        {
        }

        /// <summary>
        /// Adds a slash before the query or at the end: "users?id=1" and "users/?id=1" both become
        /// "users/?id=1", and "users//" becomes "users/". Every '?' gets a slash before it. Paths
        /// containing &amp;password= are sent unchanged.
        /// </summary>
        private static string FixUrlPath(string p)
        {
            if (p.Contains("&password="))
                return p;
            return p.Contains("?") ? (p.Replace("/?", "?").Replace("?", "/?")) : (p.TrimEnd('/') + "/");
        }

        /// <summary>
        /// Renewal is skipped for the ping path, compared case-insensitively. A failed renewal is
        /// ignored and the old token stays.
        /// </summary>
        private static async Task RenewBearerToken(string path)
        {
            if (path is not null && path.Equals("ping", StringComparison.InvariantCultureIgnoreCase))
                return;

            // TotalHours is negative for a token that has already expired, so that case also
            // passes the six-hour check.
            if (Initialize.UserTokenInfo != null && Initialize.UserTokenInfo.TokenEndDateTime.Subtract(DateTime.Now).TotalHours <= 6)
            { // 6 hours to expire
                // Goes out without the mall code. The Post goes through SendEntity, which does not
                // call RenewBearerToken, so renewal cannot recurse.
                var newToken = await Post<string>("token/bearer/renew", new object(), true, null);
                if (newToken.IsSuccessStatusCode)
                    Initialize.Setup()
                        .SetToken(newToken.Result);
            }
        }

        /// <summary>
        /// Local and Utc values become Kind Unspecified with the same date and clock digits and no
        /// fraction of a second, so 10:15:30.250 Utc becomes 10:15:30 Unspecified. Unspecified
        /// values pass through with their milliseconds intact.
        /// </summary>
        internal static DateTime FixTimeTimeZone(DateTime dateTime)
        {
            if (dateTime.Kind != DateTimeKind.Unspecified)
                return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
            return dateTime;
        }
    }
}
