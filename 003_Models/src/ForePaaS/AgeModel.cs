/*
 * JSON model of opted-in user counts per age range and date; snake-case naming maps NodeId to
 * node_id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Models.ForePaaS
{
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class AgeModel
    {
        public string NodeId { get; set; }
        public string Date { get; set; }
        public string AgeRange { get; set; }
        public int OptinUsersByAge { get; set; }
    }
}
