/*
 * Unsubscribe entry tying an email address to a mall code and an email campaign id, with its
 * creation time.
 */
using System;

namespace Models
{
    public class MallEmailCampaignUnsubscribed
    {
        public int Id { get; set; }

        public string MallCode { get; set; }

        public int MallEmailCampaignId { get; set; }

        public string Email { get; set; }

        public DateTime CreatedDateTime { get; set; }
    }
}
