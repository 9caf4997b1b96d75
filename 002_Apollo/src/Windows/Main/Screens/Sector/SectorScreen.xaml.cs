/*
 * Screen for sectors that sets its title to the translated "Sector" caption and opens with the
 * sector list sheet, backed by a new list model, as its active sheet.
 */
using System.Windows;
using System.Windows.Controls;
using ApolloServiceProxy;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.Sector.Sheets;

namespace Apollo.Windows.Main.Screens.Sector
{
    internal class SectorScreen : Screen
    {
        public SectorScreen()
        {
            ScreenName = LocalizationService.Globalization.Translate("Sector");
            SetActiveSheet(new SectorListSheet(new SectorListModel()));
        }
    }
}
