/*
 * Hosts the "best of" report screen: it loads users, shops and campaigns into a model, runs a
 * grouped top report, and pages through the members of whichever result row is selected. The model
 * built in DataInitializer is the DataContext and owns one TopReportFilterParameter object that
 * every request reuses. The group report, the member pages and both e-mail exports each set
 * GetMembers, GroupNameFilter, Skip and Take on that object before calling the server. Changing
 * the shop or weekday filters clears the current results and rewrites the matching filter string.
 * Selecting a result row triggers the member queries through a PropertyChanged subscription that
 * is set up after each report run.
 */
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Apollo.Windows.Main.Screens.Reports.BestOf.Sheets
{
    public partial class BestOfReportSheet :
        Sheet,
        ISavable
    {
        /// <summary>
        /// Stays null until DataInitializer has finished its three awaited list requests, which
        /// start from OnFocusScreen, so handlers that read it before then see null.
        /// </summary>
        private BestOfReportModel _bestOfReportModel = null;
        /// <summary>
        /// The two export actions are added before InitializeComponent; focus is set after it,
        /// because the named element MaterialBoxStartDate exists only once the XAML has been
        /// loaded.
        /// </summary>
        public BestOfReportSheet()
        {
            SheetName = Globalization.Translate("BestOfReport");
            SheetId = Constants.TabIdentifierBestOfReport;
            IsClosable = false;

            // Export of the grouped report itself: it asks for recipients in a dialog and sends
            // the request without showing results on screen.
            ExtraActions.Add(new ExtraAction
            {
                IconText = "\uF2A6",
                ActionName = Globalization.Translate("ExcelReport"),
                ClickCommand = new RelayCommand<object>(new Action<object>(o =>
                {
                    var stpSuccesEmailSend = new StackPanel();

                    var materialBox = new MaterialBox { Header = Globalization.Translate("RecipientEMails") };
                    var txtRecipientEMails = new TextBox { Height = 68 };
                    // Prefills the recipient box with the signed-in user's address so the common
                    // case needs no typing.
                    txtRecipientEMails.Text = State.CurrentUserTokenInfo.Email;
                    materialBox.Content = txtRecipientEMails;
                    stpSuccesEmailSend.Children.Add(materialBox);

                    // The first callback (Cancel) does nothing; the async second callback (Send)
                    // validates the addresses and sends the request.
                    AlertManager.ShowAlert(292, Globalization.Translate("BestOfReport"), stpSuccesEmailSend, Globalization.Translate("Cancel"), Globalization.Translate("Send"), a =>
                    {
                    }, async a =>
                    {
                        //Exception- Require Fields
                        if (string.IsNullOrWhiteSpace(txtRecipientEMails.Text))
                        {
                            AlertManager.ShowAlert(170, Globalization.Translate("Error"), Globalization.Translate("MissingOrIncorrectData"), Globalization.Translate("Close"), s => { });
                            return;
                        }

                        //Exception- check Email Address
                        string result = RecipientEMailsValidator.ValidateEMails(txtRecipientEMails.Text);
                        // ValidateEMails returns a description of the bad addresses, and null or
                        // empty means all passed, so only a non-empty result blocks sending and is
                        // shown under the message.
                        if (!string.IsNullOrEmpty(result))
                        {
                            AlertManager.ShowAlert(0, Globalization.Translate("EMailValidationError"), Globalization.Translate("CheckMailAddresses") + Environment.NewLine + Environment.NewLine + result, Globalization.Translate("Close"), s => { });
                            return;
                        }

                        // Whatever the server answers, or if the call throws, the finally block
                        // still hides the main window's loading overlay.
                        try
                        {
                            // Clears the member settings on the shared filter, because the member
                            // queries leave GetMembers true and a group name set, and with those
                            // this request would not fetch the group-level report.
                            _bestOfReportModel.TopReportFilterParameter.GetMembers = false;
                            _bestOfReportModel.TopReportFilterParameter.GroupNameFilter = null;

                            // The selected grouping's ToString text is the grouping argument the
                            // server receives.
                            var bestOfGroup = (BestOfGroup)_bestOfReportModel.SelectedBestOfGroup;
                            var sendResult = await Report.TopReport(bestOfGroup.ToString(), _bestOfReportModel.TopReportFilterParameter, txtRecipientEMails.Text);
                            // HttpStatusCode.Accepted (202) means the export was queued; after
                            // closing the notice, focus goes back to the start date field.
                            if (sendResult.StatusCode == HttpStatusCode.Accepted)
                            {
                                AlertManager.ShowAlert(119, Globalization.Translate("Information"), Globalization.Translate("ActionWasTaken"), Globalization.Translate("Close"), p =>
                                {
                                    Keyboard.Focus((IInputElement)MaterialBoxStartDate.Content);
                                });
                            }
                            else if (sendResult.StatusCode == HttpStatusCode.AlreadyReported)
                            {
                                // HttpStatusCode.AlreadyReported (208) is shown as an export of
                                // this kind already being in progress.
                                AlertManager.ShowAlert(119, Globalization.Translate("Information"), Globalization.Translate("ProgressAlreadyExists"), Globalization.Translate("Close"), p =>
                                {
                                });
                            }
                            else
                            {
                                // Any other status, such as a failed request, shows a generic
                                // error that asks the user to check the addresses.
                                AlertManager.ShowAlert(0, Globalization.Translate("Error"), Globalization.Translate("UnableToProcess") + " " + Globalization.Translate("CheckMailAddresses"), Globalization.Translate("Close"), p =>
                                {
                                }, true);
                            }
                        }
                        finally
                        {
                            // The finally clause hides the loading overlay even when
                            // Report.TopReport throws.
                            App.GetMainWindow().HideLoading();
                        }
                    }, true, true);
                }))
            });
            
            // Adds the second export action, for the members of the selected result row.
            CreateMemberExcelReportButton();

            InitializeComponent();
            // Puts the cursor in the start date field so the user can start typing the date range
            // at once.
            Keyboard.Focus((IInputElement)MaterialBoxStartDate.Content);
        }

        /// <summary>
        /// Runs on every focus of the screen and replaces the model each time, which drops earlier
        /// results and selections. Each request falls back to an empty list when its status is not
        /// a success, so the screen still opens.
        /// </summary>
        private async void DataInitializer()
        {
            var userResult = await ApolloServiceProxy.User.GetList();
            // A "-" user is placed first so the user picker has an entry for no specific user.
            // With three users returned, Users holds four entries; if the request fails, it holds
            // only "-".
            var nullUser = new ObservableCollection<ObservableUser>() { new ObservableUser(new Models.User { Username = "-" }) };
            var users = userResult.IsSuccessStatusCode
                ? new ObservableCollection<ObservableUser>(
                    userResult.Result.Select(x => new ObservableUser(x))
                )
                : new ObservableCollection<ObservableUser>(new List<ObservableUser>());

            // Shops get no placeholder entry; each one becomes a multi-select item labelled with
            // its BoardName.
            var shopResult = await ApolloServiceProxy.Shop.GetList();
            var shops = shopResult.IsSuccessStatusCode
                ? new ObservableCollection<MultipleSelectionBoxItem>(
                    shopResult.Result.Select(x => new MultipleSelectionBoxItem(x.BoardName))
                )
                : new ObservableCollection<MultipleSelectionBoxItem>(new List<MultipleSelectionBoxItem>());

            var campaignResult = await ApolloServiceProxy.Campaign.GetList();
            // The "-" campaign is active and spans DateTime.MinValue to DateTime.MaxValue, so a
            // date-based check on it passes for any date.
            var nullCampaign = new ObservableCollection<ObservableCampaign>() { new ObservableCampaign(new Models.Campaign { Name = "-", IsActive = true, BeginDateTime = DateTime.MinValue, EndDateTime = DateTime.MaxValue }) };
            var campaigns = campaignResult.IsSuccessStatusCode
                ? new ObservableCollection<ObservableCampaign>(
                    campaignResult.Result.Select(x => new ObservableCampaign(x))
                )
                : new ObservableCollection<ObservableCampaign>(new List<ObservableCampaign>());

            // Starting values: CustomerIsActive -1, no weekdays, no shops, and NumberOfGroup 20.
            _bestOfReportModel = new BestOfReportModel
            {
                Shops = shops,
                Users = new ObservableCollection<ObservableUser>(nullUser.Concat(users)),
                Campaigns = new ObservableCollection<ObservableCampaign>(nullCampaign.Concat(campaigns)),
                CustomerIsActive = -1,
                SelectedDaysOfWeek = new List<int>(),
                SelectedShops = new ObservableCollection<MultipleSelectionBoxItem>(),
                NumberOfGroup = 20
            };
            // Listens to the selection collection itself, so every add or remove of a shop runs
            // the handler.
            _bestOfReportModel.SelectedShops.CollectionChanged += SelectedShops_CollectionChanged;

            // The model becomes the DataContext only after it is fully built, so the bindings see
            // the filled lists at once.
            DataContext = _bestOfReportModel;
        }

        /// <summary>
        /// A changed shop selection makes the shown results stale, so they are cleared and the
        /// filter string is rebuilt.
        /// </summary>
        private void SelectedShops_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _bestOfReportModel.ReportResultCleaner();
            // Builds the comma-joined list from each selected item's ToString text; an empty
            // selection gives an empty string.
            _bestOfReportModel.TopReportFilterParameter.ShopBoardNames = string.Join(",", _bestOfReportModel.SelectedShops);
        }

        /// <summary>
        /// Every activation reloads the lists, not only the first one, because the flag is ignored.
        /// </summary>
        public override void OnFocusScreen(bool isFirstActivation)
        {
            DataInitializer();
        }

        /// <summary>
        /// Runs the grouped report and shows its rows; selecting the first row then triggers the
        /// member query in _bestOfReportModel_PropertyChanged.
        /// </summary>
        private async void OnClickGetReport()
        {
            // Guards the window before DataInitializer has assigned the model.
            if (_bestOfReportModel == null) { return; }
            // HasErrors reflects the model's own field validation; the request is not sent while
            // any field is invalid.
            if (_bestOfReportModel.HasErrors)
            {
                AlertManager.ShowAlert(151, Globalization.Translate("Warning"), Globalization.Translate("MissingOrIncorrectData") + "\r\n" + Globalization.Translate("FieldValidError"), Globalization.Translate("Ok"), p =>
                {
                });
                return;
            }

            var startDate = _bestOfReportModel.StartDate;
            var endDate = _bestOfReportModel.EndDate;
            // Only a start after the end is rejected, so equal dates give a one-day range.
            if (startDate > endDate)
            {
                AlertManager.ShowAlert(153, Globalization.Translate("Warning"), Globalization.Translate("GreatStartDateError"), Globalization.Translate("Ok"), p =>
                {
                });
                return;
            }

            // ShowLoading here is paired with HideLoading in the finally block, so the overlay
            // also closes if the request throws.
            App.GetMainWindow().ShowLoading();
            try
            {
                // Empties the member list first, so members of an earlier result do not stay
                // visible next to the new groups.
                _bestOfReportModel.ReportTopCustomers = new ObservablePagedCollection<ObservableReportTopWithCustomers>(20);
                // The member handler and the member export leave these values set, so they are
                // reset to ask for group rows rather than members.
                _bestOfReportModel.TopReportFilterParameter.GetMembers = false;
                _bestOfReportModel.TopReportFilterParameter.GroupNameFilter = null;

                var bestOfGroup = (BestOfGroup)_bestOfReportModel.SelectedBestOfGroup;
                // Report.TopReport is called with no recipient, so the rows come back in the
                // response instead of being e-mailed; ReportResult is passed to Function.Waiter
                // together with the call.
                var reportTopResult = await Function.Waiter(() => Report.TopReport(bestOfGroup.ToString(), _bestOfReportModel.TopReportFilterParameter, null), ReportResult);

                // A failed request gives an empty list, so Any() below is false and nothing is
                // selected.
                _bestOfReportModel.ReportTops = reportTopResult.IsSuccessStatusCode
                    ? new ObservableCollection<ObservableReportTop>(
                        reportTopResult.Result.Select(x => new ObservableReportTop(x, bestOfGroup))
                    )
                    : new ObservableCollection<ObservableReportTop>();

                // The scroll, the subscription and the selection happen only when at least one
                // group came back.
                if (_bestOfReportModel.ReportTops.Any())
                {
                    // Scrolls the page down to where the results are shown.
                    PageScrollViewer.ScrollToVerticalOffset(700d);
                    // Removing the handler before adding it keeps exactly one subscription on this
                    // model, however many times the report is run.
                    _bestOfReportModel.PropertyChanged -= _bestOfReportModel_PropertyChanged;
                    _bestOfReportModel.PropertyChanged += _bestOfReportModel_PropertyChanged;
                    // Selecting the first row raises PropertyChanged for SelectedReportTop, which
                    // loads that group's members right away.
                    _bestOfReportModel.SelectedReportTop = _bestOfReportModel.ReportTops.FirstOrDefault();
                }
            }
            finally
            {
                App.GetMainWindow().HideLoading();
            }
        }

        /// <summary>
        /// Loads the members of the selected group in two requests. The first has Take null and is
        /// used only to count the rows; the second fetches the first page of ten. With 37 members,
        /// totalCount is 37 and the first page holds rows 1 to 10.
        /// </summary>
        private async void _bestOfReportModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Ignores every property change except the selected row, and also a cleared selection.
            if (e.PropertyName != nameof(_bestOfReportModel.SelectedReportTop)) { return; }
            if (_bestOfReportModel.SelectedReportTop == null) { return; }

            var selectedBestOfGroup = (BestOfGroup)_bestOfReportModel.SelectedBestOfGroup;

            // topReportFilterParameter below is the model's own filter object, not a copy, so
            // these settings stay on it after the method returns.
            _bestOfReportModel.TopReportFilterParameter.GetMembers = true;
            var groupNameFilter = _bestOfReportModel.SelectedReportTop?.GroupNameOriginal;
            _bestOfReportModel.TopReportFilterParameter.GroupNameFilter = groupNameFilter;
            var topReportFilterParameter = _bestOfReportModel.TopReportFilterParameter;

            // Without a Take limit the server returns all members of the group, and the count is
            // read from that result.
            topReportFilterParameter.Take = null;
            var customerResult = await Function.Waiter(() => Report.MembersOfTopReport(selectedBestOfGroup.ToString(), topReportFilterParameter), CustomerReportResult);
            if (!customerResult.IsSuccessStatusCode)
            {
                _bestOfReportModel.ReportTopCustomers = new ObservablePagedCollection<ObservableReportTopWithCustomers>(20);
                return;
            }
            // Counting the returned rows gives the total that the paged collection uses to show
            // how many pages exist.
            var totalCount = customerResult.Result.Count();

            // The first page starts at offset 0 and holds at most 10 rows.
            topReportFilterParameter.Skip = 0;
            topReportFilterParameter.Take = 10;
            customerResult = await Function.Waiter(() => Report.MembersOfTopReport(selectedBestOfGroup.ToString(), topReportFilterParameter), CustomerReportResult);
            if (!customerResult.IsSuccessStatusCode)
            {
                _bestOfReportModel.ReportTopCustomers = new ObservablePagedCollection<ObservableReportTopWithCustomers>(20);
                return;
            }
            // Wraps each returned member row for binding.
            var reportTopCustomers = customerResult.Result.Select(x => new ObservableReportTopWithCustomers(x));

            // The total from the first request and a page size of 10 go to the paged collection
            // with the first page.
            _bestOfReportModel.ReportTopCustomers = new ObservablePagedCollection<ObservableReportTopWithCustomers>(reportTopCustomers, totalCount, 10);
            // The Next and Previous commands capture the filter object by reference. A later
            // change to shops or days therefore also changes the pages they
            // fetch.
            _bestOfReportModel.ReportTopCustomers.Next = new RelayCommand<IPagedCollection>(async y =>
            {
                // GetMembers, GroupNameFilter and Take are set again on every page request,
                // because the group report and the exports may have changed the shared filter
                // since this group was selected.
                topReportFilterParameter.GetMembers = true;
                topReportFilterParameter.GroupNameFilter = groupNameFilter;
                topReportFilterParameter.Take = 10;
                // The paged collection supplies the offset of the page being requested.
                topReportFilterParameter.Skip = y.Skip;
                customerResult = await Function.Waiter(() => Report.MembersOfTopReport(selectedBestOfGroup.ToString(), topReportFilterParameter), CustomerReportResult);
                // On a failed request the page currently shown is left as it is.
                if (!customerResult.IsSuccessStatusCode) { return; }

                _bestOfReportModel.ReportTopCustomers.CurrentPageElements = new ObservableCollection<ObservableReportTopWithCustomers>(
                    customerResult.Result.Select(x => new ObservableReportTopWithCustomers(x))
                );
            });

            // Works the same way as Next; only the offset that the paged collection passes in
            // differs.
            _bestOfReportModel.ReportTopCustomers.Previous = new RelayCommand<IPagedCollection>(async y =>
            {
                topReportFilterParameter.GetMembers = true;
                topReportFilterParameter.GroupNameFilter = groupNameFilter;
                topReportFilterParameter.Take = 10;
                topReportFilterParameter.Skip = y.Skip;
                customerResult = await Function.Waiter(() => Report.MembersOfTopReport(selectedBestOfGroup.ToString(), topReportFilterParameter), CustomerReportResult);
                if (!customerResult.IsSuccessStatusCode) { return; }
                _bestOfReportModel.ReportTopCustomers.CurrentPageElements = new ObservableCollection<ObservableReportTopWithCustomers>(
                    customerResult.Result.Select(x => new ObservableReportTopWithCustomers(x))
                );
            });
        }

        /// <summary>
        /// Returns the chart icon for this screen's action button.
        /// </summary>
        public string IconText
        {
            get
            {
                return PublicBase.ActionButtonTextChart;
            }
            // The setter ignores any assigned value, so the icon cannot be changed from outside.
            set
            {
            }
        }

        /// <summary>
        /// The save action runs the report. OnClickGetReport is async void, so this method returns
        /// before the request has finished.
        /// </summary>
        public void OnSaveClick()
        {
            OnClickGetReport();
        }

        /// <summary>
        /// Adds the export for all members of the selected group. The check for a selected row runs
        /// before the recipient dialog opens.
        /// </summary>
        public void CreateMemberExcelReportButton()
        {
            ExtraActions.Add(new ExtraAction
            {
                IconText = "\uF2A6",
                ActionName = Globalization.Translate("MembersExcelReport"),
                ClickCommand = new RelayCommand<object>(new Action<object>(o =>
                {
                    var stpSuccesEmailSend = new StackPanel();

                    var materialBox = new MaterialBox { Header = Globalization.Translate("RecipientEMails") };
                    var txtRecipientEMails = new TextBox { Height = 68 };
                    txtRecipientEMails.Text = State.CurrentUserTokenInfo.Email;
                    materialBox.Content = txtRecipientEMails;
                    stpSuccesEmailSend.Children.Add(materialBox);

                    // Without a selected row there is no group name to filter by, so a warning is
                    // shown and no dialog opens.
                    if (_bestOfReportModel.SelectedReportTop == null)
                    {
                        AlertManager.ShowAlert(291, Globalization.Translate("Warning"), Globalization.Translate("PleaseChooseResult"), Globalization.Translate("Close"), s => { });
                        return;
                    }

                    AlertManager.ShowAlert(292, Globalization.Translate("BestOfReport"), stpSuccesEmailSend, Globalization.Translate("Cancel"), Globalization.Translate("Send"), a =>
                    {
                    }, async a =>
                    {
                        //Exception- Require Fields
                        if (string.IsNullOrWhiteSpace(txtRecipientEMails.Text))
                        {
                            AlertManager.ShowAlert(170, Globalization.Translate("Error"), Globalization.Translate("MissingOrIncorrectData"), Globalization.Translate("Close"), s => { });
                            return;
                        }

                        //Exception- check Email Address
                        string result = RecipientEMailsValidator.ValidateEMails(txtRecipientEMails.Text);
                        if (!string.IsNullOrEmpty(result))
                        {
                            AlertManager.ShowAlert(0, Globalization.Translate("EMailValidationError"), Globalization.Translate("CheckMailAddresses") + Environment.NewLine + Environment.NewLine + result, Globalization.Translate("Close"), s => { });
                            return;
                        }

                        try
                        {
                            // Asks for members of the selected group, matched by
                            // GroupNameOriginal.
                            _bestOfReportModel.TopReportFilterParameter.GetMembers = true;
                            _bestOfReportModel.TopReportFilterParameter.GroupNameFilter = _bestOfReportModel.SelectedReportTop?.GroupNameOriginal;
                            // Null Skip and Take request every member of the group, not just the
                            // page on screen.
                            _bestOfReportModel.TopReportFilterParameter.Skip = null;
                            _bestOfReportModel.TopReportFilterParameter.Take = null;

                            var bestOfGroup = (BestOfGroup)_bestOfReportModel.SelectedBestOfGroup;
                            var sendResult = await Report.MembersOfTopReport(bestOfGroup.ToString(), _bestOfReportModel.TopReportFilterParameter, txtRecipientEMails.Text);
                            // The status codes are handled the same way as in the group export:
                            // Accepted means queued, AlreadyReported means an export is already in
                            // progress, and any other status is an error.
                            if (sendResult.StatusCode == HttpStatusCode.Accepted)
                            {
                                AlertManager.ShowAlert(119, Globalization.Translate("Information"), Globalization.Translate("ActionWasTaken"), Globalization.Translate("Close"), p =>
                                {
                                    Keyboard.Focus((IInputElement)MaterialBoxStartDate.Content);
                                });
                            }
                            else if (sendResult.StatusCode == HttpStatusCode.AlreadyReported)
                            {
                                AlertManager.ShowAlert(119, Globalization.Translate("Information"), Globalization.Translate("ProgressAlreadyExists"), Globalization.Translate("Close"), p =>
                                {
                                });
                            }
                            else
                            {
                                AlertManager.ShowAlert(0, Globalization.Translate("Error"), Globalization.Translate("UnableToProcess") + " " + Globalization.Translate("CheckMailAddresses"), Globalization.Translate("Close"), p =>
                                {
                                }, true);
                            }
                        }
                        finally
                        {
                            App.GetMainWindow().HideLoading();
                        }
                    }, true, true);
                }))
            });
        }

        /// <summary>
        /// Toggles a weekday based on whether it is already in the list, not on the checkbox state,
        /// then clears results and rebuilds the filter.
        /// </summary>
        private void DaysOfWeekSelector(object sender, System.Windows.RoutedEventArgs e)
        {
            // The checkbox Tag must hold a boxed int; any other Tag makes this cast throw
            // InvalidCastException.
            var dayOfWeek = (int)((CheckBox)sender).Tag;
            // Checking the box tagged 3 when the list is [1] gives [1,3]; clicking it again gives
            // [1].
            if (!_bestOfReportModel.SelectedDaysOfWeek.Contains(dayOfWeek))
            {
                _bestOfReportModel.SelectedDaysOfWeek.Add(dayOfWeek);
            }
            else
            {
                _bestOfReportModel.SelectedDaysOfWeek.Remove(dayOfWeek);
            }
            _bestOfReportModel.ReportResultCleaner();

            // Written in the order the boxes were clicked, for example "1,3"; with no days
            // selected it is an empty string.
            _bestOfReportModel.TopReportFilterParameter.DaysOfWeek = string.Join(",", _bestOfReportModel.SelectedDaysOfWeek);
        }
    }
}
