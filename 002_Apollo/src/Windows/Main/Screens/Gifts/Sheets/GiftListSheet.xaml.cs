/*
 * Shows the gifts of one campaign picked from a campaign list, and lets users create, import,
 * export, activate, rate, re-image and delete those gifts. LoadFirstData fetches and sorts the
 * campaigns and restores the previous selection by id. Any change to the model's SelectedCampaign
 * goes through the listener set in SetEventListeners to GiftLoader, which refills the gift
 * collection. Row edits send partial field dictionaries to the gift service, show the save
 * animation, and most of them reload the gifts afterwards. The Excel and image actions exist only
 * for gift-authorised users, and the search box drives keyboard selection and opening of gifts.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.Annotations;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.User_Controls;
using ApolloServiceProxy;
using Models;

namespace Apollo.Windows.Main.Screens.Gifts.Sheets
{
    /// <summary>
    /// Interaction logic for GiftListSheet.xaml
    /// </summary>
    public partial class GiftListSheet : ISavable
    {
        /// <summary>
        /// Shared view model and DataContext of the sheet; every handler reads the current campaign
        /// and gift selection from it rather than from the controls.
        /// </summary>
        private readonly GiftListModel _giftListModel;

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// The Enter handler polls this queue every 100 ms and waits until it is empty before
        /// opening the selected gift.
        /// </summary>
        private readonly ConcurrentQueue<bool> _isLoading = new ConcurrentQueue<bool>();

        public GiftListSheet()
        {
            _giftListModel = new GiftListModel();
            SheetName = LocalizationService.Globalization.Translate("List").ToUpper();
            SheetId = Constants.GiftListTabIdentifier;
            IsClosable = false;
            // Runs before InitializeComponent because it only fills ExtraActions; the XAML
            // controls are touched later, inside the command lambdas, when a user clicks.
            InitExtraAction();
            InitializeComponent();
            DataContext = _giftListModel;

            // Must come after InitializeComponent, since the listeners reference SearchBox, which
            // exists only once the XAML is loaded.
            SetEventListeners();
        }

        /// <summary>
        /// Geçerli Token'a işlem aksiyonlarını ekler
        /// </summary>
        private void InitExtraAction()
        {
            // Without gift authorisation none of the three extra actions is added.
            if (!State.GiftAuthorized)
                return;

            ExtraActions.Add(new ExtraAction()
            {
                IconText = "\uF2A6",
                ActionName = LocalizationService.Globalization.Translate("ExcelReport"),
                ClickCommand = new RelayCommand<object>((o =>
                {
                    // The dialog body is built in code: a MaterialBox header wrapping a textbox
                    // prefilled with the signed-in user's email, which the positive action reads
                    // back.
                    var stpEMailContainer = new StackPanel();
                    var mtxRecipientEMails = new MaterialBox
                    {
                        Header = LocalizationService.Globalization.Translate("RecipientEMails"),
                    };
                    var txtRecipientEMails = new TextBox() { Height = 68, Text = State.CurrentUserTokenInfo.Email };
                    mtxRecipientEMails.Content = txtRecipientEMails;
                    stpEMailContainer.Children.Add(mtxRecipientEMails);
                    AlertManager.ShowAlert
                    (
                        code: 169,
                        headerText: LocalizationService.Globalization.Translate("ExcelReport"),
                        details: stpEMailContainer,
                        negativeActionName: LocalizationService.Globalization.Translate("Cancel"),
                        positiveActionName: LocalizationService.Globalization.Translate("Send"),
                        negativeAction: c => { },
                        positiveAction: async c =>
                        {
                            // A blank field is rejected before validation, so the report request
                            // is never sent with no recipients.
                            if (string.IsNullOrWhiteSpace(txtRecipientEMails.Text))
                            {
                                AlertManager.ShowAlert
                                (
                                    code: 170,
                                    headerText: LocalizationService.Globalization.Translate("Error"),
                                    details: LocalizationService.Globalization.Translate("MissingOrIncorrectData"),
                                    actionName: LocalizationService.Globalization.Translate("Close"),
                                    action: (s) => { }
                                );
                                return;
                            }

                            // A non-empty validator result counts as failure, and its text is
                            // shown beneath the CheckMailAddresses message so the user sees which
                            // addresses failed.
                            var parseResult = RecipientEMailsValidator.ValidateEMails(txtRecipientEMails.Text);
                            if (!string.IsNullOrEmpty(parseResult))
                            {
                                AlertManager.ShowAlert
                                (
                                    code: 0,
                                    headerText: LocalizationService.Globalization.Translate("EMailValidationError"),
                                    details: LocalizationService.Globalization.Translate("CheckMailAddresses") + System.Environment.NewLine + System.Environment.NewLine + parseResult,
                                    actionName: LocalizationService.Globalization.Translate("Close"),
                                    action: (s) => { }
                                );
                                return;
                            }

                            try
                            {
                                // Needs a selected campaign, because its Id names the campaign to
                                // report on; the raw textbox text is passed as the recipient list.
                                var response = await Report.GiftToExcelReport(_giftListModel.SelectedCampaign.Id, txtRecipientEMails.Text);
                                #region Result Actions

                                // Only 202 Accepted gets the ActionWasTaken message and 208
                                // AlreadyReported gets ProgressAlreadyExists; every other status,
                                // 200 included, falls to the error branch.
                                if (response.StatusCode == HttpStatusCode.Accepted)
                                {
                                    AlertManager.ShowAlert
                                    (
                                        code: 171,
                                        headerText: LocalizationService.Globalization.Translate("Information"),
                                        details: LocalizationService.Globalization.Translate("ActionWasTaken"),
                                        actionName: LocalizationService.Globalization.Translate("Close"),
                                        action: p => { }
                                    );
                                }
                                else if (response.StatusCode == HttpStatusCode.AlreadyReported)
                                {
                                    AlertManager.ShowAlert
                                    (
                                        code: 119,
                                        headerText: LocalizationService.Globalization.Translate("Information"),
                                        details: LocalizationService.Globalization.Translate("ProgressAlreadyExists"),
                                        actionName: LocalizationService.Globalization.Translate("Close"),
                                        action: p => { }
                                    );
                                }
                                else
                                {
                                    AlertManager.ShowAlert
                                    (
                                        code: 172,
                                        headerText: LocalizationService.Globalization.Translate("Error"),
                                        details: LocalizationService.Globalization.Translate("UnableToProcess") + " " + LocalizationService.Globalization.Translate("CheckMailAddresses"),
                                        actionName: LocalizationService.Globalization.Translate("Close"),
                                        action: p => { }
                                    );
                                }
                                #endregion
                            }
                            finally
                            {
                                // Runs whether the request returned or threw, so the main window's
                                // loading indicator is hidden on both paths.
                                App.GetMainWindow().HideLoading();
                            }
                        }
                    );
                }))
            });

            ExtraActions.Add(new ExtraAction()
            {
                IconText = "\uF258",
                ActionName = LocalizationService.Globalization.Translate("ExcelImport"),
                ClickCommand = new RelayCommand<object>((o =>
                {
                    // Excel import is refused outright for Points campaigns, whatever their gift
                    // count, unlike ShowNewGiftTab, which refuses only when a gift already exists.
                    if (_giftListModel.SelectedCampaign.Type == (int)CampaignType.Points)
                    {
                        AlertManager.ShowAlert
                        (
                            code: 173,
                            headerText: LocalizationService.Globalization.Translate("Error"),
                            details: LocalizationService.Globalization.Translate("OnlyOneGift"),
                            actionName: LocalizationService.Globalization.Translate("Ok"),
                            action: (s) => { }
                        );
                        return;
                    }
                    
                    // For Boost campaigns each imported gift gets the campaign id and Points
                    // forced to 1; LoadFirstData is the importer's second argument and reloads the
                    // campaigns.
                    if (_giftListModel.SelectedCampaign.Type == (int)CampaignType.BoostCampaign)
                    {
                        new ExcelImporterHelper<Models.Gift>(action: g =>
                        {
                            g.CampaignId = _giftListModel.SelectedCampaign.Id;
                            g.Points = 1;
                        }, LoadFirstData);
                        return;
                    }
                    
                    // For all other campaign types only the campaign id is stamped on each
                    // imported gift, and the Points values from the file are kept.
                    new ExcelImporterHelper<Models.Gift>(action: g =>
                    {
                        g.CampaignId = _giftListModel.SelectedCampaign.Id;
                    }, LoadFirstData);
                }))
            });

            ExtraActions.Add(new ExtraAction()
            {
                IconText = "\uF257",
                ActionName = LocalizationService.Globalization.Translate("ExportGiftImages"),
                ClickCommand = new RelayCommand<object>((o =>
                {
                    // The dialog is generated from a User object whose Email is the only content
                    // item; the positive action reads the address back from user.Email rather than
                    // from a control.
                    var user = new Models.User { Email = State.CurrentUserTokenInfo.Email };
                    var stpEMailContainer = CustomModalContentFactory<Models.User>.Create(user, new[] { new CustomModelContentItem(nameof(user.Email), CustomModelContentItemType.TextBox) });
                    AlertManager.ShowAlert
                    (
                        code: 169,
                        headerText: LocalizationService.Globalization.Translate("ExcelReport"),
                        details: stpEMailContainer,
                        negativeActionName: LocalizationService.Globalization.Translate("Cancel"),
                        positiveActionName: LocalizationService.Globalization.Translate("Send"),
                        negativeAction: c => { },
                        positiveAction: async c =>
                        {
                            // There is no separate blank check here; the validator's result alone
                            // decides whether the request is sent.
                            var emails = user.Email;
                            var parseResult = RecipientEMailsValidator.ValidateEMails(emails);
                            if (!string.IsNullOrEmpty(parseResult))
                            {
                                AlertManager.ShowAlert
                                (
                                    code: 0,
                                    headerText: LocalizationService.Globalization.Translate("EMailValidationError"),
                                    details: LocalizationService.Globalization.Translate("CheckMailAddresses") + System.Environment.NewLine + System.Environment.NewLine + parseResult,
                                    actionName: LocalizationService.Globalization.Translate("Close"),
                                    action: (s) => { }
                                );
                                return;
                            }

                            // The error text is the default; only Accepted and NotFound replace
                            // it, so any other status shows AnErrorOccurred.
                            var resultMsg = LocalizationService.Globalization.Translate("AnErrorOccurred");
                            var response = await ApolloServiceProxy.Gift.DownloadImages(_giftListModel.SelectedCampaign.Id, emails);
                            switch (response.StatusCode)
                            {
                                case HttpStatusCode.Accepted:
                                    resultMsg = LocalizationService.Globalization.Translate("ActionWasTaken");
                                    break;
                                case HttpStatusCode.NotFound:
                                    resultMsg = LocalizationService.Globalization.Translate("NotFoundGiftImages");
                                    break;
                            }

                            AlertManager.ShowAlert
                            (
                                code: 174,
                                headerText: LocalizationService.Globalization.Translate("Message"),
                                details: resultMsg,
                                actionName: LocalizationService.Globalization.Translate("Ok"),
                                action: x => { }
                            );
                        }
                    );
                }))
            });
        }

        /// <summary>
        /// Always returns the add-new glyph from PublicBase; the empty setter discards assigned
        /// values.
        /// </summary>
        public string IconText
        {
            get => PublicBase.ActionButtonTextAddNew;
            set { }
        }

        /// <summary>
        /// The first activation of the screen skips the reload; every later activation refetches
        /// the campaigns.
        /// </summary>
        public override void OnFocusScreen(bool isFirstActivation)
        {
            if (!isFirstActivation)
                LoadFirstData();
        }

        /// <summary>
        /// Each time the sheet gets focus, the campaign list is refetched and the selection
        /// restored by id.
        /// </summary>
        public override void OnFocusSheet()
        {
            LoadFirstData();
        }

        /// <summary>
        /// The save button of ISavable opens an empty gift sheet for the selected campaign instead
        /// of saving anything.
        /// </summary>
        public void OnSaveClick()
        {
            ShowNewGiftTab();
        }

        #region Actions

        /// <summary>
        /// Does nothing without gift authorisation or without a selected campaign, since the new
        /// sheet needs that campaign's Id.
        /// </summary>
        private void ShowNewGiftTab()
        {
            if (!State.GiftAuthorized || _giftListModel.SelectedCampaign == null)
                return;

            // A Points campaign may hold only one gift: with one gift already listed the alert is
            // shown; with zero gifts the new sheet opens.
            if (_giftListModel.SelectedCampaign.Type == (int)CampaignType.Points &&
                _giftListModel.Gifts.Count > 0)
            {
                AlertManager.ShowAlert
                (
                    code: 173,
                    headerText: LocalizationService.Globalization.Translate("Error"),
                    details: LocalizationService.Globalization.Translate("OnlyOneGift"),
                    actionName: LocalizationService.Globalization.Translate("Ok"),
                    action: (s) => { }
                );
                return;
            }

            NavigationManager.SetActiveSheet<GiftSheet>(new GiftSheet(_giftListModel.SelectedCampaign.Id));
        }

        /// <summary>
        /// Clears the grid first, so a failed request leaves it empty instead of showing the
        /// previous campaign's gifts.
        /// </summary>
        private async Task GiftLoader([NotNull] Observables.ObservableCampaign selectedCampaign)
        {
            _giftListModel.Gifts.Clear();
            // Fetches active and passive gifts together with stock through Function.Waiter, with
            // the results grid passed as its element.
            var response = await Function.Waiter
            (
               function: () => ApolloServiceProxy.Gift.GetListWithStock(selectedCampaign.Id, ActivenessFilter.All),
               element: GridSearchResults
            );
            if (!response.IsSuccessStatusCode)
                return;

            // Each returned model is wrapped in an ObservableGift and added one at a time in
            // server order, so bindings on the collection see each addition.
            response.Result
                .Select(x => new Observables.ObservableGift(x))
                .ToList()
                .ForEach(_giftListModel.Gifts.Add);
        }

        /// <summary>
        /// Double-clicking the grid opens the model's selected gift, the same path the Enter key
        /// and the Edit menu use.
        /// </summary>
        private void GridSearchResultsOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _giftListModel.OpenSelectedItemInNewTab();
        }

        /// <summary>
        /// Reloads the campaign combo box. It is async void because it also serves as the
        /// importers' callback and focus handler, and no caller awaits it.
        /// </summary>
        private async void LoadFirstData()
        {
            var response = await Function.Waiter
            (
               function: () => ApolloServiceProxy.Campaign.GetList(ActivenessFilter.All),
               element: CampaignComboBoxGrid
            );

            // The combo-box grid doubles as the monitor, so only one continuation at a time clears
            // and refills Campaigns and sets the selection.
            lock (CampaignComboBoxGrid)
            {
                // Collection campaigns never appear in this list; a null Result returns early and
                // leaves the current campaigns untouched.
                var result = response.Result?.Where(x => x.Type != (int)CampaignType.Collection);
                if (result == null)
                    return;

                // Sorts active campaigns first, then those in their time interval, then by name.
                // Example: active but out-of-interval B, active in-interval C and inactive A give
                // C, B, A. On a non-success status the list is empty.
                var listOfCampaigns = response.IsSuccessStatusCode
                    ? new Observables.ObservableCampaign[] { }
                        .Concat(result.Select(x => new Observables.ObservableCampaign(x))) 
                        .OrderByDescending(x => x.IsActive)
                        .ThenByDescending(x => x.InTimeInterval)
                        .ThenBy(x => x.Name)
                        .ToList()
                    : Enumerable.Empty<Observables.ObservableCampaign>().ToList();

                // Captured before Clear, because the old campaign objects are replaced and the
                // choice has to be found again by Id among the new ones.
                var selectedCampaignId = _giftListModel.SelectedCampaign?.Id;

                _giftListModel.Campaigns.Clear();
                foreach (var item in listOfCampaigns)
                    _giftListModel.Campaigns.Add(item);

                // With no earlier choice the first sorted campaign is selected; otherwise the
                // campaign with the same Id, or null if it is gone. An empty list gives null, and
                // the listener then keeps the old gifts. Duplicate Ids would make SingleOrDefault
                // throw.
                _giftListModel.SelectedCampaign = !selectedCampaignId.HasValue
                    ? _giftListModel.Campaigns.FirstOrDefault()
                    : _giftListModel.Campaigns.SingleOrDefault(c => c.Id == selectedCampaignId.Value);
            }
        }

        /// <summary>
        /// A left click on a row's TextBlock opens that block's own context menu anchored to it; a
        /// block without a menu is ignored.
        /// </summary>
        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var cm = (sender as TextBlock).ContextMenu;
            if (cm == null)
                return;

            cm.PlacementTarget = sender as TextBlock;
            cm.IsOpen = true;
        }

        /// <summary>
        /// The menu item's DataContext is the row's gift; the stock change itself is left to
        /// GiftPageModel.AddStock.
        /// </summary>
        private void OnAddStockClick(object sender, RoutedEventArgs e)
        {
            var mi = (MenuItem)sender;
            GiftPageModel.AddStock((Observables.ObservableGift)mi.DataContext);
        }

        /// <summary>
        /// SelectedGift is set from the clicked row first, so OpenSelectedItemInNewTab opens that
        /// row and not the grid's current selection.
        /// </summary>
        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            var mi = (MenuItem)sender;
            _giftListModel.SelectedGift = (Observables.ObservableGift)mi.DataContext;
            _giftListModel.OpenSelectedItemInNewTab();
        }

        /// <summary>
        /// Toggles a gift's activation: ActivationType is forced to Manual and the manual status is
        /// set to the opposite of IsActive. An active gift is sent false, and its menu header turns
        /// to ToActive before the request returns.
        /// </summary>
        private async void OnMakePassiveClick(object sender, RoutedEventArgs e)
        {
            var mi = (MenuItem)sender;
            _giftListModel.SelectedGift = (Observables.ObservableGift)mi.DataContext;
            var manualType = !_giftListModel.SelectedGift.IsActive;
            var setActive = !_giftListModel.SelectedGift.IsActive;

            mi.Header = setActive
                ? LocalizationService.Globalization.Translate("ToPassive")
                : LocalizationService.Globalization.Translate("ToActive");

            var fields = new Dictionary<string, object>
            {
                {nameof(Models.Gift.ActivationType), (int)GiftActivationType.Manual},
                {nameof(Models.Gift.ManualActivationStatus), manualType}
            };

            // Only the two listed fields are sent; a failed update returns quietly, with no alert
            // and no reload.
            var response = await ApolloServiceProxy.Gift.Update(_giftListModel.SelectedGift.Id, fields);

            if (!response.IsSuccessStatusCode)
                return;

            App.GetMainWindow().ShowSaveSuccessAnimation();

            // Reloads the gifts so the row shows the status the server stored.
            await GiftLoader(_giftListModel.SelectedCampaign);
        }

        /// <summary>
        /// Enter with an empty box opens the selected gift, or a new gift sheet when none is
        /// selected or the user lacks authorisation. Enter with text waits for loading, opens the
        /// selection and clears the box. Up and Down move the grid selection with wrap-around.
        /// </summary>
        private async void SearchBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            switch (e.Key)
            {
                #region Open selected item

                // The when guard decides between the two Enter cases; a null sender also falls
                // through to the next case.
                case Key.Enter when textBox != null && string.IsNullOrWhiteSpace(textBox.Text):
                    var gift = _giftListModel?.SelectedGift;
                    if (gift != null && State.GiftAuthorized) 
                        NavigationManager.SetActiveSheet<GiftSheet>(new GiftSheet(gift));
                    else
                        OnSaveClick();
                    break;

                case Key.Enter:
                    // The wait runs on a pool thread so the UI thread stays free while _isLoading
                    // is polled; the code after the await resumes when the queue is empty.
                    await Task.Run(() =>
                    {
                        while (!_isLoading.IsEmpty)
                        {
                            Thread.Sleep(100);
                        }
                    });

                    _giftListModel.OpenSelectedItemInNewTab();
                    if (textBox != null)
                        textBox.Text = string.Empty;
                    break;

                #endregion

                #region Select previous/next item

                // The Up and Down cases apply only when the view holds at least one gift;
                // otherwise the key is left alone. e.Handled is never set, so the grid or textbox
                // still gets the key.
                case Key.Up when _giftListModel.SearchResults != null && _giftListModel.SearchResults.View.OfType<Observables.ObservableGift>().Any():
                case Key.Down when _giftListModel.SearchResults != null && _giftListModel.SearchResults.View.OfType<Observables.ObservableGift>().Any():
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

                    // Counted from the collection view, so it reflects the current view. Example:
                    // five items, index 0 and Up gives -1, which wraps to 4; index 4 and Down
                    // gives 5, which wraps to 0.
                    var dataSourceCount = _giftListModel.SearchResults.View.OfType<Observables.ObservableGift>().Count();

                    if (selectedIndex < 0)
                        selectedIndex = dataSourceCount - 1;
                    else if (selectedIndex >= dataSourceCount)
                        selectedIndex = 0;

                    GridSearchResults.SelectedIndex = selectedIndex;
                    if (GridSearchResults.SelectedItem != null)
                        GridSearchResults.ScrollIntoView(GridSearchResults.SelectedItem);

                    break;

                #endregion
            }
        }

        #endregion

        private void SetEventListeners()
        {
            // Focus goes to the search box on load, and again each time the sheet becomes visible.
            // The second call is deferred to Render priority on the dispatcher instead of running
            // inside the visibility change.
            Loaded += (s, e) => { SearchBox.Focus(); };
            IsVisibleChanged += (s, e) =>
            {
                if (Visibility == Visibility.Visible)
                    Dispatcher.BeginInvoke(new System.Action(() => { SearchBox.Focus(); }), System.Windows.Threading.DispatcherPriority.Render);
            };
            // A null selection is ignored, so clearing the campaign list keeps the old gifts.
            // Otherwise the gifts load first and the search text is cleared afterwards.
            _giftListModel.WhenPropertyChanged(nameof(_giftListModel.SelectedCampaign), async () =>
            {
                if (_giftListModel.SelectedCampaign == null)
                    return;

                await GiftLoader(_giftListModel.SelectedCampaign);

                SearchBox.Text = string.Empty;
            });
        }

        private void GridSearchResults_OnDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped file is imported. Drops that are not files, or that contain
            // no files, are ignored. Otherwise the import button's campaign rules apply.
            if(!(e.Data.GetData(DataFormats.FileDrop) is string[] fileList && fileList.Any()))
                return;

            // Dropping a file on a Points campaign is refused like the import button, using the
            // same alert code and message.
            if (_giftListModel.SelectedCampaign.Type == (int)CampaignType.Points)
            {
                AlertManager.ShowAlert(code: 173, headerText: LocalizationService.Globalization.Translate("Error"),
                    details: LocalizationService.Globalization.Translate("OnlyOneGift"),
                    actionName: LocalizationService.Globalization.Translate("Ok"), action: (s) => { });
                return;
            }

            // Only the first dropped path goes to the importer; the Boost check runs per row
            // inside the action, and LoadFirstData is passed as with the button.
            new ExcelImporterHelper<Models.Gift>(fileList[0], g =>
            {
                g.CampaignId = _giftListModel.SelectedCampaign.Id;
                if (_giftListModel.SelectedCampaign.Type == (int)CampaignType.BoostCampaign)
                    g.Points = 1;
            }, LoadFirstData);
        }

        /// <summary>
        /// Saves the boost multiplier on every rating change; a sender that is not a RateControl, a
        /// row that is not a gift, or a Viewer user sends nothing.
        /// </summary>
        private async void OnRateValueChanged(object sender, System.EventArgs e)
        {
            var rateControl = sender as RateControl;
            if (rateControl == null ||
                !(rateControl.DataContext is Observables.ObservableGift gift) ||
                State.CurrentUserTokenInfo.Level == UserLevel.Viewer)
                return;

            // Only BoostMultiplier is sent, taken from the control's current Value.
            await ApolloServiceProxy.Gift.Update(gift.Id, new Dictionary<string, object>
            {
                {nameof(Models.Gift.BoostMultiplier), rateControl.Value}
            });

            App.GetMainWindow().ShowSaveSuccessAnimation();
        }

        /// <summary>
        /// Only Administrator and Employee users may delete; for anyone else the click does
        /// nothing, with no confirmation shown.
        /// </summary>
        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            if (State.CurrentUserTokenInfo.Level != UserLevel.Administrator && State.CurrentUserTokenInfo.Level != UserLevel.Employee)
                return;

            var mi = (MenuItem)sender;
            // The gift id comes from the menu item's CommandParameter, not from its DataContext as
            // in the other menu handlers.
            var giftId = (int)mi.CommandParameter;
            AlertManager.ShowAlert
            (
                code: 176,
                headerText: LocalizationService.Globalization.Translate("Warning"),
                details: LocalizationService.Globalization.Translate("AreYouSureDelete"),
                negativeActionName: LocalizationService.Globalization.Translate("Cancel"),
                positiveActionName: LocalizationService.Globalization.Translate("Delete"),
                negativeAction: (cancel) => { },
                positiveAction: async (delete) =>
                {
                    // A successful response from the given-coupons query is read as proof that
                    // coupons exist for this gift, and deletion is blocked with a warning.
                    var hasGivenCoupons = await ApolloServiceProxy.Coupon.GetGivenCoupons(giftId: giftId);
                    if (hasGivenCoupons.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert
                        (
                            code: 175,
                            headerText: LocalizationService.Globalization.Translate("Warning"),
                            details: LocalizationService.Globalization.Translate("GiftDeleteRelationalCouponsError"),
                            actionName: LocalizationService.Globalization.Translate("Ok"),
                            action: (ok) => { }
                        );
                        return;
                    }

                    // Reached only when the coupon query did not succeed; a failed delete shows a
                    // generic error and leaves the list as it is.
                    var response = await ApolloServiceProxy.Gift.Delete(giftId);
                    if (!response.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert
                        (
                            code: -1,
                            headerText: LocalizationService.Globalization.Translate("Error"),
                            details: LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("UnableToProcess"),
                            actionName: LocalizationService.Globalization.Translate("Ok"),
                            action: (ok) => { }
                        );
                        return;
                    }

                    App.GetMainWindow().ShowSaveSuccessAnimation();

                    // Reloads the current campaign's gifts so the deleted row disappears from the
                    // grid.
                    await GiftLoader(_giftListModel.SelectedCampaign);
                }
            );
        }

        /// <summary>
        /// Saves a row's image selection whenever a visual is loaded into or removed from its
        /// ImageSelector; unauthorised users, other senders and non-gift rows are ignored.
        /// </summary>
        private async void ImageSelectorOnNewVisualLoadedOrDeleted(object sender, System.EventArgs e)
        {
            if (!State.GiftAuthorized)
                return;

            var imageSelector = sender as ImageSelector;
            if (imageSelector == null)
                return;

            if (!(imageSelector.DataContext is Observables.ObservableGift observableGift))
                return;

            // Only VisualId is sent, read from the row's gift as it is when the event fires.
            var fields = new Dictionary<string, object>
            {
                {nameof(Models.Gift.VisualId), observableGift.VisualId}
            };

            var response = await ApolloServiceProxy.Gift.Update(observableGift.Id, fields);
            if (response.IsSuccessStatusCode)
            {
                observableGift.VisualId = observableGift.VisualId;
                App.GetMainWindow().ShowSaveSuccessAnimation();
            }
            else
            {
                AlertManager.ShowAlert
                (
                    code: -1,
                    headerText: LocalizationService.Globalization.Translate("Error"),
                    details: LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("UnableToProcess"),
                    actionName: LocalizationService.Globalization.Translate("Ok"),
                    action: (ok) =>
                    {
                        // When the save fails, closing the alert clears the visual on this row's
                        // gift.
                        observableGift.VisualId = null;
                    }
                );
            }
        }
    }
}
