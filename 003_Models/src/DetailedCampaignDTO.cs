/*
 * Flattens one campaign's settings, its coupon layout and visual ids, and its audit fields into a
 * sealed data class.
 */
namespace Models
{
    using System;

    #region DetailedCampaignDTO.cs

    public sealed class DetailedCampaignDTO
    {
        public Int32 Id { get; set; }

        public String Name { get; set; }

        public String Conditions { get; set; }

        public Boolean IsActive { get; set; }

        public DateTime BeginDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        public String CouponHeader { get; set; }

        /// <summary>
        /// Type is a raw Int32 here, while CouponData.Type uses CampaignType, so a cast is needed
        /// between them.
        /// </summary>
        public Int32 Type { get; set; }

        public String FooterImageURI { get; set; }

        /// <summary>
        /// The three visual ids are nullable, so a campaign may have none of them set.
        /// </summary>
        public Int32? VisualId { get; set; }

        public string ShortDescription { get; set; }

        public Int32? CouponVisualId { get; set; }

        public Int32? DetailImageVisualId { get; set; }

        public String CampaignUrl { get; set; }

        public string MobileDescription { get; set; }

        /// <summary>
        /// Five string keys, one for each coupon field such as gift name or card number, each kept
        /// as text.
        /// </summary>
        public string CouponTitleKeyForGiftName { get; set; }

        public string CouponTitleKeyForLotteryNumber { get; set; }

        public string CouponTitleKeyForSerialNumber { get; set; }

        public string CouponTitleKeyForAddress { get; set; }

        public string CouponTitleKeyForCardNumber { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }

    }
    #endregion DetailedCampaignDTO.cs
}
