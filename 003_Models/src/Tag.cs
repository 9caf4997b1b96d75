using System;

namespace Models
{
    /// <summary>
    /// A mall's tag; each To* flag says which kind of record (see TagTypes) it may be put on.
    /// </summary>
    public class Tag
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string MallCode { get; set; }

        public int Color { get; set; }

        public bool ToShop { get; set; }

        public bool ToMember { get; set; }

        public bool ToContentPage { get; set; }

        public bool ToContentCategory { get; set; }

        public bool ToContentType { get; set; }

        public bool ToCampaign { get; set; }

        public bool ToGift { get; set; }

        public bool ToReceipt { get; set; }

        public bool ToSector { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }
    }
}
