/*
 * Names the campaign kinds, from lottery, gift and points campaigns to boost and collection
 * campaigns.
 */
namespace Models
{
    public enum CampaignType
    {
        Lottery,
        Gift,
        Points,
        Ranking,
        Current,
        PointTransactionImpact,
        FillUp,
        BoostCampaign,
        Collection
    }
}
