/*
 * JSON model of opted-in user counts per gender and date; snake-case naming maps
 * OptinUsersByGender to optin_users_by_gender.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Models.ForePaaS
{
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class GenderModel
    {
        public string NodeId { get; set; }
        public string Date { get; set; }
        public string Gender { get; set; }
        public int OptinUsersByGender { get; set; }
    }
}
