/*
 * Gathers in one flat object what other models keep apart: campaign fields such as name, header,
 * footer image, terms and type, and the gift's id, name and two custom title/value pairs. It adds
 * the coupon's number, count, member phone and points, plus flags for which member details to show
 * on the coupon.
 */
using System;

namespace Models
{
    public class CouponData
    {
        public string CampaignName { get; set; }
        public int CouponCount { get; set; }
        public string CouponHeader { get; set; }
        public int CouponNumber { get; set; }
        /// <summary>
        /// A plain int, unlike Coupon.CouponRevokeId, so a missing revoke id cannot be held as null
        /// here.
        /// </summary>
        public int CouponRevokeId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string CustomSerialNumber { get; set; }
        public string FooterImageURI { get; set; }
        public string GiftCustomField1Title { get; set; }
        public string GiftCustomField1Value { get; set; }
        public string GiftCustomField2Title { get; set; }
        public string GiftCustomField2Value { get; set; }
        public int GiftId { get; set; }
        public string GiftName { get; set; }
        public string MallCode { get; set; }
        public string MemberMobilePhone { get; set; }
        public decimal Points { get; set; }
        public string Terms { get; set; }
        public CampaignType Type { get; set; }
        public int CampaignId { get; set; }
        public int? CouponVisualId { get; set; }
        public bool ShowPhoneNumberOnCoupon { get; set; }
        public bool ShowCardNumberOnCoupon { get; set; }
        public bool ShowBirthdateOnCoupon { get; set; }
        public System.Nullable<System.DateTime> ExpiryDate { get; set; }
        public System.Nullable<System.DateTime> ApprovalDate { get; set; }

        public int NumberOfCouponPrint { get; set; }
        public decimal RemainingPoints { get; set; }

    }


}
