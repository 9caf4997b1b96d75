/*
 * Carries a pending receipt with the member id, receipt details, approval and rejection fields,
 * tags as one string, and a list of visual ids.
 */
using System;
using System.Collections.Generic;

namespace Models
{
    public sealed class PendingReceiptDTO
    {
        public Guid? MemberId { get; set; }
        public int Id { get; set; }
        public string ShopBoardName { get; set; }
        public string MobilePhone { get; set; }
        public string Number { get; set; }
        public decimal Amount { get; set; }
        public DateTime ReceiptDateTime { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string ApprovedBy { get; set; }
        public DateTime? ApprovalDateTime { get; set; }
        public string RejectedBy { get; set; }
        public DateTime? RejectedDateTime { get; set; }
        public string RejectedDescription { get; set; }
        /// <summary>
        /// Named RejectedReason here, whereas PendingReceipt names it RejectReason.
        /// </summary>
        public string RejectedReason { get; set; }
        public string Tags { get; set; }
        public string TerminalNumber { get; set; }
        public List<int> VisualIdList { get; set; }
    }

}
