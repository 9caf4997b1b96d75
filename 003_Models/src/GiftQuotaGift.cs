/*
 * Links a gift id to a quota gift id, with creation stamps and nullable update stamps.
 */
using System;

namespace Models
{
    public class GiftQuotaGift
    {
        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public int GiftId { get; set; }

        public int QuotaGiftId { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }
    }
}
