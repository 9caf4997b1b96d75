/*
 * Defines one spend band of a campaign, from StartAmount to EndAmount, with its Point value.
 * Nothing here enforces StartAmount ≤ EndAmount or checks for overlapping bands.
 */
using System;

namespace Models
{
    public class CampaignPointLevel
    {
        public Guid Id { get; set; }
        public string MallCode { get; set; }
        public int CampaignId { get; set; }
        public decimal StartAmount { get; set; }
        public decimal EndAmount { get; set; }
        public decimal Point { get; set; }
        public Guid CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
