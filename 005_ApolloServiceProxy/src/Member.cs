/*
 * Wraps the member endpoints of a remote HTTP API as static async calls; each one builds a
 * relative URL from its arguments and hands it to HttpBase. Typed calls return HttpBase's
 * ApiResult directly. The Raw-based calls build the ApiResult themselves from the
 * HttpResponseMessage, using either the success flag as the value (existence checks, password
 * calls) or the body text (updates, permit code sending). The class holds no state, so calls can
 * be made in any order. VerifyDigitalPermitCode is the only call that reads local machine details
 * before sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Models;

namespace ApolloServiceProxy
{
    public static class Member
    {
        /// <summary>
        /// Searches members by keyword; count is sent as the top parameter and activeness becomes
        /// an optional isActive value.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.Member>>> Search(string keyword, int count = 20, ActivenessFilter activeness = ActivenessFilter.All)
        {
            // Starts with the key and an empty value, so the All case can leave it unchanged.
            var isActiveFilter = "&isActive=";

            // For example, keyword "ali" with the default count and OnlyActives gives
            // member?query=…&top=20&isActive=true, while All sends isActive with no value.
            switch (activeness)
            {
                case ActivenessFilter.OnlyActives:
                    isActiveFilter += "true";
                    break;
                case ActivenessFilter.OnlyPassives:
                    isActiveFilter += "false";
                    break;
                case ActivenessFilter.All:
                    break;
                default:
                    // Any value outside the three known members is rejected before a request is
                    // made.
                    throw new ArgumentOutOfRangeException(nameof(activeness), activeness, null);
            }

            // Only the keyword passes through ToUrlString; count and the filter text are appended
            // exactly as built above.
            return await HttpBase.Get<IEnumerable<Models.Member>>($"member?query={keyword.ToUrlString()}&top={count}{isActiveFilter}");
        }

        public static async Task<ApiResult<Models.Member>> GetByMobilePhone(string mobilephone)
        {
            return await HttpBase.Get<Models.Member>($"member/{mobilephone}");
        }

        /// <summary>
        /// Looks up the owner of a receipt identified by shop board name, number, amount and time;
        /// all four values pass through ToUrlString before they are put in the query.
        /// </summary>
        public static async Task<ApiResult<Models.Member>> GetReceiptOwner(string shopBoardName, string number, decimal amount, DateTime receiptDateTime)
        {
            return await HttpBase.Get<Models.Member>($"member/?shopBoardName={shopBoardName.ToUrlString()}&number={number.ToUrlString()}&amount={amount.ToUrlString()}&receiptDateTime={receiptDateTime.ToUrlString()}");
        }

        /// <summary>
        /// Sends a HEAD request, so only the status line is used, and the result's value is the
        /// success flag itself.
        /// </summary>
        public static async Task<ApiResult<bool>> IsExists(string id, string excludedMobilePhone = null)
        {
            // excludedMobilePhone is inserted unencoded; when null the query ends as "?ex=".
            var response = await HttpBase.HeadRaw($"member/{id}?ex={excludedMobilePhone}");

            // A 404 or any other non-success status yields false with that status code, so callers
            // read StatusCode to tell a missing member from another failure.
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Same HEAD check as IsExists, narrowed by the username and platform query values.
        /// </summary>
        public static async Task<ApiResult<bool>> IsExistsSocial(string mobilePhone, string username, string platform)
        {
            var response = await HttpBase.HeadRaw($"member/{mobilePhone}?username={username}&platform={platform}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Checks one field against a value for the member at mobilePhone; only value passes
        /// through ToUrlString.
        /// </summary>
        public static async Task<ApiResult<bool>> IsExistsValue(string mobilePhone, string field, string value)
        {
            var response = await HttpBase.HeadRaw($"member/{mobilePhone}?field={field}&value={value.ToUrlString()}");

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Creates a member by POST and tags the request with the same hsSource query value used by
        /// Update and VerifyDigitalPermitCode.
        /// </summary>
        public static async Task<ApiResult<Models.Member>> Create(Models.Member member)
        {
            return await HttpBase.Post<Models.Member>($"member?hsSource=HS_ISLAK_IMZA", member);
        }

        /// <summary>
        /// Replaces the member stored under originalMobilePhone with a full PUT body, so the phone
        /// in member may differ from the key; the body is read as text whatever the status.
        /// </summary>
        public static async Task<ApiResult<string>> Update(string originalMobilePhone, Models.Member member)
        {
            var response = await HttpBase.PutRaw($"member/{originalMobilePhone}?hsSource=HS_ISLAK_IMZA", member);
            return new ApiResult<string>(await response.Content.ReadAsStringAsync(),
                response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Partial variant: only the entries in fields are sent, as a PATCH body keyed by the
        /// current phone, and the reply text is returned as in the PUT overload.
        /// </summary>
        public static async Task<ApiResult<string>> Update(string originalMobilePhone, Dictionary<string, dynamic> fields)
        {
            var response = await HttpBase.PatchRaw($"member/{originalMobilePhone}?hsSource=HS_ISLAK_IMZA", fields);
            return new ApiResult<string>(await response.Content.ReadAsStringAsync(),
                response.StatusCode, response.IsSuccessStatusCode);
        }
 
        /// <summary>
        /// Differs from ResetPassword only by the path segment and by the extra true argument
        /// passed to PutRaw.
        /// </summary>
        public static async Task<ApiResult<bool>> ChangePassword(string mobilePhone, PasswordRequest request)
        {
            var response= await HttpBase.PutRaw($"member/{mobilePhone}/changepassword", request, true);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> ResetPassword(string mobilePhone, PasswordRequest request)
        {
            var response = await HttpBase.PutRaw($"member/{mobilePhone}/resetpassword", request);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// Uses the bare member path with no identifier, unlike GetByMobilePhone.
        /// </summary>
        public static async Task<ApiResult<Models.Member>> GetLoginUser()
        {
            return await HttpBase.Get<Models.Member>("member");
        }

        public static async Task<ApiResult<bool>> UpdateLoginMember(Models.Member member)
        {
            var response = await HttpBase.PutRaw("member", member);

            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<long>> GetLastFormNumber()
        {
            return await HttpBase.Get<long>("member/lastformnumber");
        }

        /// <summary>
        /// channelType goes into the path as its enum name.
        /// </summary>
        public static async Task<ApiResult<IEnumerable<Models.Message>>> GetUrReadedMessages(string mobilePhone, ChannelType channelType)
        {
            return await HttpBase.Get<IEnumerable<Models.Message>>($"member/{mobilePhone}/newmessage/{channelType}");
        }

        /// <summary>
        /// Posts an empty Message as the body; messageId and channelType travel only in the path,
        /// with the enum written as its name.
        /// </summary>
        public static async Task<ApiResult<Models.Message>> MessageIsReaded(string mobilePhone, int messageId, ChannelType channelType)
        {
            return await HttpBase.Post<Models.Message>($"member/{mobilePhone}/message/{messageId}/{channelType}", new Models.Message());
        }

        public static async Task<ApiResult<Models.CampaignCode>> SetCampaignCodeToMember(string mobilePhone, int campaignId, Models.CampaignCode campaignCode)
        {
            return await HttpBase.Post<Models.CampaignCode>($"member/{mobilePhone}/code/{campaignId}", campaignCode);
        }

        /// <summary>
        /// Posts an empty anonymous object, because the phone number in the path is the only data
        /// sent.
        /// </summary>
        public static async Task<ApiResult<string>> Anonymize(string mobilePhone)
        {
            return await HttpBase.Post<string>($"member/{mobilePhone}/Anonymize", new { });
        }

        public static async Task<ApiResult<string>> SendDigitalPermitCode(string mobilePhone)
        {
            var response = await HttpBase.PostRaw($"member/{mobilePhone}/digitalPermit/send", new { });
            var result = await response.Content.ReadAsStringAsync();
            // The body text is passed both as the value and as the fourth constructor argument.
            return new ApiResult<string>(result, response.StatusCode, response.IsSuccessStatusCode, result);
        }

        public static async Task<ApiResult<bool>> VerifyDigitalPermitCode(string mobilePhone, string code)
        {
            // Builds a multi-line text describing the calling machine: machine name, user domain,
            // user name, OS version serialized through JsonHelper, and the first IPv4 address of
            // the local host. If there is no IPv4 address, FirstOrDefault yields null and the
            // LocalIp line ends empty. The DNS lookup is awaited first, so if it throws, no
            // request is sent.
            var client =
                $"MachineName: {Environment.MachineName}{Environment.NewLine}" +
                $"UserDomainName: {Environment.UserDomainName}{Environment.NewLine}" +
                $"UserName: {Environment.UserName}{Environment.NewLine}" +
                $"OSVersion: {JsonHelper.ToJson(Environment.OSVersion)}{Environment.NewLine}" +
                $"LocalIp: {(await Dns.GetHostEntryAsync(Dns.GetHostName())).AddressList?.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork)}{Environment.NewLine}";

            // code and client are sent together in one anonymous body object; the result value is
            // the bool that HttpBase reads from the response.
            return await HttpBase.Post<bool>($"member/{mobilePhone}/digitalPermit/verify?hsSource=HS_ISLAK_IMZA", new { code, client });
        }
    }
}
