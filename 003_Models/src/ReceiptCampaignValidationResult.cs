/*
 * Outcomes of checking a receipt against a campaign: None 0, Valid 1 and OldCampaignType 2, then
 * failure reasons from 100 upward.
 */
namespace Models
{
    public enum ReceiptCampaignValidationResult
    {
        None = 0,
        Valid,
        OldCampaignType,
        /// <summary>
        /// Numbering restarts at 100 here, and each later member rises by one, ending at 112.
        /// </summary>
        ShopIsNotIncluded = 100,
        TooDated = 101,
        TheAmountIsBelowTheMinimum = 102,
        TheAmountIsAboveTheMaximum = 103,
        TheAmountIsBelowTheEarningsValue = 104,
        TheAmountIsNotAtAValidGainLevel = 105,
        ReceiptDateIsBeforeTheCampaignDates = 106,
        ReceiptDateIsAboveTheCampaignDates = 107,
        MemberIsAMallPersonnel = 108,
        MemberIsUnderage = 109,
        TheCampaignDoesNotGivingPointsFromReceipts = 110,
        MemberDoesNotMatchFilter = 111,
        ReceiptIsNotValid = 112,
    }
}
