/*
 * Sets up the extra-point screen with its translated name and opens it showing a new
 * ExtraPointListSheet.
 */
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.ExtraPoint.Sheets;
using LocalizationService;

namespace Apollo.Windows.Main.Screens.ExtraPoint
{
    internal class ExtraPointScreen : Screen
    {
        public ExtraPointScreen()
        {
            ScreenName = Globalization.Translate("ExtraPoint");
            SetActiveSheet<ExtraPointListSheet>(new ExtraPointListSheet());
        }
    }
}
