/*
 * Links one shop board name to one sector name within a mall, with its creator and creation time;
 * sealed, so it cannot be subclassed.
 */
using System;
using System.Collections.Generic;

namespace Models
{
    public sealed class SectorIncludedShop
    {
        public string SectorName { get; set; }

        public string MallCode { get; set; }

        public string ShopBoardName { get; set; }

        public String CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        [NotSqlColumn]
        public List<Tag> Tags { get; set; }
    }
}
