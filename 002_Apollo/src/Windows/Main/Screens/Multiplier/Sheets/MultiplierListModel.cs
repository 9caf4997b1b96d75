/*
 * Holds the state behind the multiplier list sheet: the campaigns to choose from, the loaded
 * multipliers, the search text and the filtered results shown in the grid. The sheet fills
 * Multipliers and SearchResults and filters on MultiplierSearchString changes.
 * OpenSelectedItemInNewTab turns the current selection into an active detail sheet.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Apollo.NavigationBases;
using Apollo.Observables;

namespace Apollo.Windows.Main.Screens.Multiplier.Sheets
{
    public class MultiplierListModel : Models.Observable, IListableModel
    {
        private ObservableCollection<ObservableCampaign> _campaigns;
        /// <summary>
        /// An ObservableCollection, so campaigns added later by the sheet appear in the selector
        /// without replacing the collection.
        /// </summary>
        public ObservableCollection<ObservableCampaign> Campaigns
        {
            get => _campaigns;
            set
            {
                _campaigns = value;
                OnPropertyChanged(nameof(Campaigns));
            }
        }
        public IList<ObservableMultiplier> Multipliers { get; set; }
        private string _multiplierSearchString;
        public string MultiplierSearchString
        {
            get => _multiplierSearchString;
            set
            {
                _multiplierSearchString = value;
                OnPropertyChanged(nameof(MultiplierSearchString));
            }
        }
        private IList<ObservableMultiplier> _searchResults;
        public IList<ObservableMultiplier> SearchResults
        {
            get => _searchResults;
            // Also raises TableInfoVisibility, because that value is computed from SearchResults
            // and has no backing field of its own.
            set
            {
                _searchResults = value;
                OnPropertyChanged(nameof(TableInfoVisibility));
                OnPropertyChanged(nameof(SearchResults));
            }
        }
        public ObservableCampaign SelectedCampaign { get; set; }
        public ObservableMultiplier SelectedMultiplier { get; set; }
        
        public Visibility TableInfoVisibility
        {
            get
            {
                // Visible only for a non-null, non-empty result list; both null and empty collapse
                // the table info.
                if (SearchResults != null && SearchResults.Any())
                    return Visibility.Visible;
            
                return Visibility.Collapsed;
            }
        }
        public void OpenSelectedItemInNewTab()
        {
            if (SelectedMultiplier == null)
                return;
            
            // Reuses an open sheet whose generated id matches this multiplier, so opening the same
            // multiplier twice does not create a second tab.
            var sheet = NavigationManager.GetSheet(MultiplierSheet.GenerateSheetId(SelectedMultiplier)) ?? new MultiplierSheet(SelectedMultiplier);
            
            NavigationManager.GetActiveScreen().SetActiveSheet(sheet);
        }
    }
}
