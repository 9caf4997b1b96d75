/*
 * Eleven kinds of tagged item, numbered 0 to 10 in declaration order.
 */
namespace Models
{
    public enum TagTypes
    {
        Shop,
        Member,
        ContentPage,
        ContentCategory,
        ContentType,
        Campaign,
        Gift,
        Receipt,
        Sector,
        Multiplier,
        PointQuota
    }
}
