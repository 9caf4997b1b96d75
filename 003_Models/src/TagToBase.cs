/*
 * Defines link rows that attach a tag to another record of a mall. The base holds the tag's Guid
 * and the mall code. Each subclass adds exactly one key for the record it points to, such as a
 * campaign id, a member phone or a shop board name.
 */
using System;

namespace Models
{
    public class TagToBase
    {
        public Guid TagId { get; set; }

        public string MallCode { get; set; }
    }

    public class TagToCampaign : TagToBase
    {
        public int CampaignId { get; set; }
    }

    public class TagToContentCategory : TagToBase
    {
        public int ContentCategoryId { get; set; }
    }

    public class TagToContentPage: TagToBase
    {
        public int ContentPageId { get; set; }
    }

    public class TagToContentType : TagToBase
    {
        public int ContentTypeId { get; set; }
    }

    public class TagToGift : TagToBase
    {
        public int GiftId { get; set; }
    }

    public class TagToMember : TagToBase
    {
        public string MobilePhone { get; set; }
    }

    public class TagToShop : TagToBase
    {
        public string ShopBoardName { get; set; }
    }

    public class TagToReceipt : TagToBase
    {
        public int ReceiptId { get; set; }
    }

    public class TagToSector : TagToBase
    {
        public string SectorName { get; set; }
    }

    /// <summary>
    /// These two also derive from TagToBase, so besides their own id they carry a TagId and
    /// MallCode.
    /// </summary>
    public class ReceiptToMultiplier : TagToBase
    {
        public int MultiplierId { get; set; }
    }

    public class ReceiptToPointQuota : TagToBase
    {
        public int PointQuotaId { get; set; }
    }
}
