/*
 * JSON model of one newsletter message's statistics per node: its send time plus sent, opener,
 * open, click, clicker, rejected, accepted and unsubscribed counts.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Models.ForePaaS
{
    /// <summary>
    /// Keys come from property names in snake case, so MessageNbOpeners reads and writes
    /// message_nb_openers; renaming a property changes its JSON key.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class NewsletterCampaignModel
    {
        public string NodeId { get; set; }
        public int MessageId { get; set; }
        public string MessageSent { get; set; }
        public int MessageNbOpeners { get; set; }
        public int MessageNbOpens { get; set; }
        public int MessageNbSent { get; set; }
        public int MessageNbClicks { get; set; }
        public int MessageNbClickers { get; set; }
        public int MessageNbRejected { get; set; }
        public int MessageNbAccepted { get; set; }
        public int MessageNbUnsubscribed { get; set; }
    }
}
