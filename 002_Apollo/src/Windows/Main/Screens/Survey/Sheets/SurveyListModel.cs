/*
 * Holds the survey list, a search string and a search result list that raise change notifications,
 * plus the selected survey. Opening the selected survey reuses the sheet registered under that
 * survey's generated id, or builds a new one, and makes it the active sheet of the current screen.
 */
using System.Collections.Generic;
using Apollo.NavigationBases;
using Apollo.Observables;
using Models;

namespace Apollo.Windows.Main.Screens.Survey.Sheets
{
	public class SurveyListModel : Observable, IListableModel
	{
		#region Members

		public IList<ObservableSurvey> Surveys { get; set; }

		private string _surveySearchString;
		public string SurveySearchString
		{
			get => _surveySearchString;
			set
			{
				_surveySearchString = value;
				OnPropertyChanged(nameof(SurveySearchString));
			}
		}

		private IList<ObservableSurvey> _searchResults;
		public IList<ObservableSurvey> SearchResults
		{
			get => _searchResults;
			set
			{
				_searchResults = value;
				OnPropertyChanged(nameof(SearchResults));
			}
		}

		public ObservableSurvey SelectedSurvey { get; set; }

		#endregion

		#region Implements

		public void OpenSelectedItemInNewTab()
		{
			// Nothing is opened when no survey is selected.
			if (SelectedSurvey is null) return;

			// The sheet is looked up by id first, so a survey that already has a sheet gets that
			// sheet back.
			var tab = NavigationManager.GetSheet(SurveySheet.GenerateSheetId(SelectedSurvey)) ??
					new SurveySheet(SelectedSurvey);

			NavigationManager.GetActiveScreen().SetActiveSheet(tab);
		}

		#endregion
	}
}
