/*
 * Sets up the receipt points report screen with a translated name and the receipt points sheet as
 * its active sheet.
 */
namespace Apollo.Windows.Main.Screens.Reports.ReceiptPointsReport
{
    using Apollo.NavigationBases;
    using Apollo.Windows.Main.Screens.Reports.ReceiptPointsReport.Sheets;

    class ReceiptPointsReportScreen : Screen
    {
        public ReceiptPointsReportScreen()
        {
            ScreenName = LocalizationService.Globalization.Translate("ReceiptPointsReport");
            SetActiveSheet(new ReportReceiptPointsSheet());
        }
    }
}
