/*
 * Links a gift coupon, by its number and creation time, to a member phone, and adds a GameLink
 * string marked NotSqlColumn.
 */
using System;

namespace Models
{
    public sealed class UnFinishedPrivateGameData
    {
        public int Id { get; set; }

        public int GiftId{ get; set; }

        public int CouponNumber { get; set; }

        public string MobilePhone { get; set; }

        public DateTime CouponCreatedDateTime { get; set; }


        [NotSqlColumn]
        public string GameLink { get; set; }
    }
}
