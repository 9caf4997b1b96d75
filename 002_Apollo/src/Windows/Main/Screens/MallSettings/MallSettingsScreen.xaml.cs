/*
 * Builds the mall settings screen with a translated name and a new settings sheet, except for
 * shop-level users, for whom the constructor stops before setting either.
 */
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.MallSettings.Sheets;

using static Apollo.State;
using static LocalizationService.Globalization;

namespace Apollo.Windows.Main.Screens.MallSettings {
	public class MallSettingsScreen : Screen{
        public MallSettingsScreen(){
			if (CurrentUserTokenInfo.Level is Models.UserLevel.Shop)
			{
				return;
			}

			ScreenName = nameof(MallSettings).Translate();

			SetActiveSheet<MallSettingsSheet>(new ());
		}
	}
}
