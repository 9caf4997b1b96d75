/*
 * Receipt periods numbered 1 to 4, so the default value 0 names no member.
 */
namespace Models
{
    public enum ReceiptAvailability
    {
        RecieptDay = 1,
        RecieptWeek = 2,
        RecieptMonth = 3,
        OnePeriod = 4
    }
}
