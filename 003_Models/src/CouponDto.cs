/*
 * Carries a coupon's summary fields, reporting revocation as a single IsRevoked flag rather than a
 * revoke id.
 */
namespace Models
{
    using System;

    public class CouponDto
    {
        public string MobilePhone { get; set; }

        public int CampaignId { get; set; }

        public DateTime? ApprovalDate { get; set; }

        public DateTime? ExpiryDate { get; set; }

        public int CouponNumber { get; set; }

        public int CouponCount { get; set; }

        /// <summary>
        /// Set on its own; nothing here ties it to any revoke record.
        /// </summary>
        public bool IsRevoked { get; set; }

        public int GiftId { get; set; }

        public string GiftName { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string CustomSerialNumber { get; set; }

        public Decimal Points { get; set; }

        public Decimal RemainingPoints { get; set; }

    }
}
