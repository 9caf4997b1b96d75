/*
 * Payment outcomes numbered from 1, with TokenGenerated first, so the default value 0 has no name.
 */
namespace Models
{
    public enum MasterPassPaymentStatus
    {
        TokenGenerated = 1,
        CommitPurchaseSuccess,
        BalanceConflict,
        MasterPassError,
        SystemError,
    }
}
