using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Models
{
    /// <summary>
    /// Full quota definition, which adds scheduling, day-of-week, shop and device filters and audit
    /// fields to the Id, Value and Period inherited from PointQuotaSummary. Tags and
    /// PointQuotaIncludedShops are marked NotSqlColumn, so they are not part of the quota row and
    /// have to be loaded and saved separately.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public sealed class PointQuota : PointQuotaSummary
    {
        /// <summary>
        ///     Whether is quota active or not
        ///     * 0 or false - Not Active
        ///     * 1 or true - Active
        /// </summary>
        [DataMember]
        public bool IsActive { get; set; }

        /// <summary>
        ///     The campaign Id which given quota is for. 0 Is for periodic quotas
        /// </summary>
        [DataMember]
        public int CampaignId { get; set; }

        /// <summary>
        ///     The quota name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     If any prof or notes are wanted to append with the quota specification
        /// </summary>
        [DataMember]
        public string Comments { get; set; }

        /// <summary>
        ///     The start date of the quota
        /// </summary>
        [DataMember]
        public DateTime StartDate { get; set; }

        /// <summary>
        ///     The end date of the quota
        /// </summary>
        [DataMember]
        public DateTime EndDate { get; set; }

        /// <summary>
        ///     Which hour the quota should be active starting
        /// </summary>
        [DataMember]
        public int? DayStartHour { get; set; }

        /// <summary>
        ///     Which hour the quota should be active ending
        /// </summary>
        [DataMember]
        public int? DayEndHour { get; set; }

        /// <summary>
        ///     Whether the quota is active for Monday
        ///     * 0 or false - Not Active
        ///     * 1 or true - Active
        /// </summary>
        [DataMember]
        public bool IsValidOnMonday { get; set; }

        /// <summary>
        ///     Whether the quota is active for Tuesday
        ///     * 0 or false - Not Active
        ///     * 1 or true - Active
        /// </summary>
        [DataMember]
        public bool IsValidOnTuesday { get; set; }

        /// <summary>
        ///     Whether the quota is active for Wednesday
        ///     * 0 or false - Not Active
        ///     * 1 or true - Active
        /// </summary>
        [DataMember]
        public bool IsValidOnWednesday { get; set; }

        /// <summary>
        ///     Whether the quota is active for Thursday
        ///     * 0 or false - Not Active
        ///     * 1 or true - Active
        /// </summary>
        [DataMember]
        public bool IsValidOnThursday { get; set; }

        /// <summary>
        ///     Whether the quota is active for Friday
        ///     * 0 or false - Not Active
        ///     * 1 or true - Active
        /// </summary>
        [DataMember]
        public bool IsValidOnFriday { get; set; }

        /// <summary>
        ///     Whether the quota is active for Saturday
        ///     * 0 or false - Not Active
        ///     * 1 or true - Active
        /// </summary>
        [DataMember]
        public bool IsValidOnSaturday { get; set; }

        /// <summary>
        ///     Whether the quota is active for Sunday
        ///     * 0 or false - Not Active
        ///     * 1 or true - Active
        /// </summary>
        [DataMember]
        public bool IsValidOnSunday { get; set; }

        /// <summary>
        ///     Whether the quota is only valid for the selected shops or other way arround
        ///     * 0 or false - If given shop is not among provided shops, quota is valid to use
        ///     * 1 or true - If given shop is not among provided shops, quota is not valid to use
        /// </summary>
        [DataMember]
        public bool AreSelectedShopsIncluded { get; set; }

        /// <summary>
        ///     Whether the quota is only valid for the selected QrCodes or other way arround
        ///     * 0 or false - If given device is not among provided devices, quota is valid to use
        ///     * 1 or true - If given device is not among provided devices, quota is not valid to use
        /// </summary>
        [DataMember]
        public bool AreSelectedQrCodesIncluded { get; set; }

        /// <summary>
        ///     MemberFilterId - If 
        ///     IsValidForAllMembers true Member segmentation is valid for all members 
        ///     If other than true the Guid we send is used
        ///     * null If the limitation is placed on members using a member segmentation
        /// </summary>
        [DataMember]
        public Guid? MemberFilterId { get; set; }

        /// <summary>
        ///     The quota creator
        /// </summary>
        [DataMember]
        public string CreatedBy { get; set; }

        /// <summary>
        ///     The quota creation date
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        ///     The quota updater
        /// </summary>
        [DataMember]
        public string UpdatedBy { get; set; }

        /// <summary>
        ///     The quota update date
        /// </summary>
        [DataMember]
        public DateTime? UpdatedDateTime { get; set; }

        /// <summary>
        ///     Whether the quota is valid use it continuesly for current receipt or not
        ///     * 0 or false If the quota is not valid to use it continuesly, the quota use counter is increased
        ///     * 1 or true If the quota is valid to use it continuesly, the quota use counter is not increased
        /// </summary>
        [DataMember]
        public bool ForOneReceiptOnly { get; set; }

        /// <summary>
        ///     If any Tags are wanted to append with the quota specification
        /// </summary>
        [NotSqlColumn]
        [DataMember]
        public List<Tag> Tags { get; set; }

        /// <summary>
        ///     If the quota deals with shops, the shops to append
        /// </summary>
        [NotSqlColumn]
        [DataMember]
        public List<PointQuotaIncludedShop> PointQuotaIncludedShops { get; set; }
    }
}
