/*
 * Central static settings: most values are environment variables read anew on every property
 * access, so an unset variable yields null unless a fallback is given. Constants name header,
 * claim and query keys, and helper methods build campaign version keys and email HTML snippets
 * from the API base address.
 */
using System;

namespace Models
{
    public static class StringResources
    {
        /// <summary>
        /// Falls back to a fixed database name when the variable is unset.
        /// </summary>
        public static string PrimaryDbName => Environment.GetEnvironmentVariable("APOLLO_DB_NAME") ?? "Apollon";
        public static string HostBaseServiceAddress => "http://apollo_service_app";
        /// <summary>
        /// If APOLLO_API_HOST is unset, the host part is empty and the result is just the scheme
        /// followed by /api.
        /// </summary>
        public static string ApiBaseAddress => $"https://{Environment.GetEnvironmentVariable("APOLLO_API_HOST")}/api";
        public static string BackgroundJobsDbName => Environment.GetEnvironmentVariable("BACKGROUND_JOBS_DB_NAME");
        public static string DbServiceName => Environment.GetEnvironmentVariable("APOLLO_DB_SERVICE");
        public static string DbUsername => Environment.GetEnvironmentVariable("APOLLO_DB_USERNAME");
        public static string DbPassword => Environment.GetEnvironmentVariable("APOLLO_DB_PASSWORD");
        public static string RequiredPasswordUpdate => "RequiredPasswordUpdate";
        /// <summary>
        /// The replica service falls back to the primary service name, which itself may be null.
        /// </summary>
        public static string DbReplicaServiceName => Environment.GetEnvironmentVariable("APOLLO_DB_REPLICA_SERVICE") ?? DbServiceName;
        /// <summary>
        /// Each access looks the zone up again; an id unknown to the host throws
        /// TimeZoneNotFoundException, and an unset TZ uses a fixed default id.
        /// </summary>
        public static TimeZoneInfo TimeZoneInfo => TimeZoneInfo.FindSystemTimeZoneById(Environment.GetEnvironmentVariable("TZ") ?? "Turkey Standard Time");
        /// <summary>
        /// Only the host comes from the environment, defaulting to localhost; port 8443 is fixed.
        /// </summary>
        public static string MessageServiceAddress => $"http://{Environment.GetEnvironmentVariable("MESSAGE_SENDER_HOST") ?? "localhost"}:8443";
        public static string Dc => Environment.GetEnvironmentVariable("DC");
        /// <summary>
        /// Throws InvalidOperationException when read while unset, so a missing key surfaces at
        /// first use rather than at startup.
        /// </summary>
        public static string JwtSecurityKey => Environment.GetEnvironmentVariable("JWT_SECURITY_KEY") ?? throw new InvalidOperationException("JWT_SECURITY_KEY environment variable is not set.");
        /// <summary>
        /// A new array is built on each access, so a caller changing it does not affect later
        /// reads.
        /// </summary>
        public static string[] HangfireAwaitingStatus => new[] { "Processing", "Enqueued", "Scheduled", "Awaiting" };
        public static string AzureVaultClientId => Environment.GetEnvironmentVariable("APOLLO_AZURE_VAULT_CLIENT_ID");
        public static string AzureVaultClientSecret => Environment.GetEnvironmentVariable("APOLLO_AZURE_VAULT_CLIENT_SECRET");
        public const string MallCode = "mallcode";
        public const string Username = "username";
        public const string Token = "token";
        public const string Tokens = "tokens";
        public const string Authorization = "Authorization";
        public const string Bearer = "Bearer ";
        public const string Ping = "ping";
        public const string ClientInfo = "Client-Info";
        public const string HsSourceKey = "HS_SOURCE";
        public const string Default = "Default";
        public const string Skip = "$skip";
        /// <summary>
        /// Anchored with $, so it matches only when the last character of the input is in the
        /// class.
        /// </summary>
        public const string ReadableAlphabetRegex = "[abcefhkmnrsvyzABCEFHKMNRSVYZ34679]$";
        public const string CampaignCodeRegularCharset = "234579ACDEFHJKMNPQRSTUVWXYZ";
        /// <summary>
        /// Every character of the literal becomes a separator, including space, carriage return and
        /// line feed; the array reference is readonly but its elements are not.
        /// </summary>
        public static readonly char[] Separators = ",;:*|/+# \r \n".ToCharArray();
        public static readonly string[] Take = new[] { "$take", "$top" };

        public static class PublicUser
        {
            public static string Username => Environment.GetEnvironmentVariable("APOLLO_PUBLIC_USERNAME");
            public static string Password => Environment.GetEnvironmentVariable("APOLLO_PUBLIC_PASSWORD");
        }

        public static class AutomatorUser
        {
            public static string Username => Environment.GetEnvironmentVariable("APOLLO_AUTO_USERNAME");
            public static string Password => Environment.GetEnvironmentVariable("APOLLO_AUTO_PASSWORD");
        }

        /// <summary>
        /// For example, mall campaign 12 at version 3 gives MALL-CAMPAIGN-ID-12-VERSION-3; the Guid
        /// overload writes the Guid in its default hyphenated form.
        /// </summary>
        public static string MallCampaignVersion(int mallCampaignId, int version)
        {
            return $"MALL-CAMPAIGN-ID-{mallCampaignId}-VERSION-{version}";
        }

        public static string MallCampaignVersion(Guid mallCampaignId, int version)
        {
            return $"MALL-CAMPAIGN-ID-{mallCampaignId}-VERSION-{version}";
        }

        public static string BatchEmailIncludedPixel(Guid recipient)
        {
            // Removing every /api substring from the API base yields the site root, to which the
            // email read path with the recipient id is appended.
            var urlAddress = $"{ApiBaseAddress.Replace("/api", string.Empty)}/email/{recipient}/action/read";
            return $"<img src=\"{urlAddress}\">";
        }

        public static string BatchEmailUnsubscribeLink(TokenInfo userInfo, Guid recipient)
        {
            var urlAddress = $"{ApiBaseAddress.Replace("/api", string.Empty)}/{userInfo.MallCode}/unsubscribe/email/{recipient}";
            // The link path holds the mall code and recipient, and its text is Unsubscribe
            // translated for the user's culture.
            return $"<a href=\"{urlAddress}\">{LocalizationService.Globalization.Translate("Unsubscribe", userInfo.CultureObject)}</a>";
        }
    }
}
