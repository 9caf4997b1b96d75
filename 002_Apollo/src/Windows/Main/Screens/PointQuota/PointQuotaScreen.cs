/*
 * Sets up the point quota screen with a translated name and makes the point quota list sheet its
 * first active sheet.
 */
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.PointQuota.Sheets;

namespace Apollo.Windows.Main.Screens.PointQuota
{
    class PointQuotaScreen : Screen
    {
        public PointQuotaScreen()
        {
            ScreenName = LocalizationService.Globalization.Translate("PointQuota");
            SetActiveSheet(new PointQuotaListSheet());
        }
    }
}
