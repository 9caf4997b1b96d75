/*
 * Extends CampaignCode with the member's name and surname and the linked coupon's creation and
 * revoke details, whose dates are all nullable.
 */
using System;

namespace Models
{
    public class CampaignCodeView : CampaignCode
    {
        public string Name { get; set; }
        public string Surname { get; set; }
        public DateTime? CouponCreatedDateTime { get; set; }
        public string CouponCreatedBy { get; set; }
        public string CouponRevokeDescription { get; set; }
        public DateTime? CouponRevokeDateTime { get; set; }
        public string CouponRevokedBy { get; set; }
    }
}
