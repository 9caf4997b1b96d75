namespace Apollo
{
    /// <summary>
    /// Codes the screens show on their alerts. None carries a number of its own, so
    /// each is 0 and the alert shows no code.
    /// </summary>
    public static class AlertIdentifiers
    {
        public const int General = 0, Error = 0, EditPageMissingData = 0, ContentPageSheetSaveChanges = 0,
            ContentCategoriesCouldNotBeLoaded = 0, ContentPageDataCouldNotBeLoaded = 0;
        public const int ChangesSavedButNotAttachedGifts = 0, DeleteCampaignGift = 0, AddQuickQuota = 0, ScreenShot = 0, Ticket = 0;
        public const int DuplicateExistingReportMailNewsName = 0, InvalidReportMailNews = 0;
    }
}
