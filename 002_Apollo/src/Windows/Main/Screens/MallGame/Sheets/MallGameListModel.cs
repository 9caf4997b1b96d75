/*
 * Holds the state behind the mall game list: the full loaded list, the search text, the filtered
 * results and the current selection. Setting the search text or the results raises change
 * notifications, which the list sheet uses for filtering. Setting the selection raises none.
 */
using Apollo.NavigationBases;
using Apollo.Observables;
using System.Collections.Generic;

namespace Apollo.Windows.Main.Screens.MallGame.Sheets
{
    public class MallGameListModel : Models.Observable, IListableModel
    {
        public IList<ObservableMallGame> MallGames { get; set; }
        
        private string _mallGameSearchString;
        public string MallGameSearchString
        {
            get => _mallGameSearchString;
            set
            {
                _mallGameSearchString = value;
                OnPropertyChanged(nameof(MallGameSearchString));
            }
        }
        
        private IList<ObservableMallGame> _searchResults;
        public IList<ObservableMallGame> SearchResults
        {
            get => _searchResults;
            set
            {
                _searchResults = value;
                OnPropertyChanged(nameof(SearchResults));
            }
        }

        public ObservableMallGame SelectedMallGame { get; set; }
        
        public void OpenSelectedItemInNewTab()
        {
            if (SelectedMallGame is null)
                return;
            
            // An open sheet found by the game's Id is reused before a new one is built.
            var mallGameSheet = NavigationManager.GetSheet(SelectedMallGame.Id.ToString()) ?? new MallGameSheet(SelectedMallGame);
            NavigationManager.GetActiveScreen().SetActiveSheet(mallGameSheet);
        }
    }
}
