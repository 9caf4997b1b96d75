/*
 * Points total for one mobile phone in one campaign period of a mall, stamped with the time of its
 * last edit.
 */
using System;

namespace Models
{
    public class FastCampaignPoints
    {
        public string Mobilephone { get; set; }
        public int CampaignId { get; set; }
        public int PeriodNumber { get; set; }
        public decimal Points { get; set; }
        public DateTime LastEditDateTime { get; set; }
        public string MallCode { get; set; }
    }
}
