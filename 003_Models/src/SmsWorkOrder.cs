/*
 * Describes one queued SMS with its target phone, text, provider, planned sending time, retry
 * count and last provider response. CompletionDateTime stays null until set, and the trigger type
 * and campaign links are optional.
 */
using System;

namespace Models
{
    public class SmsWorkOrder
    {
        public SmsWorkOrder()
        {
        }

        /// <summary>
        /// A Guid key that stays Guid.Empty until it is assigned.
        /// </summary>
        public Guid Id { get; set; }

        public int SmsProviderId { get; set; }

        public string MobilePhone { get; set; }

        public string MessageContent { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public DateTime SendingDateTime { get; set; }

        public string LastServiceResponse { get; set; }

        public int RetryCount { get; set; }

        public DateTime? CompletionDateTime { get; set; }

        public int? TriggerTypeId { get; set; }

        public string BatchProcessingTag { get; set; }

        public int? MallSmsCampaignId { get; set; }

        public bool IgnoreBlacklist { get; set; }
    }
}
