/*
 * Records a receipt with its original amount, shop, terminal and customer phone, together with who
 * revoked it, when and why. Tags is the only property that carries the NotSqlColumn attribute, and
 * ReceiptRevokeId is the only nullable number.
 */
using System;
using System.Collections.Generic;

namespace Models
{
    public class RevokedReceipt
    {
        public decimal Amount { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public int Id { get; set; }

        public string MallCode { get; set; }

        public string MobilePhone { get; set; }

        public string Number { get; set; }

        public DateTime ReceiptDateTime { get; set; }

        public int? ReceiptRevokeId { get; set; }

        public string RevokedBy { get; set; }

        public DateTime RevokedDateTime { get; set; }

        public string RevokeDescription { get; set; }

        public string ShopBoardName { get; set; }

        public string TerminalNumber { get; set; }
        [NotSqlColumn]
        public List<Tag> Tags { get; set; }

    }
}
