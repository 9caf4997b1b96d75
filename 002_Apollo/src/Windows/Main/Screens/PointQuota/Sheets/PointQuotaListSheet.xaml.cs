/*
 * Runs the point quota list tab: it loads campaigns from the service each time the screen or sheet
 * gains focus, loads the quotas of the chosen campaign, and filters them as the search text
 * changes. LoadFirstData builds the PointQuotaListModel on its first call. Later calls only append
 * new campaigns and reload quotas for the selected campaign. The model's PropertyChanged handler
 * drives search filtering, and the search box keys open, create or step through quotas. A
 * concurrent queue of flags marks a filter pass in progress, so that Enter can wait for it before
 * opening the selected quota.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Models;


namespace Apollo.Windows.Main.Screens.PointQuota.Sheets
{
    public partial class PointQuotaListSheet : Sheet, ISavable
    {
        /// <summary>
        /// Stays null until the first LoadFirstData call has finished its campaign request.
        /// </summary>
        PointQuotaListModel _pointQuotaListModel;
        /// <summary>
        /// Used as a busy marker for search filtering: the model handler enqueues a flag for a
        /// search-string change and dequeues one on every notification, and Enter with search text
        /// waits until the queue is empty.
        /// </summary>
        private readonly ConcurrentQueue<bool> _isLoading = new ConcurrentQueue<bool>();

        public PointQuotaListSheet()
        {
            SheetName = LocalizationService.Globalization.Translate("List").ToUpper();
            SheetId = Constants.PointQuotaListTabIdentifier;
            IsClosable = false;
            InitializeComponent();
        }

        /// <summary>
        /// The setter ignores assigned values, so the text always comes from
        /// PublicBase.ActionButtonTextAddNew.
        /// </summary>
        public string IconText
        {
            get => PublicBase.ActionButtonTextAddNew;
            set { }
        }

        /// <summary>
        /// Both focus hooks reload campaigns from the service, so campaigns added elsewhere appear
        /// when the user returns to this tab.
        /// </summary>
        public override void OnFocusScreen(bool isFirstActivation)
        {
            LoadFirstData();
        }

        public override void OnFocusSheet()
        {
            LoadFirstData();
        }

        /// <summary>
        /// The save action of this sheet opens a new-quota sheet for the selected campaign instead
        /// of saving anything.
        /// </summary>
        public void OnSaveClick()
        {
            ShowNewPointQuotaTab();
        }

        private void ShowNewPointQuotaTab()
        {
            // With no model yet, or no selected campaign, nothing opens.
            if (_pointQuotaListModel?.SelectedCampaign != null)
            {
                NavigationManager.SetActiveSheet(new PointQuotaSheet(_pointQuotaListModel.SelectedCampaign));
            }
                
        }

        private async void CampaignSelector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox comboBox))
            {
                return;
            }

            // Prefers the model's SelectedCampaign and falls back to the combo box's item only
            // when that is null; the search text is cleared only after the quotas finish loading.
            ObservableCampaign selectedCampaign =
                _pointQuotaListModel.SelectedCampaign ?? (ObservableCampaign) comboBox.SelectedItem;
            await PointQuotaLoader(selectedCampaign);
            SearchBox.Text = string.Empty;
        }

        private async Task PointQuotaLoader(ObservableCampaign selectedCampaign)
        {
            // A null campaign leaves the current quotas and results as they were.
            if (selectedCampaign != null)
            {
                ApolloServiceProxy.ApiResult<IEnumerable<Models.PointQuota>> pointQuotasResult =
                    await Function.Waiter(() => ApolloServiceProxy.PointQuota.GetList(selectedCampaign.Id), GridSearchResults);
                // A failed request yields an empty list, so the grid empties and the not-found
                // text shows.
                _pointQuotaListModel.PointQuotas =
                    pointQuotasResult.IsSuccessStatusCode
                        ? pointQuotasResult.Result.Select(x => new ObservablePointQuota(x)).ToList()
                        : new List<ObservablePointQuota>();
                // SearchResults starts as the same list instance as PointQuotas, which shows every
                // quota unfiltered.
                _pointQuotaListModel.SearchResults = _pointQuotaListModel.PointQuotas;
            }
        }
        
        private void GridSearchResultsOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _pointQuotaListModel.OpenSelectedItemInNewTab();
        }

        private async void LoadFirstData()
        {
            ApolloServiceProxy.ApiResult<IEnumerable<Models.Campaign>>
                campaignsResult = await ApolloServiceProxy.Campaign.GetList();
            // Keeps only campaigns whose PointGainingKinds is neither PointQuotaAtStart nor
            // PointQuotaAtEnd and whose calculation type is not Fast. It then orders active
            // campaigns first, then those inside their time interval, then by name; a failed
            // request gives an empty list.
            var campaigns =
                new ObservableCollection<ObservableCampaign>(campaignsResult.IsSuccessStatusCode
                    ? campaignsResult.Result.Select(x => new ObservableCampaign(x)).Where(x => x.PointGainingKinds != PointGainingKinds.PointQuotaAtStart && x.PointGainingKinds != PointGainingKinds.PointQuotaAtEnd).Where(x => x.PointCalculationType != (int)PointCalculationType.Fast).OrderByDescending(x => x.IsActive).ThenByDescending(x => x.InTimeInterval).ThenBy(x => x.Name).ToList()
                    : Enumerable.Empty<ObservableCampaign>().ToList());

            if (_pointQuotaListModel != null)
            {
                // On later calls, only campaigns whose Id is not yet in the model are appended, at
                // the end and outside the sort order; campaigns already listed are neither removed
                // nor updated.
                campaigns.ExceptBy(_pointQuotaListModel.Campaigns, x => x.Id).ToList().ForEach(
                    x => { _pointQuotaListModel.Campaigns.Add(x); });
                await PointQuotaLoader(_pointQuotaListModel.SelectedCampaign);
            }
            else
            {
                // On the first call this builds the model, selects the first campaign in sort
                // order, binds it and wires the listeners. This branch loads no quotas itself.
                // Listeners are wired only here, so repeated focus does not subscribe them twice.
                _pointQuotaListModel = new PointQuotaListModel
                {
                    Campaigns = campaigns
                };
                _pointQuotaListModel.SelectedCampaign = _pointQuotaListModel.Campaigns.FirstOrDefault();
                DataContext = _pointQuotaListModel;
                SetEventListeners();
            }
        }

        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left click opens the text block's context menu, anchored to that text block.
            var contextMenu = ((TextBlock) sender).ContextMenu;
            if (contextMenu != null)
            {
                contextMenu.PlacementTarget = (TextBlock) sender;
                contextMenu.IsOpen = true;
            }
        }

        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = (MenuItem) sender;
            // The menu item's DataContext is the quota of its row, and it becomes the selection
            // before opening.
            _pointQuotaListModel.SelectedPointQuota = (ObservablePointQuota) menuItem.DataContext;
            _pointQuotaListModel.OpenSelectedItemInNewTab();
        }

        private void OnPointQuotaListModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every notification removes one flag, including the notifications raised from inside
            // this handler by setting SearchResults.
            _isLoading.TryDequeue(out bool _);

            if (!(sender is PointQuotaListModel model)) return;
            if (e.PropertyName != nameof(PointQuotaListModel.PointQuotaSearchString)) return;
            if (string.IsNullOrWhiteSpace(model.PointQuotaSearchString))
                model.SearchResults = _pointQuotaListModel.SearchResults;
            // Setting SearchResults below raises notifications that re-enter this handler and
            // remove this flag again, so the queue is empty once filtering is done.
            _isLoading.Enqueue(true);
            if (string.IsNullOrWhiteSpace(model.PointQuotaSearchString))
            {
                model.SearchResults = _pointQuotaListModel.PointQuotas;
                return;
            }

            // Keeps quotas whose name contains the search text, after both pass through
            // ComparableSituation, using an ordinal match. The full PointQuotas list is the source
            // each time, so every change of the text filters afresh.
            var datas = _pointQuotaListModel.PointQuotas
                .Where(x => x.Name.ComparableSituation()
                    .IndexOf(model.PointQuotaSearchString.ComparableSituation(), StringComparison.Ordinal) != -1)
                .ToList();
            model.SearchResults = datas;

            // The first match is selected in both the model and the grid, so Enter opens it; with
            // no match the previous SelectedPointQuota is kept.
            if (datas.Any())
            {
                model.SelectedPointQuota = datas.FirstOrDefault();
                GridSearchResults.SelectedIndex = 0;
            }
        }

        private async void SearchBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (e.Key == Key.Enter)
            {
                // Enter with an empty box opens the selected quota in a new PointQuotaSheet
                // without looking up an open one. When no quota is selected, it opens a new-quota
                // sheet for the selected campaign instead.
                if (textBox != null && string.IsNullOrWhiteSpace(textBox.Text))
                {
                    var selectedPointQuota = this._pointQuotaListModel?.SelectedPointQuota;
                    if (selectedPointQuota != null)
                    {
                        NavigationManager.SetActiveSheet(new PointQuotaSheet(selectedPointQuota));
                    }
                    else
                    {
                        ShowNewPointQuotaTab();
                    }
                }
                else
                {
                    // Polls every 100 ms on a pool thread until the filter flags are gone, so the
                    // selection from the latest search is the one opened.
                    await Task.Run(() =>
                    {
                        while (!_isLoading.IsEmpty)
                        {
                            Thread.Sleep(100);
                        }
                    });
                    _pointQuotaListModel.OpenSelectedItemInNewTab();
                    if (textBox != null) textBox.Text = string.Empty;
                }
            }
            else if (e.Key == Key.Down || e.Key == Key.Up)
            {
                if (_pointQuotaListModel.SearchResults != null && _pointQuotaListModel.SearchResults.Any())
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

                    // Moves wrap around. With 3 results, Up from 0 gives -1 and becomes 2, and
                    // Down from 2 gives 3 and becomes 0. With no row selected (-1), Down selects
                    // 0.
                    var maxCount = _pointQuotaListModel.SearchResults.Count;
                    if (selectedIndex < 0)
                        selectedIndex = maxCount - 1;
                    else if (selectedIndex >= maxCount)
                        selectedIndex = 0;
                    GridSearchResults.SelectedIndex = selectedIndex;
                    if (GridSearchResults.SelectedItem != null)
                        GridSearchResults.ScrollIntoView(GridSearchResults.SelectedItem);
                }
            }
        }

        private void SetEventListeners()
        {
            _pointQuotaListModel.PropertyChanged += OnPointQuotaListModelPropertyChanged;
            Loaded += (s, e) => { SearchBox.Focus(); };
            // Each time the sheet becomes visible, the search string is reset at Render priority
            // and the box takes focus. Through the model handler, the reset restores the full
            // quota list.
            IsVisibleChanged += (s, e) =>
            {
                if (Visibility == Visibility.Visible)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _pointQuotaListModel.PointQuotaSearchString = "";
                        SearchBox.Focus();
                    }), DispatcherPriority.Render);
                }
            };
        }
    }
}
