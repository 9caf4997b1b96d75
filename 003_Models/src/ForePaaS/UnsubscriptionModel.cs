/*
 * JSON model of monthly newsletter and SMS unsubscription counts per node; Yearmonth has no inner
 * capital, so its key stays yearmonth.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Models.ForePaaS
{
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class UnsubscriptionModel
    {
        public string NodeId { get; set; }
        public string Yearmonth { get; set; }
        public int DesinscriptionsNl { get; set; }
        public int DesinscriptionsSms { get; set; }
    }
}
