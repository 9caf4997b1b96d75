/*
 * SMS triggers with explicit numbers 0 to 9, leaving out 7; NewMemberRegistration is 0 and the
 * default.
 */
namespace Models
{
    public enum SmsTriggerType
    {
        NewMemberRegistration = 0,
        MemberUpdate = 1,
        GivingACoupon = 2,
        RevokingACoupon = 6,
        PendingReceiptComplete = 3,
        PendingReceiptReject = 5,
        PendingReceiptApproved = 9,
        ClickToDigitalPermit = 4,
        RevokingAReceipt = 8
    }
}
