/*
 * Receipt check outcomes: None 0 and Valid 1, then failure codes in the 900s, declared out of
 * numeric order.
 */
namespace Models
{
    public enum ReceiptValidationResult
    {
        None = 0,
        Valid,
        ShopIsNotActive = 903,
        AmountUpperLimitHasBeenExceeded = 907, 
        MaxNumberOfReceiptsInDayLimitHasBeenExceeded = 905, 
        IncorrectReceiptDate = 902, 
        NegativeReceiptAmount = 904, 
        Duplicate = 906,
        DailyLimitHasBeenExceeded = 901,
        PendingReceiptDoesNotMatchAnyCampaign = 908,
        /// <summary>
        /// Jumps to 913; no member holds 909 to 912.
        /// </summary>
        InvalidTerminalNumber = 913
    }
}
