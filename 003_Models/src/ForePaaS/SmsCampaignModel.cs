/*
 * JSON model of an SMS send's statistics per node and date: the sent count and the unsubscribe
 * count.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Models.ForePaaS
{
    /// <summary>
    /// Snake-case naming maps CrmSmsNbUnsubscribed to crm_sms_nb_unsubscribed.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class SmsCampaignModel
    {
        public string NodeId { get; set; }
        public int CrmSmsId { get; set; }
        public string Date { get; set; }
        public int CrmSmsSent { get; set; }
        public int CrmSmsNbUnsubscribed { get; set; }
    }
}
