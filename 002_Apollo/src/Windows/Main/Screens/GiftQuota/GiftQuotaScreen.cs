/*
 * Defines the gift quota screen, which takes its title from the translated "GiftQuota" text and
 * opens with the quota list sheet active.
 */
using Apollo.Windows.Main.Screens.GiftQuota.Sheets;
using LocalizationService;

namespace Apollo.Windows.Main.Screens.GiftQuota
{
    public class GiftQuotaScreen : Apollo.NavigationBases.Screen
    {
        public GiftQuotaScreen()
        {
            this.ScreenName = Globalization.Translate("GiftQuota");
            this.SetActiveSheet(new GiftQuotaListSheet());
        }
    }
}
