/*
 * Lists the multipliers of a chosen campaign and lets the user search them, move through them and
 * open them. Each focus of the screen or sheet runs LoadFirstData. On the first run it fetches
 * campaigns, builds the MultiplierListModel and wires the listeners once; on later runs it merges
 * in new campaigns and reloads. A campaign change loads that campaign's multipliers into both
 * Multipliers and SearchResults. A MultiplierSearchString change filters Multipliers into
 * SearchResults. Arrow keys move the grid selection and Enter opens the selected multiplier or a
 * new one, with the _isLoading queue marking a search still in progress.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using MultiplierService = ApolloServiceProxy.Multiplier;
using CampaignService = ApolloServiceProxy.Campaign;

namespace Apollo.Windows.Main.Screens.Multiplier.Sheets
{
    public partial class MultiplierListSheet : ISavable
    {
        private MultiplierListModel _multiplierListModel;
        /// <summary>
        /// A queue used as a pending-search marker: the search handler enqueues an entry and each
        /// model property change dequeues one. The Enter key handler waits until it is empty.
        /// </summary>
        private readonly ConcurrentQueue<bool> _isLoading = new ();

        public MultiplierListSheet()
        {
            SheetName = Globalization.Translate("List").ToUpper();
            SheetId = Constants.MultiplierListTabIdentifier;
            IsClosable = false;
            
            InitializeComponent();
        }
        
        /// <summary>
        /// The getter always returns the add-new button text and the setter discards any value.
        /// </summary>
        public string IconText
        {
            get => PublicBase.ActionButtonTextAddNew;
            set { }
        }
        
        public override void OnFocusScreen(bool isFirstActivation)
        {
            LoadFirstData();
        }
        
        public override void OnFocusSheet()
        {
            LoadFirstData();
        }
        
        public void OnSaveClick()
        {
            ShowNewMultiplierTab();
        }
        
        private void ShowNewMultiplierTab()
        {
            // Needs a built model and at least one campaign, since a new multiplier is always
            // created for a campaign.
            if (_multiplierListModel == null || _multiplierListModel.Campaigns.Count == 0)
                return;
            
            // Falls back to the first listed campaign when none is selected, which after sorting
            // is an active, in-interval one if any exists.
            var campaignId = _multiplierListModel.SelectedCampaign?.Id ?? _multiplierListModel.Campaigns.FirstOrDefault()?.Id;
            
            if (!campaignId.HasValue)
                return;
            
            var sheet = new MultiplierSheet(campaignId.Value);

            NavigationManager.SetActiveSheet(sheet);
        }
        
        private async void CampaignSelector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ComboBox comboBox)
                return;

            // The model's bound SelectedCampaign takes priority; the combo box item is used only
            // when the model has none.
            var selectedCampaign = _multiplierListModel.SelectedCampaign ?? (ObservableCampaign) comboBox.SelectedItem;
            
            await MultiplierLoader(selectedCampaign);
            
            // Clears the search box after the new list is in place, so the fresh results are not
            // filtered by a leftover search.
            SearchBox.Text = string.Empty;
        }
        
        private async Task MultiplierLoader(ObservableCampaign selectedCampaign)
        {
            // A null campaign leaves the current lists untouched.
            if (selectedCampaign != null)
            {
                var multipliers = await Function.Waiter(() => MultiplierService.GetList(selectedCampaign.Id), GridSearchResults);

                // A failed request yields an empty list rather than null, so later Any and Count
                // calls on these lists still work.
                _multiplierListModel.Multipliers = multipliers.IsSuccessStatusCode
                    ? multipliers.Result.Select(x => new ObservableMultiplier(x)).ToList()
                    : new List<ObservableMultiplier>();

                // SearchResults gets the same list instance as Multipliers, so with no search the
                // grid shows every multiplier.
                _multiplierListModel.SearchResults = _multiplierListModel.Multipliers;
            }
        }
        private void GridSearchResultsOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _multiplierListModel.OpenSelectedItemInNewTab();
        }

        private async void LoadFirstData()
        {
            var campaigns = await CampaignService.GetList();

            // Drops campaigns of the Expensive and ExpensiveAsyncStore kinds. The rest are sorted
            // active first, then those inside their time interval, then by name. For example, an
            // active campaign named "B" comes before an inactive one named "A". A failed request
            // gives an empty collection.
            var modelCampaigns = new ObservableCollection<ObservableCampaign>(campaigns.IsSuccessStatusCode
                ? campaigns.Result.Select(x => new ObservableCampaign(x))
                    .Where(x => x.PointGainingKinds != PointGainingKinds.Expensive && x.PointGainingKinds != PointGainingKinds.ExpensiveAsyncStore)
                    .OrderByDescending(x => x.IsActive)
                    .ThenByDescending(x => x.InTimeInterval)
                    .ThenBy(x => x.Name).ToList()
                : Enumerable.Empty<ObservableCampaign>().ToList());

            if (_multiplierListModel != null)
            {
                // On refocus, adds only campaigns whose Id is not already listed. Existing entries
                // are kept as they are, so the current selection stays valid, and then the
                // selected campaign's multipliers are reloaded.
                modelCampaigns.ExceptBy(_multiplierListModel.Campaigns, x => x.Id).ToList().ForEach(x => _multiplierListModel.Campaigns.Add(x));
                await MultiplierLoader(_multiplierListModel.SelectedCampaign);
            }
            else
            {
                // First load: selects the first campaign and sets the DataContext. It wires the
                // listeners only here, so refocusing never subscribes the handlers twice.
                _multiplierListModel = new MultiplierListModel {Campaigns = modelCampaigns};
                _multiplierListModel.SelectedCampaign = _multiplierListModel.Campaigns.FirstOrDefault();
                DataContext = _multiplierListModel;
                SetEventListeners();
            }
        }
        
        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var menu = ((TextBlock) sender).ContextMenu;
            
            if (menu == null) 
                return;

            // Anchors the context menu to the clicked text block and opens it on a left click.
            menu.PlacementTarget = (UIElement) sender;
            menu.IsOpen = true;
        }

        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            var menu = (MenuItem) sender;
            // The menu item's DataContext is the grid row's multiplier, so editing opens that
            // row's multiplier even if another row is selected.
            _multiplierListModel.SelectedMultiplier = (ObservableMultiplier) menu.DataContext;
            _multiplierListModel.OpenSelectedItemInNewTab();
        }

        private void OnMultiplierListModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Every model property change consumes one pending-search entry. Setting SearchResults
            // below raises property changes on the model, and those reach this handler again.
            _isLoading.TryDequeue(out _);

            if (sender is not MultiplierListModel model) 
                return;
            
            if (e.PropertyName != nameof(MultiplierListModel.MultiplierSearchString)) 
                return;

            if (string.IsNullOrWhiteSpace(model.MultiplierSearchString))
            {
                model.SearchResults = _multiplierListModel.SearchResults;
            }
            
            _isLoading.Enqueue(true);
            
            // An empty or whitespace search restores the full multiplier list.
            if (string.IsNullOrWhiteSpace(model.MultiplierSearchString))
            {
                model.SearchResults = _multiplierListModel.Multipliers;
                return;
            }

            var searchResults = _multiplierListModel.Multipliers
                .Where(x =>
                {
                    // Both the name and the search text go through Extensions.ComparableSituation
                    // before an ordinal substring match.
                    var comparableName = Extensions.ComparableSituation(x.Name);
                    var comparableSearch = Extensions.ComparableSituation(model.MultiplierSearchString);

                    return comparableName.IndexOf(comparableSearch, StringComparison.Ordinal) != -1;
                }).ToList();
            
            model.SearchResults = searchResults;
            
            // Selects the first hit in the model and in the grid, so Enter opens it without any
            // arrow-key move.
            if (searchResults.Any())
            {
                model.SelectedMultiplier = searchResults.FirstOrDefault();

                GridSearchResults.SelectedIndex = 0;
            }
        }
        
        private async void SearchBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            
            if (e.Key == Key.Enter)
            {
                // With an empty search box, Enter opens the selected multiplier as a new sheet, or
                // a new multiplier for the current campaign if nothing is selected.
                if (textBox != null
                    && string.IsNullOrWhiteSpace(textBox.Text))
                {
                    var selectedMultiplier = _multiplierListModel?.SelectedMultiplier;

                    if (selectedMultiplier != null)
                    {
                        NavigationManager.SetActiveSheet(new MultiplierSheet(selectedMultiplier));
                    }
                    else
                    {
                        ShowNewMultiplierTab();
                    }
                }
                else
                {
                    // Polls every 100 ms on a pool thread until the pending search has been
                    // consumed, so the selection made by the search handler is in place before it
                    // is opened.
                    await Task.Run(() =>
                    {
                        while (!_isLoading.IsEmpty)
                        {
                            Thread.Sleep(100);
                        }
                    });
                    
                    _multiplierListModel.OpenSelectedItemInNewTab();
                    
                    if (textBox != null) 
                        textBox.Text = string.Empty;
                }
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (_multiplierListModel.SearchResults != null && _multiplierListModel.SearchResults.Any())
                {
                    var selectedIndex = GridSearchResults.SelectedIndex;
                    
                    switch (e.Key)
                    {
                        case Key.Up:
                            selectedIndex--;
                            break;
                        case Key.Down:
                            selectedIndex++;
                            break;
                    }
                    
                    var count = _multiplierListModel.SearchResults.Count;

                    // Wraps at both ends. With 3 results, Down from index 2 gives 3, which wraps
                    // to 0, and Up from 0 gives -1, which wraps to 2. With no selection (-1), Down
                    // gives 0.
                    if (selectedIndex < 0)
                    {
                        selectedIndex = count - 1;
                    }
                    else if (selectedIndex >= count)
                    {
                        selectedIndex = 0;
                    }

                    GridSearchResults.SelectedIndex = selectedIndex;

                    if (GridSearchResults.SelectedItem != null)
                        GridSearchResults.ScrollIntoView(GridSearchResults.SelectedItem);
                }
            }
        }
        
        private void SetEventListeners()
        {
            _multiplierListModel.PropertyChanged += OnMultiplierListModelPropertyChanged;

            Loaded += (s, e) =>
            {
                SearchBox.Focus();
            };
            
            IsVisibleChanged += (s, e) =>
            {
                if (Visibility == Visibility.Visible)
                {
                    // Deferred to Render priority. Each time the sheet becomes visible it clears
                    // the search, which restores the full list through the search handler, and
                    // focuses the search box.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _multiplierListModel.MultiplierSearchString = "";
                        SearchBox.Focus();
                        
                    }), System.Windows.Threading.DispatcherPriority.Render);
                }
            };
        }
    }
}
