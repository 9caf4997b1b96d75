using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Per-day summary row, with columns ordered by ExcelOrder. TotalRecordedReceiptAmount is
    /// exported under the "RecordedReceiptAmount" header key. NumberOfRecordedReceipts counts only
    /// receipts with a non-zero amount, while NumberOfReceipts counts them all.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportDailySummary
    {
        /// <summary>
        ///     The day of data
        /// </summary>
        [ExcelOrder(100)]
        [DataMember]
        public DateTime Date { get; set; }

        /// <summary>
        ///     The count of new members that enrolled in given day.
        /// </summary>
        [ExcelOrder(101)]
        [DataMember]
        public int NumberOfNewMembers { get; set; }

        /// <summary>
        ///     The count of members that received coupon in given day.
        /// </summary>
        [ExcelOrder(101)]
        [DataMember]
        public int NumberOfMembersInPeriod { get; set; }

        /// <summary>
        ///     The count of members that negotiated in given day.
        /// </summary>
        [ExcelOrder(102)]
        [DataMember]
        public int NumberOfShoppers { get; set; }

        /// <summary>
        ///     The count of members who receives coupon gift bonus
        /// </summary>
        [ExcelOrder(103)]
        [ExcelColumnNameKey("NumberOfMembersWithCouponDuringReportDates")]
        [DataMember]
        public int NumberOfMembers { get; set; }

        /// <summary>
        ///     The count of gift coupon bonus that created in given day
        /// </summary>
        [ExcelOrder(104)]
        [DataMember]
        public int NumberOfCoupons { get; set; }

        /// <summary>
        ///     The amount of total amount of recorded receipts in given day
        /// </summary>
        [ExcelOrder(105)]
        [ExcelColumnNameKey("RecordedReceiptAmount")]
        [DataMember]
        public decimal TotalRecordedReceiptAmount { get; set; }

        /// <summary>
        ///     The count of the receipt that not zero amount.
        /// </summary>
        [ExcelOrder(106)]
        [DataMember]
        public int NumberOfRecordedReceipts { get; set; }

        /// <summary>
        ///     Total amount of receipt in given day
        /// </summary>
        [ExcelOrder(107)]
        [DataMember]
        public decimal TotalReceiptAmount { get; set; }

        /// <summary>
        ///     Total receipt count in given day
        /// </summary>
        [ExcelOrder(108)]
        [DataMember]
        public int NumberOfReceipts { get; set; }
    }
}
