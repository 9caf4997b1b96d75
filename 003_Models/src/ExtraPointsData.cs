/*
 * Sealed record of points given to one mobile phone in a mall under an extra point id, tied to an
 * extra point period and a campaign period number, with a revoke flag, revoke text, creation
 * stamps and nullable update stamps.
 */
using System;

namespace Models
{
    public sealed class ExtraPointsData
    {
        public int Id { get; set; }

        public int ExtraPointId { get; set; }

        public string MallCode { get; set; }

        public string MobilePhone { get; set; }

        public int ExtraPointPeriodNumber { get; set; }

        public int CampaignPeriodNumber { get; set; }

        public decimal Points { get; set; }

        public bool OnlyActiveInCreatedPeriod { get; set; }

        public bool IsRevoked { get; set; }

        public string RevokeDescription { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }

        /// <summary>
        /// The only property here marked ReadOnly.
        /// </summary>
        [ReadOnly]
        public string Name { get; set; }
    }
}
