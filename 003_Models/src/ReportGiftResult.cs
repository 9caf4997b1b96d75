using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Gift totals row. GiftId and IsActive are excluded from the Excel export, and TotalPoints
    /// also includes coupons that are no longer active. Price and points are nullable when there is
    /// nothing to sum.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportGiftResult
    {
        /// <summary>
        ///     Id of gift
        /// </summary>
        [ExcelIgnore]
        [DataMember]
        public int GiftId { get; set; }

        /// <summary>
        ///     Name of gift
        /// </summary>
        [ExcelOrder(1)]
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     The count of gift that given to only coupons with receipt process
        /// </summary>
        [ExcelOrder(2)]
        [DataMember]
        public int GivenNumberOfGifts { get; set; }

        /// <summary>
        ///     The total market price of gift
        /// </summary>
        [ExcelOrder(3)]
        [DataMember]
        public decimal? TotalMarketPrice { get; set; }

        /// <summary>
        ///     The total used points since gift coupons are created.
        ///     * Points that used on coupons included for those which are not active.
        /// </summary>
        [ExcelOrder(4)]
        [DataMember]
        public decimal? TotalPoints { get; set; }

        /// <summary>
        ///     Represents that the gift is active or not status.
        /// </summary>
        [ExcelIgnore]
        [ExcelOrder(4)]
        [DataMember]
        public bool IsActive { get; set; }
    }
}
