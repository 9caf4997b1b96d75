/*
 * Joins a coupon's own fields with its member id and its revoke details into one sealed data
 * class.
 */
namespace Models
{
    using System;

    #region DetailedCouponDTO.cs

    public sealed class DetailedCouponDTO
    {
        /// <summary>
        /// Nullable, so a coupon need not link to a member.
        /// </summary>
        public Guid? MemberId { get; set; }

        public Int32 CouponNumber { get; set; }

        public Int32 CouponCount { get; set; }

        public Int32 GiftId { get; set; }

        public String MobilePhone { get; set; }

        public Decimal Points { get; set; }

        public Decimal RemainingPoints { get; set; }

        public String CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public String UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }

        /// <summary>
        /// The revoke id, who, when and description can all be null; nothing in this class keeps
        /// them in step with IsRevoked.
        /// </summary>
        public Int32? CouponRevokeId { get; set; }

        public String RevokedBy { get; set; }

        public DateTime? RevokedDateTime { get; set; }

        public String RevokedDescription { get; set; }

        public Int32 CampaignId { get; set; }

        public Boolean IsRevoked { get; set; }

    }
    #endregion DetailedCouponDTO.cs
}
