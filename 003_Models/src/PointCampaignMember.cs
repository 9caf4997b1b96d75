/*
 * One member's name, surname, phone and total points, as listed in TopMembers.
 */
namespace Models
{
    public sealed class PointCampaignMember
    {
        public string Name { get; set; }
        public string Surname { get; set; }
        public string MobilePhone { get; set; }
        public decimal TotalPoint { get; set; }
    }
}
