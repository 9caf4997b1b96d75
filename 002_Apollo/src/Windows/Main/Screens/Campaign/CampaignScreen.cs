/*
 * Titles the campaign screen with a translated name and makes a campaign list sheet, with a new
 * list model, its active sheet.
 */
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.Campaign.Sheets;

namespace Apollo.Windows.Main.Screens.Campaign
{
    class CampaignScreen : Screen
    {
        public CampaignScreen()
        {
            ScreenName = LocalizationService.Globalization.Translate("Campaign");

            SetActiveSheet(new CampaignListSheet(new CampaignListModel()));
        }
    }
}
