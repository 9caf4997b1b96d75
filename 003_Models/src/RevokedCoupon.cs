using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Revoked gift coupon, with the points spent on it and who revoked it and why.
    /// CustomSerialNumber is the barcode value, which is read-only here together with GiftName.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class RevokedCoupon
    {
        /// <summary>
        ///     The count of the work-in-progress coupons
        /// </summary>
        [DataMember]
        public int CouponCount { get; set; }

        /// <summary>
        ///     Number of coupon
        /// </summary>
        [DataMember]
        public int CouponNumber { get; set; }

        /// <summary>
        ///     Id coupon revoke
        /// </summary>
        [DataMember]
        public int? CouponRevokeId { get; set; }

        /// <summary>
        ///     Username of the user who created the record
        /// </summary>
        [DataMember]
        public string CreatedBy { get; set; }

        /// <summary>
        ///     Creator together with Server Time
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        ///     The identity value that read on barcode
        /// </summary>
        [ReadOnly(true)]
        [DataMember]
        public string CustomSerialNumber { get; set; }

        /// <summary>
        ///     Id of gift
        /// </summary>
        [DataMember]
        public int GiftId { get; set; }

        /// <summary>
        ///     Name of gift
        /// </summary>
        [ReadOnly(true)]
        [DataMember]
        public string GiftName { get; set; }

        /// <summary>
        ///     Mall code
        /// </summary>
        [DataMember]
        public string MallCode { get; set; }

        /// <summary>
        ///     The member's mobilephone who gets the gift
        /// </summary>
        [DataMember]
        public string MemberMobilePhone { get; set; }

        /// <summary>
        ///     Spending point to gift
        /// </summary>
        [DataMember]
        public decimal Points { get; set; }

        /// <summary>
        ///     The user who revoked the gift
        /// </summary>
        [DataMember]
        public string RevokedBy { get; set; }

        /// <summary>
        ///     The exact revoke date of the gift
        /// </summary>
        [DataMember]
        public DateTime RevokedDateTime { get; set; }

        /// <summary>
        ///     The description of the reason for which the gift is revoked
        /// </summary>
        [DataMember]
        public string RevokeDescription { get; set; }
    }
}
