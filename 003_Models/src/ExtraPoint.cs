using System;

namespace Models
{
    /// <summary>
    /// Extra points a campaign gives on the chosen weekdays; Type holds an ExtraPointType value.
    /// </summary>
    public class ExtraPoint
    {
        public int Id { get; set; }

        public int CampaignId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Kept as a plain int, so nothing here rejects a number that is not an ExtraPointType
        /// value.
        /// </summary>
        public int Type { get; set; }

        public bool IsActive { get; set; }

        public int Period { get; set; }

        public decimal Points { get; set; }

        public int NumberOfDifferentShops { get; set; }

        /// <summary>
        /// Nullable, so a receipt bound can be left unset apart from the other one.
        /// </summary>
        public decimal? ReceiptMinValue { get; set; }

        public decimal? ReceiptMaxValue { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>
        /// The seven weekday flags are independent. Points apply only on days whose flag is set,
        /// and with all flags clear no day qualifies.
        /// </summary>
        public bool IsValidOnMonday { get; set; }

        public bool IsValidOnTuesday { get; set; }

        public bool IsValidOnWednesday { get; set; }

        public bool IsValidOnThursday { get; set; }

        public bool IsValidOnFriday { get; set; }

        public bool IsValidOnSaturday { get; set; }

        public bool IsValidOnSunday { get; set; }

        public bool AreSelectedShopsIncluded { get; set; }

        public Guid? MemberFilterId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }
    }
}
