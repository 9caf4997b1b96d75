/*
 * Links a multiplier id to a shop board name in a mall, with a transaction type and creation audit
 * fields.
 */
using System;

namespace Models
{
    public sealed class MultiplierIncludedShop
    {
        public int MultiplierId { get; set; }
        public string MallCode { get; set; }
        public string ShopBoardName { get; set; }
        public int TransactionType { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
