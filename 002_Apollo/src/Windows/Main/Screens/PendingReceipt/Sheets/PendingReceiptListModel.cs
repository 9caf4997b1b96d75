/*
 * Holds the bindable state behind the pending-receipt list sheet: the search text and results,
 * totals derived from the results, the shop list and the selected shop, reject reasons, rejected
 * receipts and the commands the view binds to. Most setters store the value and raise a change
 * notification. The SearchResults setter also recomputes the count and amount totals and refreshes
 * the derived table-info visibility, so bindings on those stay in step with each new result set.
 */
using Apollo.NavigationBases;
using Apollo.Observables;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Apollo.Windows.Main.Screens.PendingReceipt.Sheets
{
    public class PendingReceiptListModel : Observable, IListableModel
    {

        private string _pendingReceiptSearchString;
        /// <summary>
        /// Plain auto-property: replacing this list raises no change notification, unlike the
        /// search results.
        /// </summary>
        public IList<ObservablePendingReceipt> PendingReceipts { get; set; }
        public string PendingReceiptSearchString
        {
            get { return _pendingReceiptSearchString; }
            set
            {
                _pendingReceiptSearchString = value;
                OnPropertyChanged(nameof(PendingReceiptSearchString));
            }
        }

        private IList<ObservablePendingReceipt> _searchResults;
        public IList<ObservablePendingReceipt> SearchResults
        {
            get { return _searchResults; }
            set
            {
                _searchResults = value;
                // The assigned list must not be null, because Count is read from it straight away.
                // The count and total are set through their own setters, so each raises its own
                // notification.
                NumberOfPendingReceipt = _searchResults.Count;
                // Adds up the receipt amounts, and an empty result gives 0. For example, amounts
                // 10.5 and 4.5 give a count of 2 and a total of 15.0.
                TotalPendingReceiptAmount = _searchResults.Select(x => x.Amount).DefaultIfEmpty(0).Sum();

                // TableInfoVisibility has no backing field or setter, so it is announced here;
                // without this its bindings would keep the visibility of the previous results.
                OnPropertyChanged(nameof(TableInfoVisibility));
                OnPropertyChanged(nameof(SearchResults));
            }
        }
        public ObservableCollection<ObservablePendingReceipt> CurrentPendingReceipts { get; set; }
        /// <summary>
        /// Visible only when results exist and hold at least one receipt; null and empty results
        /// both collapse the table info.
        /// </summary>
        public Visibility TableInfoVisibility => SearchResults != null && SearchResults.Any() ? Visibility.Visible : Visibility.Collapsed;

        private int? _numberOfPendingReceipt;
        public int? NumberOfPendingReceipt
        {
            get { return _numberOfPendingReceipt; }
            set
            {
                _numberOfPendingReceipt = value;
                OnPropertyChanged(nameof(NumberOfPendingReceipt));
            }
        }

        private decimal _totalPendingReceiptAmount;
        public decimal TotalPendingReceiptAmount
        {
            get { return _totalPendingReceiptAmount; }
            set
            {
                _totalPendingReceiptAmount = value;
                OnPropertyChanged(nameof(TotalPendingReceiptAmount));
            }
        }

        public ICommand ReceiptDetailClickCommand { get; set; }
        public ICommand RejectedReceiptDetailClickCommand { get; set; }
        public ICommand GoToMemberClickCommand { get; set; }



        private bool _isShopsLoaded;

        public bool IsShopsLoaded
        {
            get { return _isShopsLoaded; }
            set
            {
                _isShopsLoaded = value;
                OnPropertyChanged(nameof(IsShopsLoaded));
            }
        }


        private IList<ObservableShop> _shops;
        /// <summary>
        /// Starts at today's midnight when the model is created; nothing in this class updates it.
        /// </summary>
        public DateTime LastShopReceiveTime { get; set; } = DateTime.Today;
        public IList<ObservableShop> Shops
        {
            get { return _shops; }
            set
            {
                _shops = value;
                OnPropertyChanged(nameof(Shops));
            }
        }


        private ObservableShop _selectedReceiptShop;
        public ObservableShop SelectedReceiptShop
        {
            get { return _selectedReceiptShop; }
            set
            {
                _selectedReceiptShop = value;
                OnPropertyChanged(nameof(SelectedReceiptShop));
            }
        }

        private ObservableCollection<string> _receiptRejectReasons;
        public ObservableCollection<string> ReceiptRejectReasons
        {
            get { return _receiptRejectReasons; }
            set
            {
                _receiptRejectReasons = value;
                OnPropertyChanged(nameof(ReceiptRejectReasons));
            }
        }
        public string LatestApprove { get; set; }

        /// <summary>
        /// Setting a new paged collection raises a notification, but changes inside the existing
        /// collection are left to the collection itself.
        /// </summary>
        private ObservablePagedCollection<ObservablePendingReceipt> _rejectedPendingReceipts;
        public ObservablePagedCollection<ObservablePendingReceipt> RejectedPendingReceipts
        {
            get { return _rejectedPendingReceipts; }
            set
            {
                _rejectedPendingReceipts = value;
                OnPropertyChanged(nameof(RejectedPendingReceipts));
            }
        }

        public void OpenSelectedItemInNewTab()
        {
        }
    }

}
