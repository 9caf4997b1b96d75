/*
 * One location's total amount and points, as listed in TopLocations.
 */
namespace Models
{
    public sealed class PointCampaignLocation
    {
        public string Location { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalPoint { get; set; }
    }
}
