/*
 * Screen titled with the translated "Gift" text that opens with a new gift list sheet as its
 * active sheet.
 */
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.Gifts.Sheets;

namespace Apollo.Windows.Main.Screens.Gifts
{
    public class GiftScreen : Screen
    {
        public GiftScreen()
        {
            ScreenName = LocalizationService.Globalization.Translate("Gift");
            SetActiveSheet(new GiftListSheet());
        }
    }
}
