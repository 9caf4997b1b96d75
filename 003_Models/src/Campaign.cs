/*
 * Describes one campaign as a flat set of settings: active window, spend thresholds, point cost,
 * coupon printing and display options, member filter and code-generation parameters. It also holds
 * child collections for tags, point levels, coupons and images. The list members and
 * IsMatchedMemberFilter carry NotSqlColumn, and several options such as GainType, Type, Period and
 * PointCalculationType are bare ints rather than enums. No list member is initialised, so each
 * stays null until assigned.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Models
{
    public class Campaign
    {
        public DateTime BeginDateTime { get; set; }
        public string CouponHeader { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string FooterImageURI { get; set; }
        public int GainType { get; set; }
        public int Id { get; set; }
        public bool IsActive { get; set; }
        public bool CalculateGainsInOnlyActivePeriod { get; set; }
        [ReadOnly]
        public int LastCouponNumber { get; set; }
        public string MallCode { get; set; }
        /// <summary>
        /// MaximumAmount is nullable while MinimumAmount is not, so a campaign always has a lower
        /// spend bound but may have no upper one; nothing here checks that the minimum is below the
        /// maximum.
        /// </summary>
        public decimal? MaximumAmount { get; set; }
        public decimal MinimumAmount { get; set; }
        public string Name { get; set; }
        public int Period { get; set; }
        public decimal PointCost { get; set; }
        /// <summary>
        /// Nullable like MaximumAmount, so an absent limit can be told apart from a limit of zero.
        /// </summary>
        public decimal? ReceiptUpperLimit { get; set; }
        public string Terms { get; set; }
        public bool GiftsWillBeFree { get; set; }
        public int Type { get; set; }
        public string UpdatedBy { get; set; }
        /// <summary>
        /// UpdatedDateTime is nullable while CreatedDateTime is not, so a campaign with no recorded
        /// update can hold null here instead of a placeholder date.
        /// </summary>
        public DateTime? UpdatedDateTime { get; set; }
        public bool WillCouponNotBePrinted { get; set; }
        public bool RevokeTheCouponIsPrinted { get; set; }
        public bool ShowPhoneNumberOnCoupon { get; set; }
        public bool AreSelectedShopsIncluded { get; set; }
        public bool AreSelectedQrCodesIncluded { get; set; }
        public int? VisualId { get; set; }
        public string ShortDescription { get; set; }
        public bool IsAutomaticGiftSelectionEnabled { get; set; }
        public bool ResetAllThePointsWhenTheGiftIsGiven { get; set; }
        public int Integration { get; set; }
        /// <summary>
        /// Nullable, so a campaign can have no member filter; IsMatchedMemberFilter is a separate
        /// flag and is not computed from this value in this class.
        /// </summary>
        public Guid? MemberFilterId { get; set; }
        public int? VisibilityOrder { get; set; }
        [NotSqlColumn]
        public List<Tag> Tags { get; set; }
        [NotSqlColumn]
        public List<CampaignPointLevel> CampaignPointLevels { get; set; }
        public bool ShowCardNumberOnCoupon { get; set; }
        public bool ShowBirthdateOnCoupon { get; set; }
        public bool IsMallPersonelAllowed { get; set; }
        public int NumberOfRanksToBeShown { get; set; }
        public int PointGainingKinds { get; set; }
        public bool UnderageIsAllowed { get; set; }
        public bool AutoCloseMemberPageAfterCouponPrint { get; set; }
        public bool ShowRemainingGiftStockOnMemberCampaignDetails { get; set; }
        [ExcelIgnore]
        public bool IsDeleted { get; set; }
        [ExcelIgnore]
        public bool PromptForCouponVoid { get; set; }
        [ExcelIgnore]
        public int PointCalculationType { get; set; }
        public int? NumberOfDaysForWhichPastReceiptsAreAccepted { get; set; }
        public int? CouponVisualId { get; set; }
        public bool ShowPointDetailsWhenPrinting { get; set; }
        public bool Calculating { get; set; }
        public int? DetailImageVisualId { get; set; }
        public string CampaignUrl { get; set; }
        public string MobileDescription { get; set; }
        public bool IsTheCouponGivingAfterTransactionEnabled { get; set; }
        public bool CalculateWithFractionalPoints { get; set; }
        public bool DontShowOnReport { get; set; }
        public bool AreGiftsMemberFilterIsFlexible { get; set; }
        [ReadOnly]
        [NotSqlColumn]
        public bool IsMatchedMemberFilter { get; set; }
        [NotSqlColumn]
        public List<Coupon> Coupons { get; set; }
        [NotSqlColumn]
        [ReadOnly]
        public List<ObjectImageDto> Images { get; set; }
        [ExcelIgnore]
        public int CampaignCodeLength { get; set; }
        [ExcelIgnore]
        public int CampaignCodeNumberOfCreation { get; set; }
        /// <summary>
        /// The charset, order key and shift key carry Newtonsoft JsonIgnore, so they are left out
        /// of JSON output and stay null after JSON deserialisation. CampaignCodeLength and
        /// CampaignCodeNumberOfCreation carry only ExcelIgnore, so they still travel in JSON.
        /// </summary>
        [ExcelIgnore]
        [JsonIgnore]
        public string CampaignCodeCharset { get; set; }
        [ExcelIgnore]
        [JsonIgnore]
        public string CampaignCodeOrderKey { get; set; }
        [ExcelIgnore]
        [JsonIgnore]
        public string CampaignCodeShiftKey { get; set; }
        public string CouponTitleKeyForGiftName { get; set; }
        public string CouponTitleKeyForLotteryNumber { get; set; }
        public string CouponTitleKeyForSerialNumber { get; set; }
        public string CouponTitleKeyForAddress { get; set; }
        public string CouponTitleKeyForCardNumber { get; set; }
    }
}
