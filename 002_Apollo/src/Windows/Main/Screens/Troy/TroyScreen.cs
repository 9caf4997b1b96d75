/*
 * Sets the translated Troy screen name and opens the terminal list sheet.
 */
using Apollo.NavigationBases;
using LocalizationService;

namespace Apollo.Windows.Main.Screens.Troy
{
	public class TroyScreen : Screen
	{
		public TroyScreen()
		{
			ScreenName = Globalization.Translate(nameof(PublicBase.Troy));
			SetActiveSheet(new Sheets.TroyTerminalListSheet());
		}
	}
}
