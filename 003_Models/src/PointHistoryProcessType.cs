/*
 * History process kinds; NewReceipt is pinned to 0 and the rest follow one by one, ending with
 * PendingReceipt at 10.
 */
namespace Models
{
    public enum PointHistoryProcessType
    {
        NewReceipt = 0,
        RevokeReceipt,
        GiveCoupon,
        RevokeCoupon,
        GiveExtraPoint,
        RevokeExtraPoint,
        GiveManualGain,
        GiveCodePoint,
        UseCodePoint,
        RevokeCodePoint,
        PendingReceipt
    }
}
