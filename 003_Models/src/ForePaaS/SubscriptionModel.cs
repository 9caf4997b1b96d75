/*
 * JSON model of subscription totals per node and date: opt-ins split by newsletter only, SMS only,
 * both, qualified and postal code, plus active and all-user counts.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Models.ForePaaS
{
    /// <summary>
    /// Keys come from property names in snake case, so OptinNlSms reads and writes optin_nl_sms; a
    /// renamed property no longer matches its key.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class SubscriptionModel
    {
        public string NodeId { get; set; }
        public string Date { get; set; }
        public int OptinNlOnly { get; set; }
        public int OptinSmsOnly { get; set; }
        public int OptinNlSms { get; set; }
        public int OptinNl { get; set; }
        public int OptinSms { get; set; }
        public int UsersActive3m { get; set; }
        public int OptinQualifiedPreferences { get; set; }
        public int OptinQualified { get; set; }
        public int OptinNlPostalcode { get; set; }
        public int OptinAll { get; set; }
        public int UsersAll { get; set; }
    }
}
