/*
 * Shows the extra points of one campaign in a searchable grid and opens them in editor sheets.
 * LoadFirstData runs on every screen or sheet focus. It fetches campaigns, builds the
 * ExtraPointListModel once and sets it as DataContext; on later calls it only appends new
 * campaigns and reloads the selected campaign's extra points. Choosing a campaign loads its extra
 * points into both ExtraPoints and SearchResults, and typing sets ExtraPointSearchString, whose
 * PropertyChanged handler filters ExtraPoints into SearchResults. The _isLoading queue links that
 * handler to the Enter key handler, which waits for the queue to drain before opening the selected
 * item.
 */
using Apollo.User_Controls;
using Apollo.NavigationBases;
using Apollo.Observables;
using ApolloServiceProxy;
using Models;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
 
namespace Apollo.Windows.Main.Screens.ExtraPoint.Sheets
{
    /// <summary>
    /// View model bound as the sheet's DataContext: ExtraPoints holds the full list for the
    /// selected campaign and SearchResults holds the filtered subset the grid shows.
    /// </summary>
    public class ExtraPointListModel : Observable, IListableModel
    {
        private ObservableCollection<ObservableCampaign> _campaigns;
        private string _extraPointSearchString;
        private IList<ObservableExtraPoint> _searchResults;

        public ObservableCollection<ObservableCampaign> Campaigns
        {
            get => _campaigns;
            set
            {
                _campaigns = value; 
                OnPropertyChanged(nameof(Campaigns));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; the search handler reads it as the
        /// unfiltered source.
        /// </summary>
        public IList<ObservableExtraPoint> ExtraPoints { get; set; }

        public string ExtraPointSearchString
        {
            get => _extraPointSearchString;
            set
            {
                _extraPointSearchString = value;
                OnPropertyChanged(nameof(ExtraPointSearchString));
            }
        }

        public IList<ObservableExtraPoint> SearchResults
        {
            get => _searchResults;
            set
            {
                _searchResults = value;
                // TableInfoVisibility is derived from SearchResults, so it is announced here; it
                // is also the first PropertyChanged that a results assignment raises, which lets
                // the sheet's handler dequeue its loading marker.
                OnPropertyChanged(nameof(TableInfoVisibility));
                OnPropertyChanged(nameof(SearchResults));
            }
        }

        public ObservableCampaign SelectedCampaign { get; set; }

        public ObservableExtraPoint SelectedExtraPoint { get; set; }

        /// <summary>
        /// Collapsed for null or empty results, and Visible once at least one item exists.
        /// </summary>
        public Visibility TableInfoVisibility => SearchResults is not null && SearchResults.Any() ? Visibility.Visible : Visibility.Collapsed;

        public void OpenSelectedItemInNewTab()
        {
            if (SelectedExtraPoint is null) return;

            // Reuses an open sheet with the same generated id, so one extra point does not get a
            // second tab; otherwise it builds a new sheet.
            Sheet sheet = NavigationManager.GetSheet(ExtraPointSheet.GenerateSheetId(SelectedExtraPoint)) ?? new ExtraPointSheet(SelectedExtraPoint);

            NavigationManager.GetActiveScreen().SetActiveSheet(sheet);
        }
    }

    public partial class ExtraPointListSheet : ISavable
    {
        /// <summary>
        /// Loading marker: the search handler enqueues one after a search-string change, and every
        /// model PropertyChanged dequeues one, so the queue is empty once the filtered results have
        /// been assigned. The Enter key handler polls it.
        /// </summary>
        private readonly ConcurrentQueue<bool> _isLoading = new();
        private ExtraPointListModel _extraPointListModel;

        public ExtraPointListSheet()
        {
            // The sheet has a fixed id and is not closable, so the user cannot close this list
            // sheet.
            SheetName = LocalizationService.Globalization.Translate("List").ToUpper();
            SheetId = Constants.ExtraPointListTabIdentifier;
            IsClosable = false;
            InitializeComponent();
        }

        public string IconText
        {
            // Always returns the add-new button text; any assignment is ignored.
            get => PublicBase.ActionButtonTextAddNew;
            set { }
        }

        public override void OnFocusScreen(bool isFirstActivation)
        {
            // Both focus hooks reload, so campaigns and extra points are fetched again every time
            // the list gains focus.
            LoadFirstData();
        }

        public override void OnFocusSheet()
        {
            LoadFirstData();
        }

        public void OnSaveClick()
        {
            // The save action on this sheet opens a blank extra point editor instead of saving
            // anything.
            ShowNewExtraPointTab();
        }

        private void ShowNewExtraPointTab()
        {
            // No editor is created without campaigns, because a new extra point needs a campaign
            // id.
            if (_extraPointListModel.Campaigns.Count == 0)
                return;
            // Falls back to the first listed campaign when none is selected.
            int? selectedCampaignId = _extraPointListModel.SelectedCampaign?.Id ?? _extraPointListModel.Campaigns.FirstOrDefault()?.Id;

            if (selectedCampaignId is not null)
                NavigationManager.SetActiveSheet(new ExtraPointSheet((int) selectedCampaignId));
        }

        private async void CampaignSelector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ComboBox) return;
            // Uses the bound SelectedCampaign and reads the combo box item only when the binding
            // has not set it yet.
            var selectedCampaign = _extraPointListModel.SelectedCampaign ?? (ObservableCampaign) ((ComboBox) sender).SelectedItem;

            await ExtraPointLoader(selectedCampaign);

            SearchBox.Text = string.Empty;
        }

        private async Task ExtraPointLoader(ObservableCampaign selectedCampaign)
        {
            if (selectedCampaign is null) return;
            var extraPointResult = await Function.Waiter(() => ApolloServiceProxy.ExtraPoint.GetList(selectedCampaign.Id), GridSearchResults);

            // A failed request yields an empty list, so the grid clears instead of keeping the
            // previous campaign's items.
            _extraPointListModel.ExtraPoints = extraPointResult.IsSuccessStatusCode ?
                extraPointResult.Result.Select(x => new ObservableExtraPoint(x)).ToList() :
                new List<ObservableExtraPoint>();
            
            // SearchResults starts as the same list instance as ExtraPoints, which means it is
            // unfiltered.
            _extraPointListModel.SearchResults = _extraPointListModel.ExtraPoints;
        }

        private void GridSearchResultsOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _extraPointListModel.OpenSelectedItemInNewTab();
        }

        private async void LoadFirstData()
        {
            var campaignResult = await ApolloServiceProxy.Campaign.GetList(ActivenessFilter.All);

            // Voucher and hidden-voucher campaigns are excluded. The sort puts active campaigns
            // first, then those inside their time interval, then orders by name: active A outside
            // its interval, active B inside it and inactive C sort as B, A, C.
            ObservableCollection<ObservableCampaign> campaigns = new(campaignResult.IsSuccessStatusCode
                ? campaignResult.Result.Select(x => new ObservableCampaign(x)).Where(x => (x.PointGainingKinds != PointGainingKinds.Voucher) && (x.PointGainingKinds != PointGainingKinds.VoucherHidden)).OrderByDescending(x => x.IsActive).ThenByDescending(x => x.InTimeInterval).ThenBy(x => x.Name).ToList()
                : Enumerable.Empty<ObservableCampaign>().ToList());

            if (_extraPointListModel is not null)
            {
                // Later loads only append campaigns whose Id is not listed yet. Existing entries
                // are neither removed nor refreshed, and the collection object itself is kept.
                campaigns.ExceptBy(_extraPointListModel.Campaigns, x => x.Id)
                    .ToList().ForEach(x => _extraPointListModel.Campaigns.Add(x));
                await ExtraPointLoader(_extraPointListModel.SelectedCampaign);
                // Returning here stops SetEventListeners from subscribing the handlers a second
                // time.
                return;
            }

            _extraPointListModel = new ExtraPointListModel
            {
                Campaigns = campaigns
            };

            // The first, highest-ranked campaign is selected before DataContext is set.
            _extraPointListModel.SelectedCampaign = _extraPointListModel.Campaigns.FirstOrDefault();

            DataContext = _extraPointListModel;

            SetEventListeners();
        }

        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens a TextBlock's context menu on a left click, anchored to that TextBlock; other
            // senders and TextBlocks without a menu are ignored.
            if ((sender as TextBlock)?.ContextMenu is not ContextMenu contextMenu) return;

            contextMenu.PlacementTarget = (UIElement) sender;
            contextMenu.IsOpen = true;
        }

        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;

            // The menu item carries the row's extra point as its DataContext.
            _extraPointListModel.SelectedExtraPoint = (ObservableExtraPoint) menuItem?.DataContext;

            _extraPointListModel.OpenSelectedItemInNewTab();
        }

        private void OnExtraPointListModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change removes one loading marker. Assigning SearchResults below
            // raises a change, so the marker enqueued for this search is removed again at that
            // point.
            _isLoading.TryDequeue(out _);
            
            if (sender is not ExtraPointListModel model) return;

            if (e.PropertyName != nameof(model.ExtraPointSearchString)) return;

            if (string.IsNullOrWhiteSpace(model.ExtraPointSearchString))
                model.SearchResults = _extraPointListModel.SearchResults;
            
            _isLoading.Enqueue(true);

            // A blank search shows the full unfiltered list.
            if (string.IsNullOrWhiteSpace(model.ExtraPointSearchString))
            {
                model.SearchResults = _extraPointListModel.ExtraPoints;
                return;
            }

            // Both the name and the search text pass through ComparableSituation, then an ordinal
            // substring test keeps the names that contain the search text. A null ExtraPoints, as
            // before any campaign has loaded, is searched as an empty list.
            var result = (_extraPointListModel.ExtraPoints ?? new List<ObservableExtraPoint>()).Where(x => x.Name.ComparableSituation().IndexOf(model.ExtraPointSearchString.ComparableSituation(), StringComparison.Ordinal) != -1).ToList();
            
            model.SearchResults = result;

            if (result.Any())
            {
                // Selecting the first match lets Enter open it directly.
                model.SelectedExtraPoint = result.FirstOrDefault();
                GridSearchResults.SelectedIndex = 0;
            }
        }

        private async void SearchBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
             var textBox = sender as TextBox;

            if (e.Key == Key.Enter)
            {
               // Enter on an empty box opens the selected extra point in a new ExtraPointSheet
               // without checking for an open one. When nothing is selected it opens a blank
               // editor instead.
               if (textBox is not null && string.IsNullOrWhiteSpace(textBox.Text))
                {
                     ObservableExtraPoint selectedExtraPoint = _extraPointListModel?.SelectedExtraPoint;

                    if (selectedExtraPoint is not null)
                    {
                        NavigationManager.SetActiveSheet(new ExtraPointSheet(selectedExtraPoint));
                        return;
                    }
                    ShowNewExtraPointTab();
                }
                else
                {
                    // Waits off the UI thread, checking every 100 ms, until the search handler's
                    // marker is gone, so the selection comes from the final filtered results
                    // before anything opens.
                    await Task.Run(() =>
                    {
                        while (!_isLoading.IsEmpty)
                        {
                            Thread.Sleep(100);
                        }
                    });

                    _extraPointListModel.OpenSelectedItemInNewTab();
                    
                    if (textBox is not null)
                        textBox.Text = string.Empty;
                }
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // Up and Down move the grid selection and wrap around. With 3 results, Up from 0
                // gives -1, which wraps to 2, and Down from 2 gives 3, which wraps to 0. With no
                // selection (-1), Down gives 0.
                if (_extraPointListModel.SearchResults is not null && _extraPointListModel.SearchResults.Any())
                {
                    var selectedIndex =  GridSearchResults.SelectedIndex;

                    switch (e.Key)
                    {
                        case Key.Up:
                            selectedIndex--;
                            break;
                        case Key.Down:
                            selectedIndex++;
                            break;
                    }

                    var resultsCount = _extraPointListModel.SearchResults.Count;
                    if (selectedIndex < 0)
                    {
                        selectedIndex = resultsCount - 1;
                    }
                    else if (selectedIndex >= resultsCount)
                    {
                        selectedIndex = 0;
                    }

                    GridSearchResults.SelectedIndex = selectedIndex;

                    if (GridSearchResults.SelectedItem is not null)
                    {
                        // Keeps the newly selected row in view in a long list.
                        GridSearchResults.ScrollIntoView(GridSearchResults.SelectedItem);
                    }
                }
            }
        }

        private void SetEventListeners()
        {
            _extraPointListModel.PropertyChanged += OnExtraPointListModelPropertyChanged;

            Loaded += (s, e) => 
            {
                SearchBox.Focus();
            };

            IsVisibleChanged += (s, e) =>
            {
                if (Visibility != Visibility.Visible) return;
                // Runs at Render priority each time the sheet becomes visible. Clearing the search
                // string goes through the PropertyChanged handler, which restores the full list.
                Dispatcher?.BeginInvoke(new Action(() =>
                {
                    _extraPointListModel.ExtraPointSearchString = "";
                    SearchBox.Focus();
                }), System.Windows.Threading.DispatcherPriority.Render);
            };
        }
    }
}
