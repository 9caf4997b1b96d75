/*
 * A sealed link row that names one shop board included in a campaign for a mall, with an int
 * transaction type.
 */
using Newtonsoft.Json;
using System;

namespace Models
{
    public sealed class CampaignIncludedShop
    {
        public int CampaignId { get; set; }
        public string MallCode { get; set; }
        public string ShopBoardName { get; set; }
        public int TransactionType { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
