/*
 * Gives the report mail news screen a translated title and makes a list sheet, backed by a new
 * list model, its active sheet.
 */
using LocalizationService;
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.ReportMailNews.Sheets;

namespace Apollo.Windows.Main.Screens.ReportMailNews
{
    internal class ReportMailNewsScreen : Screen
    {
        public ReportMailNewsScreen()
        {
            ScreenName = Globalization.Translate("ReportMailNewsMsg");
            SetActiveSheet(new ReportMailNewsListSheet(new ReportMailNewsListModel()));
        }
    }
}
