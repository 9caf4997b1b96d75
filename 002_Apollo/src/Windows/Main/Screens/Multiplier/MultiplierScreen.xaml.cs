/*
 * Backs the multiplier screen: its name is the translated "Multiplier" text, and it opens on a
 * MultiplierListSheet.
 */
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.Multiplier.Sheets;
using LocalizationService;

namespace Apollo.Windows.Main.Screens.Multiplier
{
    internal class MultiplierScreen : Screen
    {
        public MultiplierScreen()
        {
            ScreenName = Globalization.Translate("Multiplier");
            SetActiveSheet(new MultiplierListSheet());
        }
    }
}
