using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// One coupon row in a campaign coupon report, with member, card and address data.
    /// RevokeDateTime and RevokedBy stay empty for coupons that have not been revoked.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public sealed class ReportCampaignCoupon
    {
        /// <summary>
        ///     The number of gift's coupon
        /// </summary>
        [DataMember]
        public int CouponNumber { get; set; }

        /// <summary>
        ///     Total number of coupons
        /// </summary>
        [DataMember]
        public int NumberOfCoupons { get; set; }

        /// <summary>
        ///     The serial number of gift's coupon
        /// </summary>
        [DataMember]
        public string CustomSerialNumber { get; set; }

        /// <summary>
        ///     The mobile phone of the user who earned point(not nullable).
        /// </summary>
        [DataMember]
        public string MobilePhone { get; set; }

        /// <summary>
        ///     Name of the user who earned point. The field may be null.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     Surname of the user who earned point. The field may be null.
        /// </summary>
        [DataMember]
        public string Surname { get; set; }

        /// <summary>
        ///     Card number that given to visitor
        /// </summary>
        [DataMember]
        public string CardNumber { get; set; }

        /// <summary>
        ///     Extra troy bank card number that given to visitor
        /// </summary>
        [DataMember]
        public string TroyCardNumber { get; set; }

        /// <summary>
        ///     The city name of the user which is given to visitor
        /// </summary>
        [DataMember]
        public string CityName { get; set; }

        /// <summary>
        ///     The county name of the user which is given to visitor
        /// </summary>
        [DataMember]
        public string CountyName { get; set; }

        /// <summary>
        ///     The district name of the user which is given to visitor
        /// </summary>
        [DataMember]
        public string DistrictName { get; set; }

        /// <summary>
        ///     Creator together with Server Time
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        ///     Unique identifier of the gift
        /// </summary>
        [DataMember]
        public int GiftId { get; set; }

        /// <summary>
        ///     The name of the gift
        /// </summary>
        [DataMember]
        public string GiftName { get; set; }

        /// <summary>
        ///     The username of the gift coupon creator
        /// </summary>
        [DataMember]
        public string CreatedBy { get; set; }

        /// <summary>
        ///     The exact revoke date of the gift coupon
        /// </summary>
        [DataMember]
        public DateTime? RevokeDateTime { get; set; }

        /// <summary>
        ///     Username of the user who revoked the gift coupon
        /// </summary>
        [DataMember]
        public string RevokedBy { get; set; }
    }
}
