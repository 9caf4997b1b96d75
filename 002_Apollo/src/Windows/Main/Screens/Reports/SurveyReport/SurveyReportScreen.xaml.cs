/*
 * Navigation screen for the survey report: it titles itself with the translated screen name and
 * opens a new report sheet as its active sheet.
 */
namespace Apollo.Windows.Main.Screens.Reports.SurveyReport
{
    internal class SurveyReportScreen : NavigationBases.Screen
    {
        public SurveyReportScreen()
        {
            ScreenName = LocalizationService.Globalization.Translate("SurveyReport");
            SetActiveSheet<Sheets.SurveyReportSheet>(new Sheets.SurveyReportSheet());
        }
    }
}
