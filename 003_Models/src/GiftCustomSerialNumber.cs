/*
 * One custom serial number string for a gift, with a Guid id, a queue number and a nullable coupon
 * number.
 */
using System;

namespace Models
{
    public class GiftCustomSerialNumber
    {
        public Guid Id { get; set; }
        public int? CouponNumber { get; set; }
        public string CustomSerialNumber { get; set; }
        public int GiftId { get; set; }
        public int QueueNumber { get; set; }
    }
}
