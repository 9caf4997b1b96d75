/*
 * Keys for values that can be filled into a coupon's dynamic title, such as gift name or card
 * number.
 */
namespace Models
{
    public enum CouponDynamicTitleKeys
    {
        GiftName,
        LotteryNumber,
        SerialNumber,
        Address,
        CardNumber
    }
}
