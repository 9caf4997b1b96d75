/*
 * Push triggers with explicit, gapped numbers; PendingReceiptComplete is 0 and so the default.
 */
namespace Models
{
    public enum PushTriggerType
    {
        MemberUpdate = 1,
        GivingACoupon = 2,
        RevokingACoupon = 6,
        PendingReceiptComplete = 0,
        PendingReceiptReject = 3,
        PendingReceiptApproved = 9,
        RevokingAReceipt = 8
    }
}
