/*
 * Summarises points in one campaign: current points and the spend still needed for the next gain,
 * plus the campaign's print, type, gaining-kind and ordering options copied as plain values.
 */
using Newtonsoft.Json;

namespace Models
{
    public class CampaignPoint
    {
        public int CampaignId { get; set; }
        public string CampaignName { get; set; }
        public decimal Points { get; set; }
        public decimal SpendAmountToNextGain { get; set; }
        public bool WillCouponNotBePrinted { get; set; }
        public bool RevokeTheCouponIsPrinted { get; set; }
        public int Type { get; set; }
        public int PointGainingKinds { get; set; }
        public int? VisibilityOrder { get; set; }
        public bool ShowPointDetailsWhenPrinting { get; set; }
    }
}
