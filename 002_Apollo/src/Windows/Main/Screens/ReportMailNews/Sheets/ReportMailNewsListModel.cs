/*
 * Holds the report mail news rows for the list sheet and the selected row, and raises a property
 * change when the row list is replaced. It opens the selected row in an editor sheet.
 */
using System.Collections.Generic;
using Apollo.NavigationBases;
using Apollo.Observables;
using Models;

namespace Apollo.Windows.Main.Screens.ReportMailNews.Sheets
{
    public class ReportMailNewsListModel : global::Models.Observable, IListableModel
    {
        private List<ObservableReportMailNews> _reportMailNewsListResults;
        public ObservableReportMailNews SelectedReportMailNews { get; set; }

        public List<ObservableReportMailNews> ReportMailNewsListResults
        {
            get => _reportMailNewsListResults;
            set
            {
                _reportMailNewsListResults = value;
                OnPropertyChanged();
            }
        }

        public void OpenSelectedItemInNewTab()
        {
            if (SelectedReportMailNews == null)
            {
                return;
            }

            // An open sheet found under the id generated for this row is reused, so one record is
            // not opened in two tabs; only when the lookup gives null is a new editor sheet built.
            var sheet = NavigationManager.GetSheet(ReportMailNewsSheet.GenerateSheetId(SelectedReportMailNews)) ??
                        new ReportMailNewsSheet(SelectedReportMailNews);
            NavigationManager.GetActiveScreen().SetActiveSheet(sheet);
        }
    }
}
