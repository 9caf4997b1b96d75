/*
 * Sets the survey screen's translated name and opens the survey list sheet.
 */
using System.Windows;
using System.Windows.Controls;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using RavenClientProxy;

namespace Apollo.Windows.Main.Screens.Survey
{
	public class SurveyScreen : Screen
	{
		public SurveyScreen()
		{
			// For City-level users the constructor returns early, so the name and the sheet stay
			// unset.
			if (State.CurrentUserTokenInfo.Level == UserLevel.City)
				return;

			ScreenName = Globalization.Translate(nameof(PublicBase.Survey));
			SetActiveSheet(new Sheets.SurveyListSheet());
		}
	}
}
