/*
 * Sets up the mall game screen for users whose level is not None, giving it a translated name and
 * opening the mall game list sheet.
 */
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.MallGame.Sheets;
using Models;
using Localization = Apollo.PublicBase;

namespace Apollo.Windows.Main.Screens.MallGame
{
    public class MallGameScreen : Screen
    {
        public MallGameScreen()
        {
            if (State.CurrentUserTokenInfo.Level == UserLevel.None)
                return;

            ScreenName = LocalizationService.Globalization.Translate(nameof(Localization.MallGame));
            SetActiveSheet(new MallGameListSheet());
        }
    }
}
