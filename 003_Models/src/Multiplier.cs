/*
 * Defines a point multiplier within a campaign. On top of MultiplierSummary's id, value and
 * after-quota flag it adds an active flag and a date range with optional daily hours. It also has
 * per-weekday flags, include modes for selected shops and QR codes, a birthdate-only option, an
 * optional member filter, optional receipt date and amount bounds, and tags.
 */
using System;
using System.Collections.Generic;

namespace Models
{
    public sealed class Multiplier : MultiplierSummary
    {
        public bool IsActive { get; set; }
        public int CampaignId { get; set; }
        public string Name { get; set; }
        public string Comments { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Both daily hour bounds are nullable, so each can be absent on its own.
        /// </summary>
        public int? DayStartHour { get; set; }
        public int? DayEndHour { get; set; }
        public bool IsValidOnMonday { get; set; }
        public bool IsValidOnTuesday { get; set; }
        public bool IsValidOnWednesday { get; set; }
        public bool IsValidOnThursday { get; set; }
        public bool IsValidOnFriday { get; set; }
        public bool IsValidOnSaturday { get; set; }
        public bool IsValidOnSunday { get; set; }
        public bool AreSelectedShopsIncluded { get; set; }
        public bool AreSelectedQrCodesIncluded { get; set; }
        public bool MemberBirthdateOnly { get; set; }
        public Guid? MemberFilterId { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public DateTime? ReceiptStartCreatedDate { get; set; }
        public DateTime? ReceiptEndCreatedDate { get; set; }
        /// <summary>
        /// The receipt amount bounds are nullable decimals, so either side can be left open.
        /// </summary>
        public decimal? ReceiptMaxValue { get; set; }
        public decimal? ReceiptMinValue { get; set; }

        /// <summary>
        /// Tags carries NotSqlColumn, unlike the scalar fields above.
        /// </summary>
        [NotSqlColumn]
        public List<Tag> Tags { get; set; }

    }
}
