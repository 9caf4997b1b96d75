/*
 * Summarizes a point campaign dashboard. It holds totals for endorsement, average spending,
 * points, joined and signed members and gifts, and one percentage change for each of those six. It
 * also carries a frequency series and lists of top shops, members and locations.
 */
using System.Collections.Generic;

namespace Models
{
    public sealed class PointCampaignDto
    {
        public decimal Endorsement { get; set; }
        public decimal AverageSpending { get; set; }
        public decimal TotalPoint { get; set; }
        /// <summary>
        /// Member counts are held as decimal, like the other totals.
        /// </summary>
        public decimal NumberOfJoinedMember { get; set; }
        public decimal NumberOfJoinedMemberSigned { get; set; }
        public decimal TotalGift { get; set; }
        public decimal PercentChangeOfEndorsement { get; set; }
        public decimal PercentChangeOfAverageSpending { get; set; }
        public decimal PercentChangeOfTotalPoint { get; set; }
        public decimal PercentChangeOfNumberOfJoinedMembers { get; set; }
        public decimal PercentChangeOfJoinedMemberSigned { get; set; }
        public decimal PercentChangeOfTotalGift { get; set; }
        public List<DashboardFrequency> Frequency { get; set; }
        public List<PointCampaignShop> TopShops { get; set; }
        public List<PointCampaignMember> TopMembers { get; set; }
        public List<PointCampaignLocation> TopLocations { get; set; }
    }
}
