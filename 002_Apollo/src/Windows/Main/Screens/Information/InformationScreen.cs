/*
 * A Screen subclass whose ScreenName is set once, at construction, to the translation of the key
 * "Advisory".
 */
using System.Windows;
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.Information.Sheets;
using LocalizationService;

namespace Apollo.Windows.Main.Screens.Information
{
    internal class InformationScreen : Screen
    {

        public InformationScreen()
        {
            ScreenName = Globalization.Translate("Advisory");
        }

    }

}
