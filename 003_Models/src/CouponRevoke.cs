/*
 * Describes a coupon revocation with its id, text and creator, plus a Coupon reference tagged
 * NotSqlColumn.
 */
using System;

namespace Models
{
    public class CouponRevoke
    {
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        [NotSqlColumn]
        public Coupon Coupon { get; set; }
    }
}
