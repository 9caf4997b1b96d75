/*
 * Holds one coupon's data: the campaign and gift it belongs to, its number and count, the member's
 * phone, points, dates and audit fields, with some properties tagged ReadOnly or NotSqlColumn.
 */
using System;

namespace Models
{
    public class Coupon
    {
        [ReadOnly]
        public int CampaignId { get; set; }
        public int CouponCount { get; set; }
        public int CouponNumber { get; set; }

        /// <summary>
        /// Starts with a fixed string from the initializer, so every new Coupon carries that value
        /// until it is reassigned.
        /// </summary>
        [NotSqlColumn]
        public string GameLink { get; set; } = "E879F6E2";
        /// <summary>
        /// Nullable, so a coupon can exist without any revoke id.
        /// </summary>
        public int? CouponRevokeId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        [ReadOnly]
        public string CustomSerialNumber { get; set; }
        [ReadOnly]
        public string RevokeDescription { get; set; }
        public int GiftId { get; set; }
        [ReadOnly]
        public string GiftName { get; set; }
        [ReadOnly]
        public string UsedCode { get; set; }
        /// <summary>
        /// Images has no initializer and stays null until assigned.
        /// </summary>
        [ReadOnly]
        [NotSqlColumn]
        public System.Collections.Generic.List<ObjectImageDto> Images { get; set; }

        public string MallCode { get; set; }

        public string MemberMobilePhone { get; set; }
        public decimal Points { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public DateTime? ApprovalDate { get; set; }
        public string ApprovedBy { get; set; }
        public string Comments { get; set; }
        public decimal RemainingPoints { get; set; }

    }
}
