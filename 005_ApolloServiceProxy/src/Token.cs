/*
 * Logs in or swaps a bearer token against the service and decodes the returned JWT into a
 * UserTokenInfo. Decoding also stores the token and its mall code in the shared setup from
 * Initialize.Setup, so later calls pick them up. Both request paths post with withoutMallCode. On
 * failure they return a default tuple with the status and error text. Exchange changes the shared
 * mall code and token before its request is sent.
 */
using Models;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Runtime;
using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    public static class Token
    {
        /// <summary>
        /// Servera login olur. 
        /// </summary>
        public static async Task<ApiResult<(string jwt, UserTokenInfo user)>> Get(string mallCode, string username, string password, string version = null)
        {
            return await Get(new LoginModel { MallCode = mallCode, Username = username, Password = password }, version);
        }

        /// <summary>
        /// Servera login olur
        /// </summary>
        private static async Task<ApiResult<(string jwt, UserTokenInfo user)>> Get(LoginModel model, string version = null)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();

            // If building the client description throws, only the Client-Info header is dropped
            // and the login still goes ahead.
            try
            {
                var clientInfo = new ClientInfo
                {
                    Os = Environment.OSVersion.VersionString,
                    Version = version,
                };

                headers.Add("Client-Info", clientInfo.ToJson());
            }
            catch { }

            var apiData = await HttpBase.Post<string>($"token/bearer", model, withoutMallCode: true, headers);
            // On failure both jwt and user are null, because the tuple is default.
            if (!apiData.IsSuccessStatusCode)
            {
                return new ApiResult<(string jwt, UserTokenInfo user)>(default, apiData.StatusCode, apiData.IsSuccessStatusCode, apiData.ResponseErrorMessage);
            }

            var result = apiData.Result;
            // Besides decoding, this call stores the new token and mall code in the shared setup.
            var userInfo = GetUserInfo(result);
            return new ApiResult<(string jwt, UserTokenInfo user)>((result, userInfo), apiData.StatusCode, apiData.IsSuccessStatusCode, apiData.ResponseErrorMessage);
        }

        public static async Task<ApiResult<(string jwt, UserTokenInfo user)>> Exchange(string sourceJwtToken, string targetMallCode)
        {
            // The mall code and source token are set before the call so that the exchange request
            // carries them. After that the request is sent with withoutMallCode, and the source
            // token is passed only through the shared setup.
            Initialize.Setup()?.SetMallCode(targetMallCode);
            Initialize.Setup()?.SetToken(sourceJwtToken);
            // The body is an empty object and the target mall is named in the path.
            var apiData = await HttpBase.Post<string>($"token/bearer/exchange/{targetMallCode}", new { }, withoutMallCode: true);
            if (!apiData.IsSuccessStatusCode)
            {
                return new ApiResult<(string jwt, UserTokenInfo user)>(default, apiData.StatusCode, apiData.IsSuccessStatusCode, apiData.ResponseErrorMessage);
            }

            var result = apiData.Result;
            var userInfo = GetUserInfo(result);
            return new ApiResult<(string jwt, UserTokenInfo user)>((result, userInfo), apiData.StatusCode, apiData.IsSuccessStatusCode, apiData.ResponseErrorMessage);
        }

        public static UserTokenInfo GetUserInfo(string jwt)
        {
            var handler = new JwtSecurityTokenHandler();
            var token = handler.ReadJwtToken(jwt);
            if (token is null)
            {
                return null;
            }

            var user = new UserTokenInfo(token);
            // This runs after Exchange's own SetMallCode, so the shared mall code ends up as the
            // one inside the returned token, not necessarily targetMallCode.
            Initialize.Setup()?.SetToken(jwt);
            Initialize.Setup()?.SetMallCode(user.MallCode);
            return user;
        }
    }
}
