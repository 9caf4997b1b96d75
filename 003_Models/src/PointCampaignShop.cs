/*
 * One shop's total amount and points, as listed in TopShops.
 */
namespace Models
{
    public sealed class PointCampaignShop
    {
        public string ShopName { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalPoint { get; set; }
    }
}
