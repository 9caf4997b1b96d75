/*
 * Holds a point gain for one campaign period as a Dividend/Divider pair of longs, alongside Points
 * and FractionalPoints decimals marked ReadOnly.
 */
using System;

namespace Models
{
    public class CampaignPeriodPointGain
    {
        public string MobilePhone { get; set; }
        public int CampaignId { get; set; }
        public int PeriodNumber { get; set; }
        public long Dividend { get; set; }
        public long Divider { get; set; }
        public DateTime LastEditDateTime { get; set; }
        public string MallCode { get; set; }
        [ReadOnly]
        public decimal Points { get; set; }
        [ReadOnly]
        public decimal FractionalPoints { get; set; }
    }
}
