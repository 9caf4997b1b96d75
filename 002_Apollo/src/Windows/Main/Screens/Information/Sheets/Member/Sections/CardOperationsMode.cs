/*
 * Whether or not the member already has a card number.
 */
namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public enum CardOperationsMode
    {
        MemberHasNoCardNumber,
        MemberHasCardNumber
    }
}
