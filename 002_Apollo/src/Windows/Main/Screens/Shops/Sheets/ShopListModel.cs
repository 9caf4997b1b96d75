/*
 * Holds the state behind a shop list sheet: the full result list, a search string with its own
 * result list, the selected shop and the transaction type fixed when the screen opened. The
 * collection and search setters raise change notifications, so bound views refresh when a whole
 * collection or the search text is replaced. OpenSelectedItemInNewTab reuses an already open sheet
 * for the selected shop or creates one, then shows it on the active screen.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Apollo.NavigationBases;
using Apollo.Observables;
using Models;

namespace Apollo.Windows.Main.Screens.Shops.Sheets
{
    public class ShopListModel : Observable, IListableModel
    {
        public ShopListModel()
        {
        }

        public ShopListModel(TransactionType transactionType)
        {
            TransactionType = transactionType;
        }

        /// <summary>
        /// Plain auto-property, so assigning it raises no PropertyChanged, unlike the properties
        /// below.
        /// </summary>
        public ObservableShop SelectedShop { get; set; }

        private ObservableCollection<ObservableShop> _shopListResults;

        public ObservableCollection<ObservableShop> ShopListResults
        {
            get => _shopListResults;
            set
            {
                _shopListResults = value;
                OnPropertyChanged(nameof(ShopListResults));
            }
        }
        
        private string _searchString;

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                OnPropertyChanged(nameof(SearchString));
            }
        }
        
        private ObservableCollection<ObservableShop> _searchResults;

        public ObservableCollection<ObservableShop> SearchResults
        {
            get => _searchResults;
            set
            {
                _searchResults = value;
                OnPropertyChanged(nameof(SearchResults));
            }
        }

        public ICommand MaximumNumberOfReceiptsInADayToApplySectorCommand { get; set; }
        
        /// <summary>
        /// Does nothing when no shop is selected.
        /// </summary>
        public void OpenSelectedItemInNewTab()
        {
            if (this.SelectedShop == null)
            {
                return;
            }

            // Looks up an open sheet by the id ShopSheet derives from the shop, so opening a shop
            // twice brings back its existing tab instead of adding a second one.
            var sheet = (NavigationManager.GetSheet(ShopSheet.GenerateSheetId(this.SelectedShop))  ?? new ShopSheet(this.SelectedShop));

            // The ?. skips the switch when no screen is active, and the sheet built above is then
            // not shown.
            NavigationManager.GetActiveScreen()?.SetActiveSheet(sheet);
        }

        public TransactionType TransactionType { get; set; }
    }
}
