/*
 * Shows the shops for the model's transaction type, wraps each as an ObservableShop, and filters
 * them by board name as the search string changes. LoadShopList is the central refresh path: it
 * runs on sheet focus, after imports and deletes, after a failed limit edit and after a
 * sector-wide save. It also subscribes to each fetched shop, so an edited daily receipt limit is
 * sent straight to the server. The model's PropertyChanged handler rebuilds SearchResults and
 * preselects the first match, and search box keys open, create or move the selection. A queue of
 * flags is shared between that handler and the Enter key path, which waits for the queue to drain
 * before opening the selected shop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Apollo.Annotations;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens;
using Models;
using ApolloServiceProxy;
using Extensions = Apollo.Extensions;

namespace Apollo.Windows.Main.Screens.Shops.Sheets
{
    public partial class ShopListSheet : ISavable
    {
        #region Fields
        /// <summary>
        /// Shared with the bindings as the DataContext; holds the search string, the cached full
        /// list, the filtered results and the selection that the handlers below read and write.
        /// </summary>
        private readonly ShopListModel _shopListModel;
        /// <summary>
        /// Used only as a flag store. OnShopListModelPropertyChanged dequeues one entry on any
        /// model property change and enqueues one on a SearchString change, and the Enter key
        /// handler waits until it is empty.
        /// </summary>
        [NotNull]
        private readonly ConcurrentQueue<bool> _isLoading = new ConcurrentQueue<bool>();
        #endregion

        #region Constructor
        public ShopListSheet(ShopListModel shopListModel)
        {
            _shopListModel = shopListModel;
            SheetName = LocalizationService.Globalization.Translate("List")?.ToUpper();
            SheetId = Constants.ShopListTabIdentifier;
            IsClosable = false;
            // The sector-wide receipt limit command is wired here for every transaction type,
            // before the early return that limits the Excel actions to Normal.
            _shopListModel.MaximumNumberOfReceiptsInADayToApplySectorCommand = new RelayCommand<object>(async (_) => await OpenMaxNumberOfReceiptForSectorModal());

            InitializeComponent();
            SetEventListeners();
            
            // Sheets for any other transaction type return here and get neither the Excel import
            // action nor the Excel export action.
            if (_shopListModel.TransactionType != TransactionType.Normal) return;
            ExtraActions.Add(new ExtraAction
            {
                IconText = "\xf257",
                ActionName = LocalizationService.Globalization.Translate("ExcelImport"),
                ClickCommand = new RelayCommand<object>(_ =>
                {
                    // Built only for its side effects, with a null first argument and LoadShopList
                    // as the callback so the list can refresh; the drop handler uses the
                    // three-argument form with the dropped file's path.
                    new ExcelImporterHelper<Models.Shop>(null, LoadShopList);
                })
            });
            ExtraActions.Add(new ExtraAction
            {
                IconText = "\xf258",
                ActionName = LocalizationService.Globalization.Translate("ExportToExcel"),
                ClickCommand = new RelayCommand<object>(_ =>
                {
                    // Prefilled with the signed-in user's email. The modal below edits this
                    // object's Email, which the Send callback reads back.
                    Models.User model = new Models.User
                    {
                        Email = State.CurrentUserTokenInfo.Email
                    };
                    // A single text box bound by name to the Email property of the model above.
                    CustomModelContentItem[] contentItems = new CustomModelContentItem[] {new CustomModelContentItem("Email", CustomModelContentItemType.TextBox, null, null, 0)};
                    var contentPanel = CustomModalContentFactory<Models.User>.Create(model, contentItems);
                    AlertManager.ShowAlert(268, LocalizationService.Globalization.Translate("ExportToExcel"), contentPanel,
                        LocalizationService.Globalization.Translate("Cancel"), LocalizationService.Globalization.Translate("Send"),
                        _ => { }, async _ =>
                        {
                            string email = model.Email;
                            
                            // A null or empty result means every address passed; any other text is
                            // shown under the validation error and nothing is sent.
                            string mailError = RecipientEMailsValidator.ValidateEMails(email);
                
                            if (!string.IsNullOrEmpty(mailError))
                            {
                                AlertManager.ShowAlert(0, LocalizationService.Globalization.Translate("EMailValidationError"), LocalizationService.Globalization.Translate("CheckMailAddresses") + Environment.NewLine + Environment.NewLine + mailError,
                                    LocalizationService.Globalization.Translate("Close"), _ => { });
                                return;
                            }
                            
                            // Used as the default for any status other than NotFound and Accepted,
                            // including other success codes such as 200.
                            string resultMsg = LocalizationService.Globalization.Translate("AnErrorOccurred");
                            var resultApi = await Report.ShopExcelReport(email);
                            switch (resultApi.StatusCode)
                            {
                                case HttpStatusCode.NotFound:
                                    resultMsg = LocalizationService.Globalization.Translate("NotFoundGiftImages");
                                    break;
                                case HttpStatusCode.Accepted:
                                    resultMsg = LocalizationService.Globalization.Translate("ActionWasTaken");
                                    break;
                            }

                            AlertManager.ShowAlert(174, LocalizationService.Globalization.Translate("Message"),
                                resultMsg, LocalizationService.Globalization.Translate("Ok"), _ => { });
                        });
                })
            });
        }
        #endregion

        #region IContainer implementations

        /// <summary>
        /// Each focus refetches from the server when the search string is blank, or only refilters
        /// the cached list when it is not.
        /// </summary>
        public override void OnFocusSheet()
        {
            LoadShopList();
        }

        #endregion

        #region ISavable implementations
        public string IconText
        {
            // The setter below discards any assigned value, so the action button always shows the
            // add-new text.
            get => PublicBase.ActionButtonTextAddNew;
            set { }
        }

        /// <summary>
        /// Opens an empty ShopSheet for the same transaction type; the Enter key on an empty search
        /// box also lands here when no shop is selected.
        /// </summary>
        public void OnSaveClick()
        {
            NavigationManager.GetActiveScreen()?.SetActiveSheet<ShopSheet>(new ShopSheet(_shopListModel.TransactionType));
        }
        #endregion

        #region Methods
        /// <summary>
        /// A shop stays in the filtered list when the ComparableSituation form of the search string
        /// occurs anywhere in the ComparableSituation form of its board name, compared ordinally.
        /// Only the blank-search branch goes to the server.
        /// </summary>
        private async void LoadShopList()
        {
            // Reset first, so SearchResults is an empty collection while the server fetch below is
            // awaited.
            _shopListModel.SearchResults = new ObservableCollection<ObservableShop>();
            if (!string.IsNullOrWhiteSpace(_shopListModel.SearchString))
            {
                _shopListModel.SearchResults =
                    new ObservableCollection<ObservableShop>(_shopListModel.ShopListResults.Where(q =>
                        Extensions.ComparableSituation(q.BoardName).IndexOf(Extensions.ComparableSituation(_shopListModel.SearchString), StringComparison.Ordinal) != -1).ToList());
            }
            else
            {
                _shopListModel.ShopListResults = await GetPagedList();
                // Both properties now refer to the same collection instance.
                _shopListModel.SearchResults = _shopListModel.ShopListResults;
                foreach (var item in _shopListModel.ShopListResults)
                {
                    // Subscriptions are added only to freshly fetched shops. The filtering branch
                    // reuses shops that were already subscribed by an earlier fetch.
                    item.PropertyChanged += ObservableShop_PropertyChanged;
                }
            }

            DataContext = _shopListModel;
        }

        /// <summary>
        /// Only a change to MaximumNumberOfReceiptsInADay is acted on. It sends a one-entry update
        /// keyed by the shop's board name, so each edit to the limit causes its own request.
        /// </summary>
        async void ObservableShop_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            var model = (ObservableShop) sender;
            switch (e.PropertyName)
            {
                case "MaximumNumberOfReceiptsInADay":
                    var apiResult = await ApolloServiceProxy.Shop.Update(model.BoardName, new Dictionary<string, Object>
                    {
                        {"MaximumNumberOfReceiptsInADay", model.MaximumNumberOfReceiptsInADay}
                    });
                    if (apiResult.IsSuccessStatusCode)
                    {
                        // Called only after the server accepted the new value.
                        model.AcceptChanges();
                        AlertManager.ShowAlert(297, LocalizationService.Globalization.Translate("Information"), LocalizationService.Globalization.Translate("SavingIsSuccessful"),
                            LocalizationService.Globalization.Translate("Ok"), _ => { });
                    }
                    else
                    {
                        AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Error"), LocalizationService.Globalization.Translate("AnErrorOccurred"), LocalizationService.Globalization.Translate("Ok"), _ => { });
                        // On failure the search is cleared and the list is reloaded from the server,
                        // so the grid goes back to the stored value instead of keeping the rejected edit.
                        _shopListModel.SearchString = string.Empty;
                        LoadShopList();
                    }

                    break;
            }

        }

        /// <summary>
        /// Returns null only when there is no model. A failed request or a null payload gives an
        /// empty collection instead, so callers can enumerate the result.
        /// </summary>
        private async Task<ObservableCollection<ObservableShop>> GetPagedList()
        {
            if (_shopListModel == null) return null;
            // The activeness filter is All, so passive shops are listed too. The transaction type
            // enum is sent as its integer value.
            var result = await Function.Waiter(() => ApolloServiceProxy.Shop.GetList(ActivenessFilter.All, (int)_shopListModel.TransactionType), ShopListView);
            if (!result.IsSuccessStatusCode || result.Result == null) return new ObservableCollection<ObservableShop>();
            var observableShops = result.Result.Select(x => new ObservableShop(x)).ToList();
            return new ObservableCollection<ObservableShop>(observableShops ?? Enumerable.Empty<ObservableShop>());
        }

        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        { //Sag tus menu aciliyor
            TextBlock tb = sender as TextBlock;
            ContextMenu cm = tb?.ContextMenu;
            if (cm == null) return;
            // Anchoring to the clicked TextBlock makes the context menu open at that row on a left
            // click.
            cm.PlacementTarget = (UIElement)sender;
            cm.IsOpen = true;
        }

        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            // The chained assignment sets the model's selection and also captures the row for the
            // confirm callback below.
            var item = _shopListModel.SelectedShop = (ObservableShop) ((MenuItem) sender).DataContext;
            AlertManager.ShowAlert(176,
                LocalizationService.Globalization.Translate("Warning"),
                LocalizationService.Globalization.Translate("AreYouSureDelete"),
                LocalizationService.Globalization.Translate("Delete"),
                LocalizationService.Globalization.Translate("Cancel"),
                async o =>
                {
                    // The board name is the key that the service uses for both deletes and
                    // updates.
                    var actionResult = await ApolloServiceProxy.Shop.Delete(item.BoardName);
                    if (actionResult.HasError)
                        AlertManager.ShowAlert(-1,
                            LocalizationService.Globalization.Translate("Warning"),
                            $"{LocalizationService.Globalization.Translate("AnErrorOccurred")},{LocalizationService.Globalization.Translate("TryAgainLater")}",
                            LocalizationService.Globalization.Translate("Ok"),
                            a => { a.Close(); });
                    // Reloads after both success and failure, so the grid reflects whatever the
                    // server now holds.
                    LoadShopList();
                },
                c => { c.Close(); }, true);
        }

        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            var item = (MenuItem) sender;
            _shopListModel.SelectedShop = (ObservableShop) item.DataContext;
            _shopListModel.OpenSelectedItemInNewTab();
        }

        private async void OnMakePassiveClick(object sender, RoutedEventArgs e)
        {
            var item = (MenuItem) sender;
            
            _shopListModel.SelectedShop = (ObservableShop) item.DataContext;
            var activateShop = !_shopListModel.SelectedShop.IsActive;
            // The menu header is changed before the request is sent, whatever its outcome.
            item.Header = activateShop ? LocalizationService.Globalization.Translate("ToPassive") : LocalizationService.Globalization.Translate("ToActive");
            
            var apiResult = await ApolloServiceProxy.Shop.Update(_shopListModel.SelectedShop.BoardName, new Dictionary<string, Object>
            {
                {"IsActive", activateShop}
            });
            if (apiResult.IsSuccessStatusCode)
            {
                // The local IsActive flag changes only when the server accepted the update.
                _shopListModel.SelectedShop.IsActive = activateShop;
            }
        }

        private void ShopListViewOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                _shopListModel.OpenSelectedItemInNewTab();
            }
        }

        private void ShopListViewOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _shopListModel.OpenSelectedItemInNewTab();
        }

        private async void SearchBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            switch (e.Key)
            {
                case Key.Enter:
                    // Enter on a blank search box reopens the last selected shop in a ShopSheet,
                    // or starts a new shop when nothing is selected.
                    if (tb != null && string.IsNullOrWhiteSpace(tb.Text))
                    {
                        var lastShop = _shopListModel?.SelectedShop;
                        if (lastShop != null)
                        {
                            NavigationManager.SetActiveSheet<ShopSheet>(new ShopSheet(lastShop));
                        }
                        else
                        {
                            OnSaveClick();
                        }

                        return;
                    }
                    // Polls every 100 ms on a background thread, so the UI thread stays free while
                    // the queued flags drain; then the selected shop is opened and the box is
                    // cleared.
                    await Task.Run(() =>
                    {
                        // Dolma zamani bekleyir
                       while (!_isLoading.IsEmpty)
                        {
                            Thread.Sleep(100);
                        }
                    });
                    _shopListModel.OpenSelectedItemInNewTab();
                    if (tb != null) tb.Text = string.Empty;
                    break;
                // Up and Down are handled only when the cached full list exists and has at least
                // one shop.
                case Key.Up when _shopListModel.ShopListResults != null && _shopListModel.ShopListResults.Any():
                case Key.Down when _shopListModel.ShopListResults != null && _shopListModel.ShopListResults.Any():
                    {
                        int index = ShopListView.SelectedIndex;
                        switch (e.Key)
                        {
                            case Key.Up:
                                index--;
                                break;
                            case Key.Down:
                                index++;
                                break;
                        }

                        // The index wraps around using the count of ShopListResults. With 5 shops,
                        // Up from index 0 gives -1, which becomes 4. Down from 4 gives 5, which
                        // becomes 0. With no selection (-1), Down gives 0.
                        int count = _shopListModel.ShopListResults.Count;
                        if (index < 0)
                        {
                            index = count - 1;
                        }
                        else if (index >= count)
                        {
                            index = 0;
                        }

                        ShopListView.SelectedIndex = index;
                        // SelectedItem can still be null after setting the index, so the scroll is
                        // guarded.
                        if (ShopListView.SelectedItem != null)
                        {
                            ShopListView.ScrollIntoView(ShopListView.SelectedItem);
                        }

                        break;
                    }
            }
        }

        #endregion
        
        #region Event Listeners
        private void SetEventListeners()
        {
            // The model subscription is made once per sheet instance, in the constructor.
            _shopListModel.PropertyChanged += OnShopListModelPropertyChanged;
            Loaded += (s, e) =>
            {
                SearchBox.Focus();
            };
            IsVisibleChanged += (s, e) =>
            {
                if (Visibility == Visibility.Visible)
                {
                    // Focus is queued at Render priority instead of being set inside the
                    // visibility change itself.
                    Dispatcher?.BeginInvoke(new Action(() =>
                    {
                        SearchBox?.Focus();
                    }), DispatcherPriority.Render);
                }
            };
        }
        #endregion
        
        #region Private event handlers

        private void OnShopListModelPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Runs for every property name, before the sender type check.
            _isLoading.TryDequeue(out var _);
            
            if (!(sender is ShopListModel model)) return;
            switch (e.PropertyName)
            {
                case "SearchString":
                    if (string.IsNullOrWhiteSpace(model.SearchString))
                    {
                        model.SearchResults = _shopListModel.SearchResults;
                    }
                    _isLoading.Enqueue(true);
                    
                    if (string.IsNullOrWhiteSpace(model.SearchString))
                    {
                        // A blank search restores the full cached list without a server round
                        // trip.
                        model.SearchResults = _shopListModel.ShopListResults;
                        break;
                    }
                    // Uses the same board-name match as LoadShopList, so both paths give the same
                    // result for the same search string.
                    var filteredShopList = _shopListModel.ShopListResults.Where(x =>
                        Extensions.ComparableSituation(x.BoardName).IndexOf(
                            Extensions.ComparableSituation(model.SearchString),
                            StringComparison.Ordinal) != -1).ToList();
                    model.SearchResults = new ObservableCollection<ObservableShop>(filteredShopList);
                    if (filteredShopList.Any())
                    {
                        // The first match becomes both the model's selection and the list's
                        // selected index, so Enter opens it.
                        model.SelectedShop = filteredShopList.FirstOrDefault();
                        ShopListView.SelectedIndex = 0;
                    }
                    
                    break;
            }
        }
        #endregion
        
        private void ShopListView_OnDrop(object sender, DragEventArgs e)
        {
            // Drops that carry no file list, or an empty one, are ignored. Only the first dropped
            // file is passed to the importer.
            if (!(e.Data.GetData(DataFormats.FileDrop) is string[] files)|| !files.Any())
                return;
            
            new ExcelImporterHelper<Models.Shop>(files[0], null, LoadShopList);
        }
        
        /// <summary>
        /// "12" gives 12. Null, empty or non-numeric text such as "abc" gives null, because
        /// int.TryParse fails on all of them.
        /// </summary>
        public static int? ToNullableInt(string s)
        {
            if (int.TryParse(s, out var i)) return i;
            return null;
        }
   
        private async Task OpenMaxNumberOfReceiptForSectorModal()
        {
            var mainPanel = new StackPanel();

            // Cleared first so that the LoadShopList call after saving refetches from the server
            // instead of only refiltering.
            _shopListModel.SearchString = string.Empty;

            var maximumNumberOfReceiptsInADayMbox = new MaterialBox { Header = LocalizationService.Globalization.Translate("MaximumNumberOfReceiptsInADay") };
            var dic = Dictionaries.Instance;
            var maximumNumberOfReceiptsInADayComboBox = new ComboBox
            {
                ItemsSource = dic.MaximumNumberOfReceiptsInADayValues,
                DisplayMemberPath = "Key",
                SelectedValuePath = "Value",
                SelectedValue = null
            };
            maximumNumberOfReceiptsInADayMbox.Content = maximumNumberOfReceiptsInADayComboBox;
            mainPanel.Children.Add(maximumNumberOfReceiptsInADayMbox);

            var sectorMbox = new MaterialBox { Header = LocalizationService.Globalization.Translate("Sector") };
            var sectorApiResult = await ApolloServiceProxy.Sector.GetList();
            // The "All" entry maps to null, so choosing it sends a null sector to the service.
            var sectorDic = new Dictionary<string, string>{ { LocalizationService.Globalization.Translate("All"), null } };
            // Each sector name is used as both its display key and its value. When the result is
            // null, only "All" is offered.
            sectorApiResult.Result?.ToList().ForEach(x => sectorDic.Add(x.Name, x.Name));
            var sectorComboBox = new ComboBox
            {
                ItemsSource = sectorDic,
                DisplayMemberPath = "Key",
                SelectedValuePath = "Value",
                SelectedValue = null
            };
            sectorMbox.Content = sectorComboBox;
            mainPanel.Children.Add(sectorMbox);

            AlertManager.ShowAlert(298, LocalizationService.Globalization.Translate("SaveAll"), mainPanel, LocalizationService.Globalization.Translate("Cancel"),
                LocalizationService.Globalization.Translate("Save"),
                _ => { }, async _ =>
                {
                    // An unselected limit gives null through ToNullableInt, and an unselected
                    // sector gives null as well.
                    ApiResult<bool> result = await Function.Waiter(() => ApolloServiceProxy.Sector.SetMaxNumberOfReceiptsInADayBySector(
                        sectorComboBox.SelectedValue?.ToString(),
                        ToNullableInt(maximumNumberOfReceiptsInADayComboBox.SelectedValue?.ToString())), ShopListView);
                    if (!result.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Error"),
                            LocalizationService.Globalization.Translate("AnErrorOccurred"), LocalizationService.Globalization.Translate("Ok"), _ => { });
                        return;
                    }
                    AlertManager.ShowAlert(297, LocalizationService.Globalization.Translate("Information"),
                        LocalizationService.Globalization.Translate("SavingIsSuccessful"), LocalizationService.Globalization.Translate("Ok"), _ => { });
                    LoadShopList();
                });
        }
    }
}
