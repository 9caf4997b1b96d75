/*
 * Holds the state that the point quota list sheet binds to: the campaigns to choose from, the
 * quotas loaded for the chosen campaign, the search text and its filtered results, and the
 * selected campaign and quota. Campaigns, the search string and the results raise property change
 * notifications. PointQuotas and the two selections are plain auto properties, so setting them
 * from code refreshes no bindings. The sheet's code fills these properties and rebuilds
 * SearchResults whenever the search string changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Apollo.NavigationBases;
using Apollo.Observables;

namespace Apollo.Windows.Main.Screens.PointQuota.Sheets
{
    public class PointQuotaListModel : Models.Observable, IListableModel
    {
        private ObservableCollection<ObservableCampaign> _campaigns;
        
        private string _pointQuotaSearchString;
        private IList<ObservablePointQuota> _searchResults;

        public void OpenSelectedItemInNewTab()
        {
            if (SelectedPointQuota == null)
                return;
            // Looks up a sheet by the quota's generated id first, and only builds a new
            // PointQuotaSheet when none is found.
            var sheet = NavigationManager.GetSheet(PointQuotaSheet.GenerateSheetId(SelectedPointQuota)) ?? new PointQuotaSheet(SelectedPointQuota);
            NavigationManager.GetActiveScreen().SetActiveSheet(sheet);
        }
        public ObservableCollection<ObservableCampaign> Campaigns
        {
            get => _campaigns;
            set
            {
                _campaigns = value;
                OnPropertyChanged();
            }
        }

        public IList<ObservablePointQuota> PointQuotas { get; set; }

        public string PointQuotaSearchString
        {
            get => _pointQuotaSearchString;
            set
            {
                _pointQuotaSearchString = value;
                OnPropertyChanged();
            }
        }

        public IList<ObservablePointQuota> SearchResults
        {
            get => _searchResults;
            // TableInfoVisibility depends on SearchResults, so both notify on every set. It shows
            // the not-found text only when results are null or empty.
            set
            {
                _searchResults = value;
                OnPropertyChanged(nameof(TableInfoVisibility));
                OnPropertyChanged();
            }
        }

        public ObservableCampaign SelectedCampaign { get; set; }
        public ObservablePointQuota SelectedPointQuota { get; set; }

        public Visibility TableInfoVisibility => SearchResults == null || !SearchResults.Any()
            ? Visibility.Visible
            : Visibility.Collapsed;
    }
}
