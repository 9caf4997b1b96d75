/*
 * Holds a receipt's details with approval, rejection and lock fields, and its images. It also has
 * member names, counts and totals marked NotSqlColumn. It can be built empty or copied from a
 * Receipt.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Models
{
    public class PendingReceipt
    {
        public PendingReceipt()
        {

        }

        /// <summary>
        /// Copies the fields shared with Receipt. Id, the names, the approval, rejection and lock
        /// fields and the NotSqlColumn figures keep their defaults. A null receipt throws
        /// NullReferenceException at the first access.
        /// </summary>
        public PendingReceipt(Receipt receipt)
        {
            this.Amount = receipt.Amount;
            this.CreatedBy = receipt.CreatedBy;
            this.CreatedDateTime = receipt.CreatedDateTime;
            this.MallCode = receipt.MallCode;
            this.MobilePhone = receipt.MobilePhone;
            this.Number = receipt.Number;
            this.ReceiptDateTime = receipt.ReceiptDateTime;
            this.ShopBoardName = receipt.ShopBoardName;
            this.ClientId = receipt.ClientId;
            // Tags with Ids 3 and 7 become "3,7"; a null list stays null and an empty list becomes
            // an empty string.
            this.Tags = receipt.Tags != null ? string.Join(",", receipt.Tags.Select(x => x.Id)) : null;
            this.TerminalNumber = receipt.TerminalNumber;
        }

        /// <summary>
        /// FirstName and LastName carry a ReadOnly attribute and are never filled by the Receipt
        /// constructor.
        /// </summary>
        [ReadOnly]
        public string FirstName { get; set; }
        [ReadOnly]
        public string LastName { get; set; }
        public decimal Amount { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public int Id { get; set; }
        public string MallCode { get; set; }
        public string MobilePhone { get; set; }
        public string Number { get; set; }
        public DateTime ReceiptDateTime { get; set; }
        public string ShopBoardName { get; set; }
        public Guid? ClientId { get; set; }
        public string ApprovedBy { get; set; }
        public DateTime? ApprovalDateTime { get; set; }
        public string RejectedBy { get; set; }
        public DateTime? RejectedDateTime { get; set; }
        public string RejectedDescription { get; set; }
        public string RejectReason { get; set; }
        [NotSqlColumn]
        public int RejectReceiptReasonCount { get; set; }
        [NotSqlColumn]
        public decimal TotalAmountApprovedReceipts { get; set; }
        [NotSqlColumn]
        public int ApprovedReceiptsCount { get; set; }
        [NotSqlColumn]
        public int RejectedReceiptsCount { get; set; }

        [NotSqlColumn]
        public int ReceiptImageCount { get; set; }
        public string LockedBy { get; set; }
        public DateTime? LockedDateTime { get; set; }
        [NotSqlColumn]
        public IList<PendingReceiptImage> PendingReceiptImages { get; set; }
        /// <summary>
        /// Comma-separated tag ids, in the form the Receipt constructor produces.
        /// </summary>
        public string Tags { get; set; }
        public string TerminalNumber { get; set; }
    }
}
