/*
 * Sets up the best-of report screen. Its title comes from the localization lookup, and the
 * constructor installs a new BestOfReportSheet as the active sheet.
 */
namespace Apollo.Windows.Main.Screens.Reports.BestOf;

using System.Windows.Controls;
using Apollo.Windows.Main.Screens.Reports.BestOf.Sheets;
using Apollo.Windows.Main.Screens.Reports.ExcelReport.Sheets;
using LocalizationService;
using Models;

internal class BestReportScreen : NavigationBases.Screen
{
    #region Constructors

    public BestReportScreen()
    {
        ScreenName = LocalizationService.Globalization.Translate("BestOfReport");
        SetActiveSheet<BestOfReportSheet>(new BestOfReportSheet());
    }

    #endregion
}
