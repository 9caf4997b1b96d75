using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Gift availability for a member. Receivable is a status code in which 2 is not listed.
    /// AvailableStock already has the active coupons deducted, so it should not be reduced again by
    /// NumberOfActiveCoupons.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceivableGift
    {
        /// <summary>
        ///     The unique identifier of gift
        /// </summary>
        [DataMember]
        public int GiftId { get; set; }

        /// <summary>
        ///     The name of the gift
        /// </summary>
        [DataMember]
        public string GiftName { get; set; }

        /// <summary>
        ///     The minimum reason that means how it is possible to receive a gift
        ///     * 0 - WithPoint
        ///     * 1 - WithFree
        ///     * 2 - WithBonus
        /// </summary>
        [DataMember]
        public int MinimumReason { get; set; }

        /// <summary>
        ///     The point cost of gift
        /// </summary>
        [DataMember]
        public decimal PointCost { get; set; }

        /// <summary>
        ///     Whether gift is receivable
        ///     * 0 - If the gift coupon is created successfully, the process finishes with the following result: Not Receivable
        ///     * 1 - If the gift coupon is created successfully, the process continues with using the bonus without giving the gift <noloc>
        ///     * 3 - If the gift coupon is created successfully, the process finishes with the following result: Receivable
        /// </summary>
        [DataMember]
        public int Receivable { get; set; }

        /// <summary>
        ///     The gift coupon term and condition configurations
        /// </summary>
        [DataMember]
        public string CouponTerms { get; set; }

        /// <summary>
        /// The final stock status during gift's receivable or not control
        ///     * Here, number of active coupons is already considered
        /// </summary>
        [DataMember]
        public int AvailableStock { get; set; }

        /// <summary>
        ///     The unique identifier of the visual created on mall-image-logic for the gift record
        /// </summary>
        [DataMember]
        public int? GiftVisualId { get; set; }

        /// <summary>
        ///     The number of gift's active coupons
        /// </summary>
        [DataMember]
        public int NumberOfActiveCoupons { get; set; }
    }
}
