/*
 * Records a coupon print; the Range attributes make validators reject a coupon number or gift id
 * below 1, including the default 0.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Models
{
    public class CouponPrint
    {
        [Range(1, int.MaxValue)]
        public int CouponNumber { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        [Range(1, int.MaxValue)]
        public int GiftId { get; set; }
    }
}
