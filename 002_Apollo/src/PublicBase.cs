namespace Apollo
{
    /// <summary>
    /// Texts shared by the screens: the save button's icons, and translation keys named once
    /// for use with nameof.
    /// </summary>
    public static class PublicBase
    {
        #region Save button icons

        /// <summary>
        /// Icons used as button text. AddNew and AddNewMember hold the same "+", so code that
        /// compares button text cannot tell those two apart.
        /// </summary>
        public const string ActionButtonTextSave = "✓";
        public const string ActionButtonTextAddNew = "+";
        public const string ActionButtonTextAddNewMember = "+";
        public const string ActionButtonTextChart = "▤";
        public const string ActionButtonTextRefresh = "⟳";
        public const string ActionButtonTextLoading = "…";

        #endregion

        #region Translation keys

        /// <summary>
        /// Each key's value is its own name, so renaming a constant also changes the key looked up
        /// in the translations. Every translation table must then carry the new name.
        /// </summary>
        public const string ActionWasTaken = nameof(ActionWasTaken);
        public const string AddPosTerminal = nameof(AddPosTerminal);
        public const string AnErrorOccurred = nameof(AnErrorOccurred);
        public const string AreYouSureDelete = nameof(AreYouSureDelete);
        public const string Cancel = nameof(Cancel);
        public const string Close = nameof(Close);
        public const string Delete = nameof(Delete);
        public const string DeleteAll = nameof(DeleteAll);
        public const string Error = nameof(Error);
        public const string ExcelImport = nameof(ExcelImport);
        public const string ExportToExcel = nameof(ExportToExcel);
        public const string FieldValidError = nameof(FieldValidError);
        public const string HaveUnsavedChanges = nameof(HaveUnsavedChanges);
        public const string InvalidShopNumber = nameof(InvalidShopNumber);
        public const string List = nameof(List);
        public const string MallGame = nameof(MallGame);
        public const string Message = nameof(Message);
        public const string MissingOrIncorrectData = nameof(MissingOrIncorrectData);
        public const string NewMallGame = nameof(NewMallGame);
        public const string NewPosTerminal = nameof(NewPosTerminal);
        public const string Ok = nameof(Ok);
        public const string ProcessingInProgress = nameof(ProcessingInProgress);
        public const string Save = nameof(Save);
        public const string SaveChanges = nameof(SaveChanges);
        public const string Send = nameof(Send);
        public const string ShopNumber = nameof(ShopNumber);
        public const string ShopNumberAlreadyExists = nameof(ShopNumberAlreadyExists);
        public const string Survey = nameof(Survey);
        public const string TerminalNumber = nameof(TerminalNumber);
        public const string Troy = nameof(Troy);
        public const string TryAgainLater = nameof(TryAgainLater);
        public const string Warning = nameof(Warning);
        public const string Yes = nameof(Yes);

        #endregion
    }
}
