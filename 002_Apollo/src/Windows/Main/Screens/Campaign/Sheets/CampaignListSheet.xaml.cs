/*
 * Shows a grouped list of campaigns fetched from the service and runs per-row context-menu actions
 * against it. Each time the sheet gains focus it fetches all campaigns, wraps them as observables,
 * sorts them, groups them by GroupType and binds the result through the shared CampaignListModel.
 * That model also holds the selected campaign, which every menu handler sets from the clicked item
 * before acting on it. Delete, reset and clone reload the list after they succeed, while toggling
 * activeness updates the selected item in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections;
using ApolloServiceProxy;
using Xceed.Wpf.Toolkit;
using CampaignModel = Models.Campaign;
using GiftModel = Models.Gift;

namespace Apollo.Windows.Main.Screens.Campaign.Sheets
{
    public partial class CampaignListSheet : Sheet, ISavable
    {
        /// <summary>
        /// Shared view model that holds the bound collection view and the currently selected
        /// campaign; it becomes the DataContext once the first load finishes.
        /// </summary>
        private readonly CampaignListModel _campaignListModel;
        /// <summary>
        /// Counters for the clone summary. They are static, so every instance of this sheet shares
        /// them, and the clone callback resets both to zero before copying gifts.
        /// </summary>
        private static int _successfulGift;
        private static int _failedGiftCount = 0;

        /// <summary>
        /// Sets only the tab's identity here: a translated, upper-cased name, a fixed id and
        /// non-closable. No data is fetched until OnFocusSheet runs.
        /// </summary>
        public CampaignListSheet(CampaignListModel campaignListModel)
        {
            _campaignListModel = campaignListModel;
            SheetName = LocalizationService.Globalization.Translate("List").ToUpper();
            SheetId = Constants.CampaignListTabIdentifier;
            IsClosable = false;
            InitializeComponent();
        }

        /// <summary>
        /// Always returns the add-new action text, and the setter discards any value, so the label
        /// cannot be changed from outside.
        /// </summary>
        public string IconText
        {
            get { return PublicBase.ActionButtonTextAddNew; }
            set { }
        }

        /// <summary>
        /// Every focus queues a fresh reload through the dispatcher, so the list picks up changes
        /// made in other tabs. When Dispatcher is null, nothing is loaded.
        /// </summary>
        public sealed override void OnFocusSheet()
        {
            Dispatcher?.BeginInvoke(new Action(async () => await LoadCampaignList()));
        }

        /// <summary>
        /// The save action of ISavable opens a new empty CampaignSheet as the active sheet, which
        /// matches the add-new label from IconText.
        /// </summary>
        public void OnSaveClick()
        {
            NavigationManager.GetActiveScreen().SetActiveSheet(new CampaignSheet());
        }

        private void CampaignListViewOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter does the same thing as a double-click: it opens the selected item in a new
            // tab.
            if (e.Key == Key.Enter)
            {
                _campaignListModel.OpenSelectedItemInNewTab();
            }
        }

        private void CampaignListViewOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _campaignListModel.OpenSelectedItemInNewTab();
        }

        /// <summary>
        /// Fetches campaigns of every activeness through Function.Waiter, passing the grid as its
        /// second argument. On failure the grid gets an empty list, not the previous rows.
        /// </summary>
        private async Task LoadCampaignList()
        {
            ApiResult<IEnumerable<CampaignModel>> result = await Function.Waiter(
                () => ApolloServiceProxy.Campaign.GetList(ActivenessFilter.All),
                CampaignDataGrid);

            // Sort order is GroupType ascending, then latest BeginDateTime first, then Name. For
            // example, two campaigns in the same group beginning on different days list the later
            // one first, and two with the same begin date fall back to alphabetical order.
            IEnumerable<ObservableCampaign> campaigns = result.IsSuccessStatusCode
                ? result.Result
                    .Select(x => new ObservableCampaign(x))
                    .OrderBy(x => x.GroupType)
                    .ThenByDescending(x => x.BeginDateTime)
                    .ThenBy(x => x.Name)
                    .ToList()
                : Enumerable.Empty<ObservableCampaign>();

            // A new view is built on every load, so the group description must be added again each
            // time. The string "GroupType" has to match the ObservableCampaign property name or
            // grouping silently does nothing.
            _campaignListModel.CampaignListResults = new ListCollectionView(new ObservableCollection<ObservableCampaign>(campaigns));
            _campaignListModel.CampaignListResults.GroupDescriptions.Add(new PropertyGroupDescription("GroupType"));
            // DataContext is assigned only after the view is complete, so bindings see the
            // grouped, sorted collection.
            DataContext = _campaignListModel;
        }

        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Assumes the sender is a TextBlock. A left click opens its context menu anchored to
            // that element, and the handler returns quietly when no menu is attached.
            ContextMenu contextMenu = ((TextBlock)sender).ContextMenu;
            if (contextMenu == null)
            {
                return;
            }
            contextMenu.PlacementTarget = (UIElement)sender;
            contextMenu.IsOpen = true;
        }

        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            // The selection is set before the alert so that DeleteCampaign, run only from the
            // "yes" callback, reads the campaign that was clicked.
            SetSelectedCampaignWithRightMenu(sender);
            AlertManager.ShowAlert(134,
                LocalizationService.Globalization.Translate("Warning"),
                LocalizationService.Globalization.Translate("AreYouSureDelete"),
                LocalizationService.Globalization.Translate("Yes"),
                LocalizationService.Globalization.Translate("No"),
                async yes => await DeleteCampaign(),
                no => { },
                true, true, null);
        }

        private async Task DeleteCampaign()
        {
            // On success the list is reloaded. On failure a generic error is shown and the grid is
            // left as it was.
            if ((await ApolloServiceProxy.Campaign.Delete(_campaignListModel.SelectedCampaign.Id)).IsSuccessStatusCode)
            {
                await LoadCampaignList();
                return;
            }
            AlertManager.ShowAlert(-1,
                LocalizationService.Globalization.Translate("Error"),
                LocalizationService.Globalization.Translate("AnErrorOccurred"),
                LocalizationService.Globalization.Translate("Ok"),
                ok => { },
                true, null);
        }

        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            // Unlike the keyboard and double-click paths, this first selects the row the menu
            // belongs to and then opens it in a new tab.
            SetSelectedCampaignWithRightMenu(sender);
            _campaignListModel.OpenSelectedItemInNewTab();
        }

        private async void OnMakePassiveClick(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = SetSelectedCampaignWithRightMenu(sender);
            // isActive holds the target state, which is the inverse of the current one.
            bool isActive = !_campaignListModel.SelectedCampaign.IsActive;
            // The header is set to the label for the next toggle before the request is sent. For
            // example, an inactive campaign becomes active, so the menu now reads "ToPassive".
            menuItem.Header = isActive
                ? LocalizationService.Globalization.Translate("ToPassive")
                : LocalizationService.Globalization.Translate("ToActive");
            // Only the IsActive field is sent as a partial update. The local item changes only
            // after the server accepts it.
            var fields = new Dictionary<string, object> { { "IsActive", isActive } };
            if ((await ApolloServiceProxy.Campaign.Update(_campaignListModel.SelectedCampaign.Id, fields)).IsSuccessStatusCode)
            {
                _campaignListModel.SelectedCampaign.IsActive = isActive;
            }
        }

        private void OnReCalculateGains(object sender, RoutedEventArgs e)
        {
            SetSelectedCampaignWithRightMenu(sender);
            // Recalculation is delegated to a fresh MemberCampaignSection, which receives the
            // selected campaign, a null argument and a callback that reloads the list.
            var memberCampaignSection = new MemberCampaignSection();
            memberCampaignSection.RecalculateGains(_campaignListModel.SelectedCampaign, null, async () => await LoadCampaignList());
        }

        private void OnResetCampaign(object sender, RoutedEventArgs e)
        {
            SetSelectedCampaignWithRightMenu(sender);
            // This is a two-stage dialog. The first alert asks for confirmation, and its
            // "ResetCampaign" button opens a second alert containing begin and end date pickers.
            AlertManager.ShowAlert(135,
                _campaignListModel.SelectedCampaign.Name,
                LocalizationService.Globalization.Translate("AreYouSureResetCampaign"),
                LocalizationService.Globalization.Translate("Cancel"),
                LocalizationService.Globalization.Translate("ResetCampaign"),
                cancel => cancel.Close(),
                reset =>
                {
                    var panel = new StackPanel();

                    var beginBox = new MaterialBox { Header = LocalizationService.Globalization.Translate("StartDate") };
                    panel.Children.Add(beginBox);
                    // The date-only pickers are prefilled with the campaign's current begin date,
                    // and below with its end date.
                    var dpBegin = new DateTimePicker
                    {
                        AllowSpin = false,
                        TimePickerVisibility = Visibility.Collapsed,
                        TimePickerAllowSpin = false,
                        TextAlignment = TextAlignment.Left,
                        AutoCloseCalendar = true,
                        ShowButtonSpinner = false,
                        Format = DateTimeFormat.ShortDate,
                        Value = _campaignListModel.SelectedCampaign.BeginDateTime
                    };
                    beginBox.Content = dpBegin;

                    var endBox = new MaterialBox { Header = LocalizationService.Globalization.Translate("EndDate") };
                    panel.Children.Add(endBox);
                    var dpEnd = new DateTimePicker
                    {
                        AllowSpin = false,
                        TimePickerVisibility = Visibility.Collapsed,
                        TimePickerAllowSpin = false,
                        TextAlignment = TextAlignment.Left,
                        AutoCloseCalendar = true,
                        ShowButtonSpinner = false,
                        Format = DateTimeFormat.ShortDate,
                        Value = _campaignListModel.SelectedCampaign.EndDateTime
                    };
                    endBox.Content = dpEnd;

                    AlertManager.ShowAlert(136,
                        LocalizationService.Globalization.Translate("CampaignName") + " (" + _campaignListModel.SelectedCampaign.Name + ")",
                        panel,
                        new[]
                        {
                            new AlertAction(LocalizationService.Globalization.Translate("ResetCampaign"), new Func<AlertControl, Task>(async alert =>
                            {
                                // If either date is empty the action does nothing and no message
                                // is shown.
                                if (!dpBegin.Value.HasValue || !dpEnd.Value.HasValue)
                                {
                                    return;
                                }

                                // A begin date later than the end date shows an error and stops.
                                // Equal dates are allowed through.
                                if (dpBegin.Value > dpEnd.Value)
                                {
                                    AlertManager.ShowAlert(-1,
                                        LocalizationService.Globalization.Translate("Information"),
                                        LocalizationService.Globalization.Translate("AnErrorOccurred"),
                                        LocalizationService.Globalization.Translate("Ok"),
                                        close => close.Close(),
                                        true, null);
                                    return;
                                }

                                // Both .Value.Value reads are safe here because the HasValue check
                                // above returned early otherwise.
                                var resetResult = await ApolloServiceProxy.Campaign.Reset(_campaignListModel.SelectedCampaign.Id, dpBegin.Value.Value, dpEnd.Value.Value);
                                if (resetResult.IsSuccessStatusCode)
                                {
                                    // Fills the {begindate} and {enddate} placeholders in the
                                    // translated template with short dates formatted in the
                                    // current culture.
                                    string newDates = LocalizationService.Globalization.Translate("NewCampaignDate")
                                        .Replace("{begindate}", dpBegin.Value.Value.ToShortDateString())
                                        .Replace("{enddate}", dpEnd.Value.Value.ToShortDateString());
                                    AlertManager.ShowAlert(137,
                                        LocalizationService.Globalization.Translate("Successfully"),
                                        LocalizationService.Globalization.Translate("SuccessfulCampaignReset") + " " + newDates,
                                        LocalizationService.Globalization.Translate("Close"),
                                        close => { },
                                        true, null);
                                    // Reloads only after a successful reset, so the grid shows the
                                    // new dates.
                                    await LoadCampaignList();
                                }
                                else
                                {
                                    AlertManager.ShowAlert(138,
                                        LocalizationService.Globalization.Translate("Error"),
                                        LocalizationService.Globalization.Translate("UnableToProcess"),
                                        LocalizationService.Globalization.Translate("Close"),
                                        close => { },
                                        true, null);
                                }
                            }), true),
                            new AlertAction(LocalizationService.Globalization.Translate("Close"), new Action<AlertControl>(alert => alert.Close()), true)
                        },
                        500d, null);
                },
                true, true, null);
        }

        /// <summary>
        /// Casts the sender to MenuItem and takes its DataContext as the selected campaign, which
        /// relies on the menu item inheriting the row's ObservableCampaign. The item is returned so
        /// callers can change its header.
        /// </summary>
        private MenuItem SetSelectedCampaignWithRightMenu(object sender)
        {
            var menuItem = (MenuItem)sender;
            _campaignListModel.SelectedCampaign = (ObservableCampaign)menuItem.DataContext;
            return menuItem;
        }

        private void OnCloneClick(object sender, RoutedEventArgs e)
        {
            SetSelectedCampaignWithRightMenu(sender);
            OpenClonePopUp();
        }

        private void OpenClonePopUp()
        {
            // Builds a form with an optional new name and three checkboxes that choose whether
            // gifts, point quotas and multipliers are copied.
            var panel = new StackPanel();
            var tb = new TextBox();
            var giftsLabel = new TextBlock { Text = LocalizationService.Globalization.Translate("CloneGifts"), Margin = new Thickness(6, 2, 0, 0) };
            var quotasLabel = new TextBlock { Text = LocalizationService.Globalization.Translate("CloneQuotas"), Margin = new Thickness(6, 2, 0, 0) };
            var multipliersLabel = new TextBlock { Text = LocalizationService.Globalization.Translate("CloneMultipliers"), Margin = new Thickness(6, 2, 0, 0) };
            var isGiftsIncluded = new CheckBox { Margin = new Thickness(6, 2, 0, 0) };
            var isPointQuotasIncluded = new CheckBox { Margin = new Thickness(6, 2, 0, 0) };
            var isMultipliersIncluded = new CheckBox { Margin = new Thickness(6, 2, 0, 0) };

            panel.Children.Add(new MaterialBox { Header = LocalizationService.Globalization.Translate("CampaignName"), Content = tb });
            panel.Children.Add(giftsLabel);
            panel.Children.Add(isGiftsIncluded);
            panel.Children.Add(quotasLabel);
            panel.Children.Add(isPointQuotasIncluded);
            panel.Children.Add(multipliersLabel);
            panel.Children.Add(isMultipliersIncluded);

            AlertManager.ShowAlert(139,
                LocalizationService.Globalization.Translate("CloneCampaign"),
                panel,
                LocalizationService.Globalization.Translate("Cancel"),
                LocalizationService.Globalization.Translate("Clone"),
                cancel => { },
                async clone =>
                {
                    // Loads the full campaign from the server rather than reusing the list item.
                    // That loaded model is then modified and sent as the new campaign.
                    ApiResult<CampaignModel> campaignResult = await ApolloServiceProxy.Campaign.GetById(_campaignListModel.SelectedCampaign.Id);
                    if (!campaignResult.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(141,
                            LocalizationService.Globalization.Translate("Warning"),
                            LocalizationService.Globalization.Translate("CampaignsCanNotBeLoaded") ?? "",
                            LocalizationService.Globalization.Translate("Cancel") ?? "",
                            close => { },
                            true, null);
                        return;
                    }

                    CampaignModel currentCampaign = campaignResult.Result;
                    // The original id is kept for the multiplier and quota clone calls. The model
                    // is then given id 0 and made inactive before being passed to Create.
                    int oldCampaignId = currentCampaign.Id;
                    currentCampaign.Id = 0;
                    currentCampaign.IsActive = false;
                    // An empty name box keeps the original name, which is sure to collide with the
                    // source campaign below.
                    currentCampaign.Name = tb.Text.Length == 0 ? currentCampaign.Name : tb.Text;

                    ApiResult<IEnumerable<CampaignModel>> campaigns = await ApolloServiceProxy.Campaign.GetList(ActivenessFilter.All);
                    if (!campaigns.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(141,
                            LocalizationService.Globalization.Translate("Warning"),
                            LocalizationService.Globalization.Translate("CampaignsCanNotBeLoaded") ?? "",
                            LocalizationService.Globalization.Translate("Cancel") ?? "",
                            close => { },
                            true, null);
                        return;
                    }
                    // Each list entry whose name matches the current name, ignoring case, triggers
                    // a rename to the selected campaign's name plus the translated copy label
                    // numbered by copyNumber. Because the comparison uses the updated name,
                    // cloning "Summer" with no typed name first becomes "Summer" with copy label
                    // 1. If a later entry already has that name, it becomes copy label 2. A typed
                    // name that collides is also replaced by one built from the selected
                    // campaign's name.
                    int copyNumber = 1;
                    foreach (CampaignModel campaign in campaigns.Result)
                    {
                        if (string.Equals(campaign.Name, currentCampaign.Name, StringComparison.CurrentCultureIgnoreCase))
                        {
                            currentCampaign.Name = _campaignListModel.SelectedCampaign.Name + " " +
                                LocalizationService.Globalization.Translate("CampaignCopy").Replace(Constants.PlaceHolder, copyNumber.ToString());
                            copyNumber++;
                        }
                    }

                    // If creation fails the callback returns without any message, and no gifts,
                    // multipliers or quotas are copied.
                    ApiResult<CampaignModel> newCampaignResult = await ApolloServiceProxy.Campaign.Create(currentCampaign);
                    if (!newCampaignResult.IsSuccessStatusCode)
                    {
                        return;
                    }

                    _successfulGift = 0;
                    _failedGiftCount = 0;

                    if (isGiftsIncluded.IsChecked == true)
                    {
                        // Gifts are read from the source campaign. A failed fetch counts as zero
                        // gifts with no warning.
                        ApiResult<IEnumerable<GiftModel>> gifts = await ApolloServiceProxy.Gift.GetListWithStock(_campaignListModel.SelectedCampaign.Id, ActivenessFilter.All);
                        foreach (GiftModel gift in gifts.IsSuccessStatusCode ? gifts.Result : Enumerable.Empty<GiftModel>())
                        {
                            // Each gift is moved to the new campaign's id and created in its own
                            // request, so one failure only increments the failure count and the
                            // loop continues.
                            gift.CampaignId = newCampaignResult.Result.Id;
                            if ((await ApolloServiceProxy.Gift.Create(new List<GiftModel> { gift })).IsSuccessStatusCode)
                            {
                                _successfulGift++;
                            }
                            else
                            {
                                _failedGiftCount++;
                            }
                        }
                    }

                    if (isMultipliersIncluded.IsChecked == true)
                    {
                        // Multipliers and point quotas are cloned on the server by old and new id.
                        // A failure shows a warning but does not stop the remaining steps.
                        ApiResult<bool> multiplierResult = await ApolloServiceProxy.Multiplier.Clone(oldCampaignId, newCampaignResult.Result.Id);
                        if (!multiplierResult.IsSuccessStatusCode)
                        {
                            AlertManager.ShowAlert(142,
                                LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("MultiplierCloningFailed") ?? "",
                                LocalizationService.Globalization.Translate("Ok") ?? "",
                                close => { },
                                true, null);
                        }
                    }

                    if (isPointQuotasIncluded.IsChecked == true)
                    {
                        if (!(await ApolloServiceProxy.PointQuota.Clone(oldCampaignId, newCampaignResult.Result.Id)).IsSuccessStatusCode)
                        {
                            AlertManager.ShowAlert(142,
                                LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("PointQuotasCloningFailed") ?? "",
                                LocalizationService.Globalization.Translate("Ok") ?? "",
                                close => { },
                                true, null);
                        }
                    }

                    // Shown whenever creation succeeded. The gift counts are both 0 when gifts
                    // were not selected, and the list is reloaded afterwards.
                    AlertManager.ShowAlert(142,
                        LocalizationService.Globalization.Translate("Warning"),
                        LocalizationService.Globalization.Translate("SuccessfullClone") + "\n" +
                        LocalizationService.Globalization.Translate("NumberOfClonedGifts") + " : " + _successfulGift + " " +
                        LocalizationService.Globalization.Translate("NumberOfUnsuccessfullClonedGifts") + " : " + _failedGiftCount,
                        LocalizationService.Globalization.Translate("Ok") ?? "",
                        close => { },
                        true, null);
                    await LoadCampaignList();
                },
                true, true, null);
        }

        private void OnLotteryRequest(object sender, RoutedEventArgs e)
        {
            SetSelectedCampaignWithRightMenu(sender);
            // Only lottery-type campaigns continue past this check. Other types return without any
            // message.
            if (_campaignListModel.SelectedCampaign.Type != (int)Models.CampaignType.Lottery)
            {
                return;
            }

            var panel = new StackPanel();
            var recipientsBox = new MaterialBox { Header = LocalizationService.Globalization.Translate("RecipientEMails") };
            // Recipients default to the current user's e-mail. The box may hold several addresses
            // for the validator to check.
            var txtRecipientEMails = new TextBox
            {
                Height = 68,
                Text = State.CurrentUserTokenInfo.Email
            };
            recipientsBox.Content = txtRecipientEMails;
            panel.Children.Add(recipientsBox);
            panel.Children.Add(new Label { Content = LocalizationService.Globalization.Translate("GetLotteryListAlertInfo") });

            AlertManager.ShowAlert(140,
                LocalizationService.Globalization.Translate("LotteryList") + " - " + _campaignListModel.SelectedCampaign.Name,
                panel,
                LocalizationService.Globalization.Translate("Cancel"),
                LocalizationService.Globalization.Translate("Calculate"),
                async cancel => { },
                async alert =>
                {
                    // Blank or whitespace-only input is rejected before validation, and the dialog
                    // stays open.
                    if (string.IsNullOrWhiteSpace(txtRecipientEMails.Text))
                    {
                        AlertManager.ShowAlert(108,
                            LocalizationService.Globalization.Translate("Error"),
                            LocalizationService.Globalization.Translate("MissingOrIncorrectData"),
                            LocalizationService.Globalization.Translate("Close"),
                            close => { },
                            true, null);
                        return;
                    }

                    // The validator returns error text, and any non-empty result means at least
                    // one address is invalid.
                    string validationErrors = RecipientEMailsValidator.ValidateEMails(txtRecipientEMails.Text);
                    if (!string.IsNullOrEmpty(validationErrors))
                    {
                        AlertManager.ShowAlert(0,
                            LocalizationService.Globalization.Translate("EMailValidationError"),
                            LocalizationService.Globalization.Translate("CheckMailAddresses") + Environment.NewLine + Environment.NewLine + validationErrors,
                            LocalizationService.Globalization.Translate("Close"),
                            close => { },
                            true, null);
                        return;
                    }

                    ApiResult<bool> result = await ApolloServiceProxy.Campaign.LotteryRequest(_campaignListModel.SelectedCampaign.Id, txtRecipientEMails.Text);
                    // Accepted (202) means the request was taken, Conflict (409) means it is being
                    // processed, and AlreadyReported (208) means one already exists. These three
                    // close the dialog. Any other status keeps it open with an error so the
                    // addresses can be corrected.
                    if (result.StatusCode == HttpStatusCode.Accepted)
                    {
                        alert.Close();
                        AlertManager.ShowAlert(119,
                            LocalizationService.Globalization.Translate("Information"),
                            LocalizationService.Globalization.Translate("ActionWasTaken"),
                            LocalizationService.Globalization.Translate("Close"),
                            close => { },
                            true, null);
                    }
                    else if (result.StatusCode == HttpStatusCode.Conflict)
                    {
                        alert.Close();
                        AlertManager.ShowAlert(-1,
                            LocalizationService.Globalization.Translate("Information"),
                            LocalizationService.Globalization.Translate("BeingProcessed"),
                            LocalizationService.Globalization.Translate("Close"),
                            close => { },
                            true, null);
                    }
                    else if (result.StatusCode == HttpStatusCode.AlreadyReported)
                    {
                        alert.Close();
                        AlertManager.ShowAlert(-1,
                            LocalizationService.Globalization.Translate("Information"),
                            LocalizationService.Globalization.Translate("ProgressAlreadyExists"),
                            LocalizationService.Globalization.Translate("Close"),
                            close => { },
                            true, null);
                    }
                    else
                    {
                        AlertManager.ShowAlert(120,
                            LocalizationService.Globalization.Translate("Error"),
                            LocalizationService.Globalization.Translate("UnableToProcess") + " " + LocalizationService.Globalization.Translate("CheckMailAddresses"),
                            LocalizationService.Globalization.Translate("Close"),
                            close => { },
                            true, null);
                    }
                },
                false, true, null);
        }
    }
}
