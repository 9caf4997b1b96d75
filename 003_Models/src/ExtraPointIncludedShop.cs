/*
 * Sealed record linking an extra point id to a mall code and shop board name, with creation audit
 * stamps.
 */
using System;

namespace Models
{
    public sealed class ExtraPointIncludedShop
    {
        public int ExtraPointId { get; set; }

        public string MallCode { get; set; }

        public string ShopBoardName { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }
    }
}
