using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Campaign summary report. ExcelOrder values sort the columns and leave gaps between groups so
    /// that columns can be inserted later. ExcelColumnNameKey overrides the header key where the
    /// property name differs from the header. The paired "Number..." and "Total..." fields cover
    /// the filter range and the whole campaign respectively.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportCampaignSummary
    {
         /// <summary>
        ///     Campaign's name
        /// </summary>
        [ExcelOrder(10)]
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     Start date of campain
        /// </summary>
        [ExcelOrder(11)]
        [DataMember]
        public DateTime StartDateTime { get; set; }

        /// <summary>
        ///     End date of campain
        /// </summary>
        [ExcelOrder(12)]
        [DataMember]
        public DateTime EndDateTime { get; set; }

        /// <summary>
        ///     Total recorded receipt amount until filter date
        /// </summary>
        [ExcelOrder(13)]
        [DataMember]
        public decimal RecordedReceiptAmount { get; set; }

        /// <summary>
        ///     Total recorded receipt amount until on campain date
        /// </summary>
        [ExcelOrder(14)]
        [ExcelColumnNameKey("TotalRecordedReceiptAmountOnCampaignDate")]
        [DataMember]
        public decimal TotalRecordedReceiptAmount { get; set; }

        /// <summary>
        ///     The count of number of members who receives coupon gift bonus
        /// </summary>
        [ExcelOrder(15)]
        [ExcelColumnNameKey("NumberOfMembersWithCouponDuringReportDates")]
        [DataMember]
        public int NumberOfMembers { get; set; }

        /// <summary>
        ///     The count of members who receives coupon gift bonus from the campaign beginning to now
        /// </summary>
        [ExcelOrder(16)]
        [ExcelColumnNameKey("NumberOfMembersWithCouponThroughoutCampaign")]
        [DataMember]
        public int TotalNumberOfMembers { get; set; }

        /// <summary>
        ///     The count of gift coupon bonus that created in campain
        /// </summary>
        [ExcelOrder(20)]
        [DataMember]
        public int NumberOfCoupons { get; set; }

        /// <summary>
        ///     The total count of gift coupon bonus that created in campain until now
        /// </summary>
        [ExcelOrder(21)]
        [DataMember]
        public int TotalNumberOfCoupons { get; set; }

        /// <summary>
        ///     The total count of revoked gift coupon bonus that created in campain until now
        /// </summary>
        [ExcelOrder(22)]
        [DataMember]
        public int TotalNumberOfRevokedCoupons { get; set; }

        /// <summary>
        ///     Total count of shop that has been visitted by members in campain until filter date
        /// </summary>
        [ExcelOrder(30)]
        [DataMember]
        public int NumberOfDifferentStore { get; set; }

        /// <summary>
        ///     Total count of shop that has been visitted by members in campain until the end of campain
        /// </summary>
        [ExcelOrder(31)]
        [DataMember]
        public int TotalNumberOfDifferentShop { get; set; }

        /// <summary>
        ///     Total count of member visit in campain until filter date
        /// </summary>
        [ExcelOrder(40)]
        [DataMember]
        public int NumberOfMemberVisit { get; set; }

        /// <summary>
        ///     Total count of member visit in campain until the end of campain
        /// </summary>
        [ExcelOrder(41)]
        [DataMember]
        public int TotalNumberOfMemberVisit { get; set; }

        /// <summary>
        ///     Average member visit in campain until filter date
        /// </summary>
        [ExcelOrder(50)]
        [DataMember]
        public decimal NumberOfVisitPerMember { get; set; }

        /// <summary>
        ///     Average member visit in campain until to end of campain
        /// </summary>
        [ExcelOrder(51)]
        [DataMember]
        public decimal TotalNumberOfVisitPerMember { get; set; }

        /// <summary>
        ///     Total count of receipt in campain until filter date
        /// </summary>
        [ExcelOrder(73)]
        [DataMember]
        public int NumberOfReceipts { get; set; }

        /// <summary>
        ///     Total count of receipt in campain until the end of campain
        /// </summary>
        [ExcelOrder(74)]
        [DataMember]
        public int TotalNumberOfReceipts { get; set; }

        /// <summary>
        ///   Average receipt per member in campain until filter date
        /// </summary>
        [ExcelOrder(80)]
        [DataMember]
        public decimal NumberOfReceiptPerMember { get; set; }

        /// <summary>
        /// Average receipt per member in campain until the end of campain
        /// </summary>
        [ExcelOrder(81)]
        [DataMember]
        public decimal TotalNumberOfReceiptPerMember { get; set; }

        /// <summary>
        /// Average receipt amount per member in campain until filter date
        /// </summary>
        [ExcelOrder(100)]
        [DataMember]
        public decimal ReceiptAmountPerMember { get; set; }

        /// <summary>
        /// Average receipt amount per member in campain until the end of campain
        /// </summary>
        [ExcelOrder(101)]
        [DataMember]
        public decimal TotalReceiptAmountPerMember { get; set; }

        /// <summary>
        /// Total member number in campain until filter date
        /// </summary>
        [ExcelOrder(110)]
        [DataMember]
        public int NumberOfNewMembers { get; set; }

        /// <summary>
        /// Total member number in campain until the end of campain
        /// </summary>
        [ExcelOrder(111)]
        [DataMember]
        public int TotalNumberOfNewMembers { get; set; }
    }
}
