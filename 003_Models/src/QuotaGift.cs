using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Gift quota definition. Scope decides whether receipt transactions (0) or gifts (1) are
    /// counted against Quota. AreSelectedGiftsIncluded flips the gift list between include-only and
    /// exclude. GiftId is NotSqlColumn and ReadOnly, so it is carried alongside the row but not
    /// stored as a quota column.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class QuotaGift
    {
        /// <summary>
        ///     Which campaign the quota is valid for
        ///     * 0 - All campaigns
        ///     * 1 and above - For spesific campaign
        /// </summary>
        [DataMember]
        public int CampaignId { get; set; }

        /// <summary>
        ///     Username of the user who created the record
        /// </summary>
        [DataMember]
        public string CreatedBy { get; set; }

        /// <summary>
        ///     Creator together with Server Time
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        ///     The end date of quota validity period
        /// </summary>
        [DataMember]
        public DateTime EndDateTime { get; set; }

        /// <summary>
        ///     Id of entry
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        ///     The mall code of this entry
        /// </summary>
        [DataMember]
        public string MallCode { get; set; }

        /// <summary>
        ///     Name of the gift quota
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     How often the quota should be reset
        ///     * 0 - Life time quota
        ///     * 1 - Hourly quota
        ///     * 2 - Daily quota
        ///     * 3 - Weekly quota
        ///     * 4 - Monthly quota
        /// </summary>
        [DataMember]
        public int Period { get; set; }

        /// <summary>
        ///     How much quota is valid Under all conditions
        /// </summary>
        [DataMember]
        public int Quota { get; set; }

        /// <summary>
        ///     What to count for quota
        ///     * 0 - Count the number of receipt transactions
        ///     * 1 - Counting the number of Gift
        /// </summary>
        [DataMember]
        public int Scope { get; set; }

        /// <summary>
        ///     The member segment which this quota is valid for
        ///     * IsValidForAllMembers = true => Quota is valid for all members
        ///     * Else => MemberFilterId is used (Guid value)
        /// </summary>
        [DataMember]
        public Guid? MemberFilterId { get; set; }

        /// <summary>
        ///     The start date
        /// </summary>
        [DataMember]
        public DateTime StartDateTime { get; set; }

        /// <summary>
        ///     Username of the user who updating the record
        /// </summary>
        [DataMember]
        public string UpdatedBy { get; set; }

        /// <summary>
        ///     Updater with Server Time
        /// </summary>
        [DataMember]
        public DateTime? UpdatedDateTime { get; set; }

        /// <summary>
        /// To which Member types the this Gift Discount Quota will be applied <noloc>
        ///     * 0 - No condition of gaining points from receipt.
        ///     * 1 - Gaining points from receipt for "ACTIVE AND ALREADY OVERTAKED" members.
        ///     * 2 - Gaining points from receipt for "ACTIVE AND NOT OVERTAKED YET" members.
        /// </summary>
        [DataMember]
        public int GiftQuotaCalculatingType { get; set; }

        /// <summary>
        /// If all or selected entries countered into the gift quota.
        ///     * 0 or false Transaction will be counted if the gift is not among includedGifts for quota.
        ///     * 1 or true Transaction will be counted only if the gift is among includedGifts for quota. 
        /// </summary>
        [DataMember]
        public bool AreSelectedGiftsIncluded { get; set; }
        
        /// <summary>
        /// Id of gift
        /// </summary>
        [NotSqlColumn]
        [ReadOnly(true)]
        [DataMember]
        public int GiftId { get; set; }
    }
}
