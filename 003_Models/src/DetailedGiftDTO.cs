/*
 * Lists one gift's settings: points, campaign, custom title/value pairs, visuals, texts, market
 * price and audit fields.
 */
namespace Models
{
    using System;

    #region DetailedGiftDTO.cs

    public sealed class DetailedGiftDTO
    {
        public Int32 Id { get; set; }

        public String Name { get; set; }

        public Decimal Points { get; set; }

        public Int32 CampaignId { get; set; }

        public Boolean IsActive { get; set; }

        public String CustomField1Title { get; set; }

        public String CustomField1Value { get; set; }

        public String CustomField2Title { get; set; }

        public String CustomField2Value { get; set; }

        public Int32 VisualId { get; set; }

        public String Details { get; set; }

        public String ShortName { get; set; }

        public String CouponTerms { get; set; }

        /// <summary>
        /// Among the amounts only MarketPrice is nullable; Points always has a value and defaults
        /// to 0.
        /// </summary>
        public Decimal? MarketPrice { get; set; }

        public Int32 Type { get; set; }

        public Int32 DetailImageVisualId { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public String CreatedBy { get; set; }

        /// <summary>
        /// Non-nullable, unlike in the campaign and member DTOs, so an unset update time reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime UpdatedDateTime { get; set; }

        public String UpdatedBy { get; set; }

    }
    #endregion DetailedGiftDTO.cs
}
