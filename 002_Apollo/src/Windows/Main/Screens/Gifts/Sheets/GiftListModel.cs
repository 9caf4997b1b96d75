/*
 * Backs the gift list with gift and campaign collections, a filtered view over the gifts, the
 * current selections and totals for the UI to bind to. The view's filter matches gift names
 * against GiftSearchString. Every change to the view's contents recomputes all six totals from the
 * gifts that are still visible, including the refresh that the search setter triggers.
 * Permission-based visibility and flags are read from State each time they are accessed.
 * OpenSelectedItemInNewTab makes the selected gift the active sheet of the active screen, reusing
 * a sheet already open for it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Apollo.NavigationBases;
using Apollo.Observables;
using Models;

namespace Apollo.Windows.Main.Screens.Gifts.Sheets
{
    public class GiftListModel : Observable, IListableModel
    {
        private string _giftSearchString;
        public ObservableCollection<ObservableCampaign> Campaigns { get; }
        public ObservableCollection<ObservableGift> Gifts { get; }
        public string GiftSearchString
        {
            get => _giftSearchString;
            set
            {
                // The field must be set before Refresh, because Refresh reruns the filter, which
                // reads GiftSearchString; the refresh also resets the view, which recomputes the
                // totals through SearchResultsCollectionChanged.
                _giftSearchString = value;
                SearchResults.View.Refresh();
                OnPropertyChanged("GiftSearchString");
            }
        }

        public CollectionViewSource SearchResults { get; }
        private ObservableCampaign _selectedCampaign;
        public ObservableCampaign SelectedCampaign
        {
            get => _selectedCampaign;
            set
            {
                // Assigning the same campaign again raises no change notification.
                if (Equals(value, _selectedCampaign))
                    return;

                _selectedCampaign = value;
                OnPropertyChanged("SelectedCampaign");
            }
        }

        public ObservableGift SelectedGift { get; set; }
        public Visibility TableInfoVisibility { get; private set; }
        private int? _totalGift;
        private int? _totalGiftStock;

        public int? TotalGiftStock
        {
            get => _totalGiftStock;
            set
            {
                _totalGiftStock = value;
                OnPropertyChanged(nameof(TotalGiftStock));
            }
        }

        public int? TotalGift
        {
            get => _totalGift;
            set
            {
                _totalGift = value;
                OnPropertyChanged(nameof(TotalGift));
            }
        }
        private int? _totalAvailableGiftStock;
        public int? TotalAvailableGiftStock
        {
            get => _totalAvailableGiftStock;
            set
            {
                _totalAvailableGiftStock = value;
                OnPropertyChanged(nameof(TotalAvailableGiftStock));
            }
        }
        private int? _totalGivenGiftStock;
        public int? TotalGivenGiftStock
        {
            get => _totalGivenGiftStock;
            set
            {
                _totalGivenGiftStock = value;
                OnPropertyChanged(nameof(TotalGivenGiftStock));
            }
        }

        private int? _todayTotalAvailableGiftStock;

        public int? TodayTotalAvailableGiftStock
        {
            get => _todayTotalAvailableGiftStock;
            set
            {
                _todayTotalAvailableGiftStock = value;
                OnPropertyChanged(nameof(TodayTotalAvailableGiftStock));
            }
        }

        private int? _todayGivenStock;

        public int? TodayGivenStock
        {
            get => _todayGivenStock;
            set
            {
                _todayGivenStock = value;
                OnPropertyChanged(nameof(TodayGivenStock));
            }
        }

        public Visibility CanInformationUserAuthorizedGiftsVisibility => State.GiftAuthorized ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// &amp;&amp; binds tighter than ||, and ?: covers the whole chain, so this is visible for
        /// Anonymous only when GiftImageAuthorization is set, and for Developer and Administrator
        /// regardless of it.
        /// </summary>
        public Visibility CanInformationUserAuthorizedGiftsImageVisibility => State.CurrentUserTokenInfo.Level == UserLevel.Anonymous && State.GiftImageAuthorization ||
                                                                              State.CurrentUserTokenInfo.Level == UserLevel.Developer ||
                                                                              State.CurrentUserTokenInfo.Level == UserLevel.Administrator ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// True for every user level except Anonymous.
        /// </summary>
        public bool CanInformationUserAuthorizedGiftsBoost => State.CurrentUserTokenInfo.Level != UserLevel.Anonymous;
        public GiftListModel()
        {
            Campaigns = new ObservableCollection<ObservableCampaign>();
            Gifts = new ObservableCollection<ObservableGift>();

            // The view is built over Gifts, so adding or removing gifts changes the view and,
            // through its CollectionChanged, the totals.
            SearchResults = new CollectionViewSource { Source = Gifts };
            // Items that are not gifts pass. A null search is treated as empty and matches every
            // name; otherwise the match is a case-insensitive substring, e.g. "pen" keeps
            // "Pencil".
            SearchResults.View.Filter = o => o is not ObservableGift current || (current.Name.IndexOf(GiftSearchString ?? "", StringComparison.CurrentCultureIgnoreCase) > -1);

            SearchResults.View.CollectionChanged += SearchResultsCollectionChanged;
        }

        private void SearchResultsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only gifts that pass the filter are counted, and ToArray takes one snapshot that all
            // the sums below use.
            var current = SearchResults.View?.OfType<ObservableGift>().ToArray();
            // With no visible gifts, every total is set to zero rather than left null.
            if (current is null || !current.Any())
            {
                TableInfoVisibility = Visibility.Collapsed;
                TotalGift = 0;
                TotalGiftStock = 0;
                TotalGivenGiftStock = 0;
                TotalAvailableGiftStock = 0;
                TodayTotalAvailableGiftStock = 0;
                TodayGivenStock = 0;
            }
            else
            {
                TotalGift = current.Length;
                // Null stock counts add as zero.
                TotalGiftStock = current.Select(x => x.StockCount ?? 0).DefaultIfEmpty().Sum();
                TotalGivenGiftStock = current.Select(x => x.GivenStock ?? 0).DefaultIfEmpty().Sum();
                // Null or negative available stock is skipped, e.g. values 5, -1 and null sum to
                // 5; DefaultIfEmpty yields 0 when none pass.
                TotalAvailableGiftStock = current.Where(x => x.AvailableStock >= 0).Select(x => x.AvailableStock ?? 0).DefaultIfEmpty().Sum();
                TodayTotalAvailableGiftStock = current.Where(x => x.TodayAvailableQuantity >= 0).Select(x => x.TodayAvailableQuantity ?? 0).DefaultIfEmpty().Sum();
                TodayGivenStock = current.Select(x => x.TodayGivenStock).Sum();
            }
        }

        public void OpenSelectedItemInNewTab()
        {
            // Does nothing without a selection or when State does not authorize gifts.
            if (SelectedGift is null || !State.GiftAuthorized)
                return;

            // Looks up an open sheet by the id generated for this gift and creates a new GiftSheet
            // only when none is found.
            var sheet = NavigationManager.GetSheet(GiftSheet.GenerateSheetId(SelectedGift)) ?? new GiftSheet(SelectedGift);
            NavigationManager.GetActiveScreen().SetActiveSheet(sheet);
        }
    }
}
