/*
 * Picks whether one quota covers all selected gifts together or each gift gets its own quota.
 */
namespace Models
{
    public enum GiftQuotaCalculationType
    {
        QuotaForWholeSelectedGifts,
        SeparateQuotaForEverySingleGift,
    }
}
