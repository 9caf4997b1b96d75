/*
 * A sealed link row that names one shop board included in a content page for a mall, with its
 * creator and creation time.
 */
using System;

namespace Models
{
    public sealed class ContentPageIncludedShop
    {
        public int ContentPageId { get; set; }
        public string MallCode { get; set; }
        public string ShopBoardName { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
