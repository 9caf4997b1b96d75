namespace Models
{
    /// <summary>
    /// Why the server refused to create a receipt; a refused create answers 400 with the number as
    /// its text.
    /// </summary>
    public enum ReceiptCreateStatus
    {
        MaximumNumberOfReceiptPerPerson = 1,
        EarlierThanMembershipDate,
        InvalidShopTransactionType,
        InvalidReceiptAmount,
        MaximumNumberOfReceiptPerShop,
        MaximumAmountOfReceiptExceeded,
        FutureDateReceipt,
        InvalidTerminalNumber
    }
}
