/*
 * Describes one receipt with its shop, member, number, amount and times, plus pending, revoke and
 * rejection details and a list of visual ids.
 */
namespace Models
{
    using System;
    using System.Collections.Generic;

    #region DetailedReceiptDTO.cs

    public sealed class DetailedReceiptDTO
    {
        public Guid? MemberId { get; set; }

        public Int32 Id { get; set; }

        public String ShopBoardName { get; set; }

        public String MobilePhone { get; set; }

        public String Number { get; set; }

        public Decimal Amount { get; set; }

        /// <summary>
        /// The pending and revoke ids and every rejection field can be null, so a receipt can leave
        /// them unset.
        /// </summary>
        public Int32? PendingReceiptId { get; set; }

        public DateTime ReceiptDateTime { get; set; }

        public String TerminalNumber { get; set; }

        public String CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public String UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }

        public Int32? ReceiptRevokedId { get; set; }

        public String RejectedBy { get; set; }

        public DateTime? RejectedDateTime { get; set; }

        public String RejectedDescription { get; set; }

        /// <summary>
        /// No initializer, so VisualIdList is null until assigned.
        /// </summary>
        public List<Int32> VisualIdList { get; set; }
    }
    #endregion DetailedReceiptDTO.cs
}
