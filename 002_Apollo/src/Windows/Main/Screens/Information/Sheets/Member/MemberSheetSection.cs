/*
 * The three sections of the member sheet.
 */
namespace Apollo.Windows.Main.Screens.Information.Sheets.Member
{
    public enum MemberSheetSection
    {
        BasicInfo,
        ActiveReceipts,
        NewReceipt
    }
}
