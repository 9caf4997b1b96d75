/*
 * Holds the six headline totals of PointCampaignDto as a flat row, without percentages or lists.
 */
namespace Models
{
    public class PointCampaignExcelModel
    {
        public decimal Endorsement { get; set; }
        public decimal AverageSpending { get; set; }
        public decimal TotalPoint { get; set; }
        public decimal NumberOfJoinedMember { get; set; }
        public decimal NumberOfJoinedMemberSigned { get; set; }
        public decimal TotalGift { get; set; }
    }
}
