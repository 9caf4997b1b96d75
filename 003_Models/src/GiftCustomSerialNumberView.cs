/*
 * Adds to the serial number row a member's name, surname and phone, plus nullable coupon creation
 * and revoke details.
 */
using System;

namespace Models
{
    public class GiftCustomSerialNumberView : GiftCustomSerialNumber
    {
        public string Name { get; set; }
        public string Surname { get; set; }
        public string MobilePhone { get; set; }
        public DateTime? CouponCreatedDateTime { get; set; }
        public string CouponRevokeDescription { get; set; }
        public DateTime? CouponRevokeDateTime { get; set; }

    }
}
