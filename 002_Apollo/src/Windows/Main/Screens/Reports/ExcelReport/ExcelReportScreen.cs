/*
 * Sets up the Excel report screen with a translated name, opening on the general report sheet and
 * adding its settings sheet.
 */
namespace Apollo.Windows.Main.Screens.Reports.ExcelReport
{
    using Apollo.NavigationBases;
    using Apollo.Windows.Main.Screens.Reports.ExcelReport.Sheets;

    class ExcelReportScreen : Screen
    {
        public ExcelReportScreen()
        {
            ScreenName = LocalizationService.Globalization.Translate("ExcelReport");
            SetActiveSheet(new GeneralExcelReportSheet());
            TryAddSheet(new GeneralExcelReportSettingsSheet());
        }
    }
}
