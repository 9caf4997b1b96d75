/*
 * Post-registration screen choice; None is 0 and the others are 1 to 3.
 */
namespace Models
{
    public enum WhichScreenWillBeDisplayedAfterRegistration
    {
        None = 0,
        NewReceipt = 1,
        Survey = 2,
        Campaign = 3
    }
}
