/*
 * Backs the member page's new-receipt entry. It holds a draft receipt, builds a WPF form bound to
 * that draft, checks the draft against local and server rules, and gathers accepted receipts into
 * a selectable collection whose total, visibility and selected count follow its changes. Control
 * runs from OpenNewReceiptPopup, which makes a fresh draft through RefreshNewReceipt and shows the
 * form. The form's Add action runs campaign and time checks, then AddNewReceiptAction, then
 * ValidateReceipt, which ends in AddNewReceipt and a server owner lookup. NewReceipt,
 * SelectedNewReceiptShop and the _receiptPopupCheck flag are shared state: AddNewReceipt sets the
 * flag and ValidateReceipt reads it, so it must be reset before each add.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Expression.Interactivity.Core;
using Xceed.Wpf.Toolkit;
using Apollo.Helpers;
using Apollo.Observables;
using Apollo.User_Controls;
using Models;
using ApolloServiceProxy;
using LocalizationService;
using Newtonsoft.Json;
using RavenClientProxy;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Apollo.Windows.Login;
using AlertControl = Apollo.User_Controls.AlertControl;
using CheckBox = System.Windows.Controls.CheckBox;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    /// <summary>
    /// View model for the new-receipt form and its pending receipts. Most of its members read the
    /// parent page model, so the parameterless constructor leaves them without the data they use.
    /// </summary>
    public class MemberNewReceiptModel : ValidatableObservable
    {
        #region Fields
        /// <summary>
        /// Source of the member, the shop lists, receipt tags, campaign points and the scanner
        /// manager that this model reads and replaces.
        /// </summary>
        private readonly MemberPageModel _parentModel;
        /// <summary>
        /// Pending receipts wrapped with an IsSelected flag. Always reach it through the
        /// NewReceipts property so that change handlers are attached.
        /// </summary>
        private ObservableCollection<Selectable<ObservableReceipt>> _newReceipts;
        /// <summary>
        /// Set to true by AddNewReceipt when it has already shown a conflict alert, so
        /// ValidateReceipt can skip its own amount-warning alert for the same attempt.
        /// </summary>
        private bool _receiptPopupCheck = false;
        /// <summary>
        /// The draft receipt that the form's controls bind to. RefreshNewReceipt replaces it after
        /// each attempt that finishes.
        /// </summary>
        private ObservableReceipt _receipt;
        private int _selectedNewReceiptsCount;
        private ObservableShop _selectedNewReceiptShop;
        private Visibility _isNewReceiptCampaignCheckEnabledVisibility;
        private Visibility _isNewReceiptCampaignCheckDisabledVisibility;
        /// <summary>
        /// Width given to the warning column. ValidateReceipt sets it to 350 for a campaign-date
        /// warning and to 300 for an amount warning.
        /// </summary>
        private int _warningColumnWidth;
        private bool _addNewReceiptButtonIsEnabled;

        #endregion

        #region Constructors

        public MemberNewReceiptModel(MemberPageModel parentModel)
        {
            _parentModel = parentModel;

            // The async lambda runs without being awaited, so the constructor returns before
            // validation finishes. With NewReceipt still null, ValidateReceipt skips every check
            // and ends in RefreshNewReceipt, so this call in effect creates the first draft for
            // the member.
            Action loadData = async () => { await ValidateReceipt(); };

            // The draft needs the member's mobile phone, so loading waits until the parent has a
            // member.
            if (_parentModel.Member != null)
            {
                loadData();
            }
            else
            {
                // With no member yet, loadData is handed to the parent's WhenPropertyChanged for
                // Member instead of running now.
                _parentModel.WhenPropertyChanged(nameof(_parentModel.Member), loadData);
            }

        }
        /// <summary>
        /// Leaves _parentModel unset; it only sets the warning column width.
        /// </summary>
        public MemberNewReceiptModel()
        {
            WarningColumnWidth = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Replacing the draft raises a change so that bindings on the form and grid pick up the
        /// new object.
        /// </summary>
        public ObservableReceipt NewReceipt
        {
            get => _receipt;
            set
            {
                _receipt = value;
                OnPropertyChanged("NewReceipt");
            }
        }
        /// <summary>
        /// Created lazily through its own setter, so even the default collection gets the change
        /// handler attached.
        /// </summary>
        public ObservableCollection<Selectable<ObservableReceipt>> NewReceipts
        {
            get
            {
                if (_newReceipts == null)
                {
                    NewReceipts = new ObservableCollection<Selectable<ObservableReceipt>>();
                }
                return _newReceipts;
            }
            set
            {
                _newReceipts = value;

                if (_newReceipts != null)
                {
                    // The handler is attached to the collection being assigned. Items that are
                    // already inside an assigned collection only get the IsSelected subscription
                    // when the collection first changes.
                    _newReceipts.CollectionChanged += (s, e) =>
                    {
                        // The total and visibility are computed properties, so they must be raised
                        // by hand whenever items are added or removed.
                        OnPropertyChanged(nameof(NewReceiptsTotal));
                        OnPropertyChanged(nameof(NewReceiptVisibility));
                        SetSelectedNewReceiptsCount();
                        // Each change unsubscribes and then resubscribes every item. This keeps
                        // exactly one IsSelected handler per item, including items added since the
                        // last change.
                        _newReceipts.ToList().ForEach(r =>
                        {
                            r.PropertyChanged -= OnIsSelectedPropertyChanged;
                            r.PropertyChanged += OnIsSelectedPropertyChanged;
                        });
                    };
                }

                OnPropertyChanged("NewReceipts");
            }
        }

        /// <summary>
        /// Sum of the amounts of all pending receipts, and 0 when there are none. For example,
        /// pending amounts of 12.50 and 7.50 give 20.00.
        /// </summary>
        public decimal NewReceiptsTotal => NewReceipts.Select(r => r.Value.Amount).DefaultIfEmpty(0).Sum();
        /// <summary>
        /// Collapsed for a null or empty collection, so the pending-receipt area appears only once
        /// a receipt has been accepted.
        /// </summary>
        public Visibility NewReceiptVisibility => NewReceipts == null || !NewReceipts.Any() ? Visibility.Collapsed : Visibility.Visible;

        public Visibility IsNewReceiptCampaignCheckEnabledVisibility
        {
            get => _isNewReceiptCampaignCheckEnabledVisibility;
            set
            {
                _isNewReceiptCampaignCheckEnabledVisibility = value;
                OnPropertyChanged(nameof(IsNewReceiptCampaignCheckEnabledVisibility));
            }
        }
        public Visibility IsNewReceiptCampaignCheckDisabledVisibility
        {
            get => _isNewReceiptCampaignCheckDisabledVisibility;
            set
            {
                _isNewReceiptCampaignCheckDisabledVisibility = value;
                OnPropertyChanged(nameof(IsNewReceiptCampaignCheckDisabledVisibility));
            }
        }

        public bool AddNewReceiptButtonIsEnabled
        {
            get => _addNewReceiptButtonIsEnabled;
            set
            {
                _addNewReceiptButtonIsEnabled = value;
                OnPropertyChanged("AddNewReceiptButtonIsEnabled");
            }
        }

        /// <summary>
        /// Gate used before the form opens. It starts by showing the enabled state. When the mall
        /// turns the campaign check on, it allows the form only if the parent has at least one
        /// campaign point, and it flips the enabled and disabled visibilities to match the result.
        /// </summary>
        public bool IsNewReceiptCampaignCheckEnabledControl()
        {
            IsNewReceiptCampaignCheckEnabledVisibility = System.Windows.Visibility.Visible;
            IsNewReceiptCampaignCheckDisabledVisibility = System.Windows.Visibility.Collapsed;

            // With the mall-level check turned off, the form is always allowed and the enabled
            // state stays visible.
            if (!State.CurrentMallInfo.IsNewReceiptCampaignCheckEnabled)
                return true;

            // Null campaign points count as none, because the comparison with true is false for a
            // null result.
            var controlResult = _parentModel.CampaignPoints?.Any() == true;

            IsNewReceiptCampaignCheckEnabledVisibility = controlResult ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            IsNewReceiptCampaignCheckDisabledVisibility = !controlResult ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            return controlResult;
        }

        public int SelectedNewReceiptsCount
        {
            get => _selectedNewReceiptsCount;
            set
            {
                _selectedNewReceiptsCount = value;
                OnPropertyChanged("SelectedNewReceiptsCount");
            }
        }

        /// <summary>
        /// Bound two-way to the shop picker. Picking a shop copies its board name into the draft,
        /// and clearing the pick writes an empty string. NewReceipt must already exist when this is
        /// set.
        /// </summary>
        public ObservableShop SelectedNewReceiptShop
        {
            get => _selectedNewReceiptShop;
            set
            {
                _selectedNewReceiptShop = value;
                NewReceipt.ShopBoardName = value?.BoardName ?? "";
                OnPropertyChanged(nameof(SelectedNewReceiptShop));
            }
        }

        /// <summary>
        /// Accepts every item, because the Populating handler in OpenNewReceiptPopup does the
        /// actual filtering and supplies ItemsSource itself.
        /// </summary>
        public AutoCompleteFilterPredicate<object> ShopFilter => (string searchText, object obj) => true;

        public int WarningColumnWidth
        {
            get => _warningColumnWidth;
            set
            {
                _warningColumnWidth = value;
                OnPropertyChanged(nameof(WarningColumnWidth));
            }
        }

        #endregion

        #region Commands/Actions

        /// <summary>
        /// Validates the new receipt, adds new receipt to NewReceipts collection if new receipt is valid.
        /// May returns false for valid new receipt, including cases where warnings; notification or alert toasts that require confirmation will return false.
        /// Returns true only if the new receipt is added to NewReceipts collection.
        /// </summary>
        public async Task<bool> ValidateReceipt(AlertControl alertControl = null)
        {
            // Becomes true only when AddNewReceipt reports that the receipt was added. Every
            // rejection path returns false directly.
            var result = false;
            // The member is read before any check. When NewReceipt is null the member's IsActive
            // is never evaluated, because the && stops first.
            var member = _parentModel.Member;
            
            // All checks run only for an existing draft and an active member. Otherwise the method
            // falls through to the refresh at the end.
            if (NewReceipt != null && member.IsActive)
            {
                // Field-level validation errors come first. The alert lists the translated names
                // of the fields in error.
                if (NewReceipt.HasErrors)
                {
                    AlertManager.ShowAlert(151, Globalization.Translate("Warning"), Globalization.Translate("MissingOrIncorrectData") + "\r\n\r\n" + string.Join(Environment.NewLine, NewReceipt.TranslatedErrorFieldNames), Globalization.Translate("Ok"), n => { });
                    return false;
                }
                // The image requirement comes from the logged-in user's token. The form creates
                // the Images list only when this flag is set.
                if (State.CurrentUserTokenInfo.ReceiptsRequireImage && !NewReceipt.Images.Any())
                {
                    AlertManager.ShowAlert(0, Globalization.Translate("Warning"), Globalization.Translate("MissingOrIncorrectData") + "\r\n" + Globalization.Translate("ReceiptImages"), Globalization.Translate("Ok"), n => { });
                    return false;
                }
                // The amount must be positive and fit 16 integer digits with 2 decimals. For
                // example, 0 is rejected, 0.01 passes, and 10000000000000000 is rejected.
                if (NewReceipt.Amount <= 0 || NewReceipt.Amount > 9999999999999999.99m)
                {
                    AlertManager.ShowAlert(238, Globalization.Translate("Warning"), Globalization.Translate("MissingOrIncorrectData") + "\r\n" + Globalization.Translate("Amount"), Globalization.Translate("Ok"), n => { });
                    return false;
                }
                // The date must fit the SQL Server datetime range and must not fall on a later day
                // than today. Only the date part is compared with today, so any time later today
                // still passes.
                if (NewReceipt.ReceiptDateTime < SqlDateTime.MinValue.Value || NewReceipt.ReceiptDateTime > SqlDateTime.MaxValue.Value || DateTime.Today < NewReceipt.ReceiptDateTime.Date)
                {
                    AlertManager.ShowAlert(239, Globalization.Translate("Warning"), Globalization.Translate("NotNextDateInvoice") + "\n" + Globalization.Translate("CheckDateField"), Globalization.Translate("Ok"), n => { });
                    return false;
                }

                
                // A shop maximum that is null or 0 means no limit. With a maximum of 1000, an
                // amount of 1500 is rejected: the form alert is closed, the draft is reset, and
                // the form reopens when the user confirms. SelectedNewReceiptShop must be set
                // here.
                if (SelectedNewReceiptShop.MaxReceiptAmount != null && SelectedNewReceiptShop.MaxReceiptAmount > 0 && NewReceipt.Amount > SelectedNewReceiptShop.MaxReceiptAmount)
                {
                    alertControl?.Close();

                    AlertManager.ShowAlert(240, Globalization.Translate("Warning"), $"{Globalization.Translate("Shop")}: {NewReceipt.ShopBoardName}\n" +
                                                                                  $"{Globalization.Translate("MaxReceiptAmount")}: {SelectedNewReceiptShop.MaxReceiptAmount} \n ", Globalization.Translate("Ok"),
                        async p => await OpenNewReceiptPopup());
                    RefreshNewReceipt(member.MobilePhone);

                    return false;
                }
                if (!State.CurrentMallInfo.IsReceiptDuplicationCheckDisabled)
                {
                    // The number is normalised before the duplicate checks, so " 000123 " becomes
                    // "123". Number must not be null at this point.
                    NewReceipt.Number = NewReceipt.Number.Trim();
                    NewReceipt.Number = NewReceipt.Number.TrimStart('0');

                    // A number made only of zeros or spaces, such as "000", becomes empty after
                    // trimming and is rejected.
                    if (string.IsNullOrWhiteSpace(NewReceipt.Number))
                    {
                        AlertManager.ShowAlert(241, Globalization.Translate("Warning"), Globalization.Translate("ReceiptNumberInvalid"), Globalization.Translate("Ok"), n => { });
                        return false;
                    }

                    // Local duplicate check against the pending receipts: same mall, shop, amount,
                    // number and calendar day. The time of day is ignored, so two receipts at
                    // 10:00 and 18:00 with the same other fields clash.
                    if (NewReceipts.Any(x => x.Value.MallCode == NewReceipt.MallCode
                        && x.Value.ShopBoardName == NewReceipt.ShopBoardName
                        && x.Value.Amount == NewReceipt.Amount
                        && x.Value.Number == NewReceipt.Number
                        && x.Value.ReceiptDateTime.Date == NewReceipt.ReceiptDateTime.Date))
                    {
                        AlertManager.ShowAlert(242, Globalization.Translate("Warning"), Globalization.Translate("RecurringInvoiceError"),
                            Globalization.Translate("Ok"), n => { }, true, new SupportInformationMessage("Support_MemberDetail_NewReceipt_ConflictReceipt_Question"));
                        return false;
                    }
                }

                // The per-shop daily limit is looked up by board name. It is null when the shop is
                // not in the active list or has no limit, and then the next block is skipped.
                var maximumNumberOfReceiptsInADay = _parentModel.Shops.FirstOrDefault(x => x.BoardName == NewReceipt.ShopBoardName)?.MaximumNumberOfReceiptsInADay;
                if (maximumNumberOfReceiptsInADay != null)
                {
                    var alertMessage = Globalization.Translate("MaximumNumberOfReceiptsInADayPerMember") + " (" +
                                       Globalization.Translate("xForThisShop").Replace("X", maximumNumberOfReceiptsInADay.ToString()) + ")\n\n" +
                                       Globalization.Translate("UnableToProcess");

                    // Pending receipts for the same shop and day. Reaching the limit locally
                    // blocks the new one: with a limit of 3 and 3 pending, a fourth is rejected
                    // before any server call.
                    var newCount = NewReceipts.Select(x => x.Value).Count(x => x.ShopBoardName == NewReceipt.ShopBoardName && x.ReceiptDateTime.Date == NewReceipt.ReceiptDateTime.Date);
                    if (newCount >= maximumNumberOfReceiptsInADay)
                    {
                        AlertManager.ShowAlert(-1, Globalization.Translate("Warning"), alertMessage, Globalization.Translate("Ok"), ok => { });
                        return false;
                    }

                    // Server-side count of the member's receipts for this shop on the receipt's
                    // day. The start and end dates are the same day. If the request fails, the
                    // receipt is rejected with a generic error.
                    var queryResult = await ApolloServiceProxy.Receipt.GetTotalCount(_parentModel.Member.MobilePhone, NewReceipt.ShopBoardName, startDate: NewReceipt.ReceiptDateTime.Date, endDate: NewReceipt.ReceiptDateTime.Date);
                    if (!queryResult.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(-1, Globalization.Translate("Warning"),
                            $"{Globalization.Translate("AnErrorOccurred")} " +
                            $"{Globalization.Translate("TryAgainLater")}",
                            Globalization.Translate("Ok"), p => { });
                        return false;
                    }
                    // Stored and pending receipts together must stay below the limit. For example,
                    // with a limit of 3, 2 stored plus 1 pending gives 3, so the receipt is
                    // rejected.
                    if (queryResult.Result + newCount >= maximumNumberOfReceiptsInADay)
                    {
                        AlertManager.ShowAlert(243, Globalization.Translate("Warning"),
                            $"{Globalization.Translate("ActiveReceiptCount")}: {queryResult.Result} \n\n" + alertMessage, Globalization.Translate("Ok"), ok => { });
                        return false;
                    }
                }

                // This second count is taken by the draft's own phone, which RefreshNewReceipt
                // fills from the member. The pending part counts same-shop receipts of any date.
                // The response status is not checked here.
                var totalCountResult = await ApolloServiceProxy.Receipt.GetTotalCount(NewReceipt.MobilePhone, NewReceipt.ShopBoardName, startDate: NewReceipt.ReceiptDateTime.Date, endDate: NewReceipt.ReceiptDateTime.Date);
                var totalCount = totalCountResult.Result + NewReceipts.Count(x => x.Value.ShopBoardName == NewReceipt.ShopBoardName);
                // A threshold of 5 is used when the mall leaves the warning count unset.
                var warnReceiptCount = State.CurrentMallInfo.DefaultWarnReceiptCount ?? 5;

                // The test is for equality, so only the exact threshold triggers the alert. With a
                // threshold of 5, 3 stored plus 2 pending alerts, while a total of 6 passes on
                // without it.
                if (totalCount == warnReceiptCount)
                {

                    var msg = $"{Globalization.Translate("Customer")}: {member.Name} {member.Surname}\n" +
                                          $"{Globalization.Translate("Shop")}: {NewReceipt.ShopBoardName}\n" +
                                          $"{Globalization.Translate("MaxReceiptCount")}: {warnReceiptCount}\n\n" +
                                          $"{Globalization.Translate("ReceiptLimitWarning")}";

                    var msgTextBlock = new TextBlock { Text = msg, TextWrapping = TextWrapping.Wrap };

                    // Save-anyway adds the receipt, resets the draft and reopens the form. The
                    // other button only resets the draft. The callbacks assign result, but the
                    // method returns whatever result holds when ShowAlert returns.
                    AlertManager.ShowAlert(244, Globalization.Translate("Information"), msgTextBlock, Globalization.Translate("SaveAnyway"), Globalization.Translate("Ok"),
                          async p =>
                          {
                              result = await AddNewReceipt(member, NewReceipt, alertControl);
                              RefreshNewReceipt(member.MobilePhone);
                              await OpenNewReceiptPopup();
                          }, n =>
                          {
                              result = false;
                              RefreshNewReceipt(member.MobilePhone);
                          }, true, true);
                    return result;
                }

                // Active campaigns are checked for a limit on how old a receipt may be. Each
                // campaign the receipt is too old for is named in the draft's warning text.
                var campaignsQuery = await ApolloServiceProxy.Campaign.GetList(ActivenessFilter.OnlyActives);
                var removeCampaignNames = new List<string>();

                if (campaignsQuery.IsSuccessStatusCode && campaignsQuery.Result != null)
                {
                    foreach (var item in campaignsQuery.Result)
                    {
                        if (item.NumberOfDaysForWhichPastReceiptsAreAccepted.HasValue)
                        {
                            // The cut-off is today minus N days. With N = 7, a receipt dated 10
                            // days ago falls before the cut-off and is flagged, while one dated 5
                            // days ago is not.
                            var receiptCreateDateLimit = DateTime.Now.Date.AddDays(-item.NumberOfDaysForWhichPastReceiptsAreAccepted.Value).Date;
                            if (receiptCreateDateLimit > NewReceipt.ReceiptDateTime.Date)
                            {
                                removeCampaignNames.Add(item.Name);
                                // The warning is rebuilt from the running list each time, so the
                                // final text names every excluded campaign, separated by commas.
                                var preWarningContent = Globalization.Translate("WillNotEarnTheXCampaignBecauseOfTheInvoiceDate").Replace("{campaignNames}", string.Join(",", removeCampaignNames)) + Environment.NewLine;
                                NewReceipt.Warning = preWarningContent;
                                WarningColumnWidth = 350;
                            }
                        }
                    }
                }

                // Cleared before adding, so that the flag afterwards reflects only a conflict
                // alert raised by this AddNewReceipt call.
                _receiptPopupCheck = false;
                // The receipt is added before the warn-amount check. When that check fires, the
                // method returns false even though the receipt may already be in NewReceipts.
                result = await AddNewReceipt(member, NewReceipt, alertControl);

                // A warn amount that is null or 0 is ignored. Going above it gives an
                // informational alert, not a rejection.
                if (SelectedNewReceiptShop.WarnReceiptAmount != null && SelectedNewReceiptShop.WarnReceiptAmount > 0 && NewReceipt.Amount > SelectedNewReceiptShop.WarnReceiptAmount)
                {
                    // When AddNewReceipt has already shown a conflict alert, the amount alert is
                    // skipped so that two popups do not stack.
                    if (!_receiptPopupCheck)
                    {
						alertControl?.Close();

                        AlertManager.ShowAlert(245, Globalization.Translate("Information"),
                        $"{Globalization.Translate("Shop")}: {NewReceipt.ShopBoardName}\n" +
                        $"{Globalization.Translate("WarnReceiptAmount")}: {SelectedNewReceiptShop.WarnReceiptAmount}\n\n" +
                        $"{Globalization.Translate("InformationalPurposesOnly")}", Globalization.Translate("Ok"),
                        async p => await OpenNewReceiptPopup());
                        // Appended with +=, so any campaign-date warning set above is kept in
                        // front of the amount warning.
                        NewReceipt.Warning += Globalization.Translate("ReceiptAmountWarning").Replace(Constants.PlaceHolder, SelectedNewReceiptShop.WarnReceiptAmount.ToString());
                        WarningColumnWidth = 300;
                        RefreshNewReceipt(member.MobilePhone);

                        return false;
                    }
                    // Resets the flag for the next attempt. No further alert is shown.
                    _receiptPopupCheck = false;
                    return false;

                }
            }

            // The draft is replaced only after a successful add or when the checks were skipped.
            // After a rejection it is kept, because the still-open form is bound to it and the
            // user can correct it.
            if (result || NewReceipt == null || !member.IsActive)
                RefreshNewReceipt(member.MobilePhone);

            return result;
        }

        /// <summary>
        /// Adds new receipt to NewReceipts collection if new receipt is valid.
        /// Returns true only if the new receipt is added to NewReceipts collection.
        /// </summary>
        private async Task<bool> AddNewReceipt(ObservableMember member, ObservableReceipt newReceipt, AlertControl alertControl = null)
        {
            // With duplicate checking off, no owner lookup is made and the receipt is always
            // added. A null number is stored as an empty string.
            if (State.CurrentMallInfo.IsReceiptDuplicationCheckDisabled)
            {
                newReceipt.Number = newReceipt.Number ?? string.Empty;
                NewReceipts.Add(newReceipt.ToSelectable());
                return true;
            }

            try
            {
                // Asks the server who already owns a receipt with this shop, number, amount and
                // date-time. OK means an owner was found, NotFound means the receipt is new, and
                // any other status is treated as an error.
                var foundMemberQueryResult = await ApolloServiceProxy.Member.GetReceiptOwner(newReceipt.ShopBoardName, newReceipt.Number, newReceipt.Amount, newReceipt.ReceiptDateTime);

                switch (foundMemberQueryResult.StatusCode)
                {
                    case System.Net.HttpStatusCode.OK:
                        var foundMember = new ObservableMember(foundMemberQueryResult.Result);
                        // Closes the entry form and opens the found member's sheet on its active
                        // receipts section.
                        Action<AlertControl> openFoundMemberReceipts = p =>
                        {
                            alertControl?.Close();
                            var memberPage = new MemberSheet(foundMember, MemberSheetSection.ActiveReceipts);
                            NavigationManager.GetActiveScreen().SetActiveSheet(memberPage);
                        };
                        var supportMessage = new SupportInformationMessage("Support_MemberDetail_NewReceipt_ConflictReceipt_Question");

                        // When the owner has the same phone as the current member, the receipt is
                        // already this member's own, so there is no other member to open.
                        if (member.MobilePhone == foundMember.MobilePhone)
                        {
                            var message = $"{Globalization.Translate("RecurringInvoiceError")} {Globalization.Translate("ThisInvoiceIsConflictByTheMemberOwnInvoice")}.  \n\n " +
                                          $"{Globalization.Translate("Shop")}: {newReceipt.ShopBoardName} \n " +
                                          $"{Globalization.Translate("Date")}: { newReceipt.ReceiptDateTime.Date.ToShortDateString()} \n " +
                                          $"{Globalization.Translate("ReceiptNumber")}: {newReceipt.Number} \n " +
                                          $"{Globalization.Translate("Amount")}: {newReceipt.Amount}";

                            // Tells ValidateReceipt that a conflict alert is already showing.
                            _receiptPopupCheck = true;
                            AlertManager.ShowAlert(-1, Globalization.Translate("Warning"), message,
                                Globalization.Translate("Ok"),
                                async n =>
                                {
									// Dismissing the alert resets the draft, closes the entry form
									// and opens a fresh form.
									RefreshNewReceipt(member.MobilePhone);
                                    alertControl?.Close();
                                    await OpenNewReceiptPopup();
                                },
                                 true, supportMessage);
                        }
                        else
                        {
                            var message = $"{Globalization.Translate("RecurringInvoiceError")}  \n\n " +
                                          $"{Globalization.Translate("Shop")}: {newReceipt.ShopBoardName} \n " +
                                          $"{Globalization.Translate("Date")}: {newReceipt.ReceiptDateTime.Date.ToShortDateString()} \n " +
                                          $"{Globalization.Translate("ReceiptNumber")}: {newReceipt.Number} \n " +
                                          $"{Globalization.Translate("Amount")}: {newReceipt.Amount}";
                            // Same flag as the own-receipt case, so ValidateReceipt skips its
                            // amount alert here too.
                            _receiptPopupCheck = true;
                            // Shows the other member's name and phone, with one button that opens
                            // their receipts and one that starts a fresh entry.
                            AlertManager.ShowAlert(246, Globalization.Translate("Warning"), $"{message}\n\n " +
                                                                                          $"{Globalization.Translate("FoundMember")}: {foundMember.Name} {foundMember.Surname} \n " +
                                                                                          $"{Globalization.Translate("MobilePhone")}: {foundMember.MobilePhone}",
                                Globalization.Translate("OpenRespectiveRec"), Globalization.Translate("Ok"), openFoundMemberReceipts,
                                async n =>
                                {
									RefreshNewReceipt(member.MobilePhone);
                                    alertControl?.Close();
                                    await OpenNewReceiptPopup();
                                }, true, true, supportMessage);
                        }
                        // A found owner always means the receipt is not added.
                        return false;
                    case System.Net.HttpStatusCode.NotFound:
                        // No owner found, so the receipt is unique on the server and is appended.
                        // The collection's handler then updates the total and the counts.
                        NewReceipts.Add(newReceipt.ToSelectable());
                        return true;
                    default:
                        // Any other status is reported as a generic error, and the draft stays for
                        // a retry.
                        AlertManager.ShowAlert(-1, Globalization.Translate("Warning"),
                            $"{Globalization.Translate("AnErrorOccurred")} " +
                            $"{Globalization.Translate("TryAgainLater")}", Globalization.Translate("Ok"), p => { });
                        return false;
                }
            }
            catch (Exception exc)
            {
                // Context sent with the error report: user token info, member, draft receipt and
                // active screen name, each serialised to JSON.
                var extra = new Dictionary<string, object>()
                {
                    {nameof(State.CurrentUserTokenInfo), JsonHelper.ToJson(State.CurrentUserTokenInfo)},
                    {"ApolloMember", JsonHelper.ToJson(member)},
                    {"NewReceipt", JsonHelper.ToJson(newReceipt)},
                    {"ActiveScreen", NavigationManager.GetActiveScreen().ScreenName}
                };

                // The report is sent to Sentry tagged with the mall code, and the receipt counts
                // as not added. No alert is shown to the user.
                Sentry.CaptureExceptionAsync(exc, extra, State.CurrentMallInfo.Code);
                return false;
            }
        }

        /// <summary>
        /// Builds an empty draft for the given phone: Id 0, the current mall code, a new client
        /// Guid and an empty tag list.
        /// </summary>
        internal void RefreshNewReceipt(string mobilePhone)
        {
            var receipt = new Models.Receipt
            {
                Id = 0,
                MallCode = State.CurrentMallInfo.Code,
                MobilePhone = mobilePhone,
                ClientId = Guid.NewGuid(),
                Tags = new List<Models.Tag>()
            };

            NewReceipt = new ObservableReceipt(receipt);
            // This must run after NewReceipt is replaced, because the shop setter writes an empty
            // board name into the current draft.
            SelectedNewReceiptShop = null;
        }

        /// <summary>
        /// Only IsSelected changes affect the selected count. Other item property changes are
        /// ignored.
        /// </summary>
        private void OnIsSelectedPropertyChanged(object s, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                SetSelectedNewReceiptsCount();
            }
        }
        private void SetSelectedNewReceiptsCount()
        {
            // Reads the field directly. It is called from the collection handler and the item
            // handlers, which exist only once the collection is set.
            SelectedNewReceiptsCount = _newReceipts.Count(x => x.IsSelected == true);
        }

        public async Task OpenNewReceiptPopup()
        {
            // When the campaign-point gate fails, no form is built. The gate's visibilities show
            // the disabled state instead.
            if (!IsNewReceiptCampaignCheckEnabledControl())
                return;

            // Every opening starts from a fresh draft, so values from a previous entry never carry
            // over.
            RefreshNewReceipt(_parentModel.Member.MobilePhone);

            // Fields are bound by name, so each "Amount", "Number" and similar binding path
            // resolves against the new draft through this DataContext.
            var stack = new StackPanel
            {
                Margin = new Thickness(0),
                DataContext = NewReceipt
            };

            // Two columns: a wide one for the shop box and a narrow one, at most 20 wide, for the
            // add-shop button.
            var grd = new Grid();
            grd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
            grd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MaxWidth = 20 });
            stack.Children.Add(grd);

            // Without active shops no receipt can be entered, so an alert is shown and the built
            // panel is dropped.
            if (_parentModel.Shops == null || !_parentModel.Shops.Any())
            {
                AlertManager.ShowAlert(247, Globalization.Translate("Warning"), Globalization.Translate("NoShopFound"), Globalization.Translate("Ok"), ok =>
                {
                    ok.Close();
                });

                return;
            }

            //Terminal Number
            var terminalMb = new MaterialBox()
            {
                Header = Globalization.Translate("TerminalNumber"),
                Visibility = Visibility.Collapsed
            };
            // The terminal field stays collapsed until a shop with terminal numbers is chosen.
            terminalMb.SetBinding(MaterialBox.SelectedValueProperty, new Binding("TerminalNumber"));
            var terminalAst = new Xceed.Wpf.Toolkit.AutoSelectTextBox
            {
                AutoSelectBehavior = Xceed.Wpf.Toolkit.AutoSelectBehavior.OnFocus,
            };
            terminalMb.Content = terminalAst;
            terminalAst.SetBinding(TextBox.TextProperty, new Binding("TerminalNumber") { Mode = BindingMode.TwoWay });

            var mbShop = new MaterialBox { Header = Globalization.Translate("Shop") };
            mbShop.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ShopBoardName"));

            var acbShop = new AutoCompleteBox { ValueMemberPath = "BoardName" };
            acbShop.SetBinding(AutoCompleteBox.ItemsSourceProperty, new Binding("Shops"));
            // On leaving the shop box, text that matches a board name exactly loads that shop's
            // terminal numbers into the draft. Any other text is wiped from both the box and the
            // draft's shop name, held through the parent's model reference.
            acbShop.LostFocus += async (object sender, RoutedEventArgs args) =>
            {
                if (acbShop is AutoCompleteBox box && _parentModel.Shops != null && _parentModel.Shops.Any(a => a.BoardName == box.Text))
                {
                    terminalMb.Visibility = Visibility.Collapsed;
                    NewReceipt.ShopTerminalNumbers = _parentModel.Shops.FirstOrDefault(x => x.BoardName == box.Text).TerminalNumbers;

                    if (!string.IsNullOrEmpty(NewReceipt.ShopTerminalNumbers))
                    {
                        terminalMb.Visibility = Visibility.Visible;

                        // A short 250 ms pause lets the newly visible terminal field finish layout
                        // before it takes focus.
                        await Task.Delay(250);

                        terminalAst.Focus();
                    }
                }
                else if (acbShop is AutoCompleteBox box2)
                {
                    box2.Text = "";
                    _parentModel.MemberNewReceiptModel.NewReceipt.ShopBoardName = "";
                }
            };


            acbShop.ItemFilter = ShopFilter;
            acbShop.ItemTemplate = Application.Current.Resources["ShopSearchTemplate"] as DataTemplate;
            // The built-in population is cancelled and results are supplied here instead. Typed
            // text and shop names are matched on board name or company name, after folding Turkish
            // letters to plain ones and ignoring case.
            acbShop.Populating += (s, e) =>
            {
                if (!(s is AutoCompleteBox sac)) return;
                e.Cancel = true;
                // The folding is applied to both sides. For example, typing "çarşı" becomes
                // "carsi" and still matches a shop named "Carsi Cafe".
                Func<string, string> destroyI = str => str.Replace("İ", "i").Replace("I", "i").Replace("ı", "i").Replace("ğ", "g").Replace("Ğ", "g").Replace("ü", "u").Replace("Ü", "u")
                .Replace("ş", "s").Replace("Ş", "s").Replace("ç", "c").Replace("Ç", "c").Replace("ö", "o").Replace("Ö", "o");
                var keyword = destroyI(acbShop.SearchText);
                // The order is: board-name prefix matches first, then company-name prefix matches,
                // then the remaining matches. Each key is a bool where false sorts first.
                acbShop.ItemsSource = _parentModel.Shops
                    .Where(x => destroyI(x.BoardName).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) > -1
                             || destroyI(x.CompanyName).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) > -1)
                    .OrderBy(x => !destroyI(x.BoardName).StartsWith(keyword, StringComparison.CurrentCultureIgnoreCase)).ThenBy(x => !destroyI(x.CompanyName).StartsWith(keyword, StringComparison.CurrentCultureIgnoreCase))
                    .ThenBy(x => destroyI(x.BoardName).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) == -1).ThenBy(x => destroyI(x.CompanyName).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) == -1)
                    .ToList();
                // Tells the box that its item list is ready, which completes the cancelled
                // population.
                sac.PopulateComplete();
            };
            mbShop.Content = acbShop;

            // The shop box binds against this model rather than the draft, so that selection goes
            // through SelectedNewReceiptShop and its setter.
            acbShop.DataContext = this;
            acbShop.SetBinding(AutoCompleteBox.SelectedItemProperty, new Binding("SelectedNewReceiptShop") { Mode = BindingMode.TwoWay });

            grd.Children.Add(mbShop);
            stack.Children.Add(terminalMb);

            // Add shop button
            var available = State.CurrentMallInfo.CanInformationUserViewShopMenu || (State.CurrentUserTokenInfo.Level == UserLevel.Administrator || State.CurrentUserTokenInfo.Level == UserLevel.HeadQuarter);
            var addNewShopButton = new Button
            {
                Content = "+",
                IsTabStop = false,
                Visibility = available ? Visibility.Visible : Visibility.Collapsed,
                Style = Application.Current.Resources["FlatButton"] as Style,
                Width = 20,
                FontSize = 24,
                Margin = new Thickness(0, 0, 7, 2),
                HorizontalAlignment = HorizontalAlignment.Right,
                ToolTip = Globalization.Translate("AddNewShop"),
                Command = new ActionCommand(() =>
                {
                    MainWindow.AddNewQuickShop(async () =>
                    {
                        // After a quick shop is created, all shops are reloaded. The parent's full
                        // list and its active-only list are rebuilt from the same response.
                        var result = await ApolloServiceProxy.Shop.GetList(ActivenessFilter.All);
                        if (result.IsSuccessStatusCode)
                        {
                            _parentModel.AllShops = result.Result.Select(x => new ObservableShop(x)).ToList();
                            _parentModel.Shops = result.Result.Where(x => x.IsActive).Select(x => new ObservableShop(x)).ToList();

                            // The active shop with the latest creation time is taken as the new
                            // one and selected in both the box and the draft.
                            var newShop = _parentModel.Shops.OrderByDescending(x => x.CreatedDateTime).FirstOrDefault();
                            if (!string.IsNullOrEmpty(newShop?.BoardName))
                            {
                                acbShop.SelectedItem = newShop;
                                NewReceipt.ShopBoardName = newShop.BoardName;
                            }
                        }
                    });
                })
            };
            grd.Children.Add(addNewShopButton);


            //Amount
            var mbAmount = new MaterialBox
            {
                Header = Globalization.Translate("Amount"),
            };
            mbAmount.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Amount"));
            var amount = new DecimalBox();
            // Parsed and shown with the current culture, so the decimal separator follows the
            // user's settings.
            amount.SetBinding(DecimalBox.ValueProperty, new Binding("Amount") { Mode = BindingMode.TwoWay, ConverterCulture = CultureInfo.CurrentCulture });
            mbAmount.Content = amount;

            stack.Children.Add(mbAmount);

            //Number
            var mbNumber = new MaterialBox { Header = Globalization.Translate("Number") };
            mbNumber.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Number"));

            var number = new Xceed.Wpf.Toolkit.AutoSelectTextBox
            {
                AutoSelectBehavior = Xceed.Wpf.Toolkit.AutoSelectBehavior.OnFocus
            };
            mbNumber.Content = number;
            number.SetBinding(TextBox.TextProperty, new Binding("Number") { Mode = BindingMode.TwoWay });

            var mbReceiptDate = new MaterialBox
            {
                Header = Globalization.Translate("ReceiptDate"),
            };
            mbReceiptDate.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ReceiptDateTime"));

            // Both pickers allow dates up to the end of the day one year from now, above a fixed
            // lower bound. ValidateReceipt still rejects any later day than today.
            var maxDate = DateTime.Now.AddYears(1);
            var dayPicker = new DateTimePicker
            {
                AllowSpin = false,
                TimePickerVisibility = Visibility.Hidden,
                TimePickerAllowSpin = false,
                TextAlignment = TextAlignment.Left,
                AutoCloseCalendar = true,
                ShowButtonSpinner = false,
                Format = DateTimeFormat.ShortDate,
                Maximum = new DateTime(maxDate.Year, maxDate.Month, maxDate.Day, 23, 59, 59, maxDate.Kind),
                Minimum = new DateTime(2009, 1, 1, 0, 0, 0),
            };

            mbReceiptDate.Content = dayPicker;
            // The date and time pickers bind the same ReceiptDateTime, so changing either one
            // edits the single date-time value.
            dayPicker.SetBinding(DateTimePicker.ValueProperty, new Binding("ReceiptDateTime") { Mode = BindingMode.TwoWay });      

            var mbReceiptHour = new MaterialBox
            {
                Header = Globalization.Translate("ReceiptHour"),
            };
            mbReceiptHour.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ReceiptDateTime"));

            var timePicker = new DateTimePicker
            {
                AllowSpin = false,
                TimePickerVisibility = Visibility.Visible,
                TimePickerAllowSpin = false,
                TextAlignment = TextAlignment.Left,
                AutoCloseCalendar = true,
                ShowButtonSpinner = false,
                Format = DateTimeFormat.Custom,
                FormatString = "HH:mm",
                Maximum = new DateTime(maxDate.Year, maxDate.Month, maxDate.Day, 23, 59, 59, maxDate.Kind),
                Minimum = new DateTime(2009, 1, 1, 0, 0, 0),
            };
            mbReceiptHour.Content = timePicker;
            timePicker.SetBinding(DateTimePicker.ValueProperty, new Binding("ReceiptDateTime") { Mode = BindingMode.TwoWay });

            stack.Children.Add(mbNumber);
            stack.Children.Add(mbReceiptDate);
                 
            stack.Children.Add(mbReceiptHour);

            //Tags
            if (_parentModel.ReceiptTags != null && _parentModel.ReceiptTags.Any())
            {
                var tagLabel = new Label()
                {
                    Content = Globalization.Translate("Tags"),
                    Margin = new Thickness(0, 10, 0, 0)
                };
                stack.Children.Add(tagLabel);

                foreach (var tag in _parentModel.ReceiptTags)
                {
                    // Hyphens are stripped from the id text because WPF element names cannot
                    // contain them.
                    var checkBox = new CheckBox() { Name = $"name_{tag.Id.ToString().Replace("-", string.Empty)}" };
                    checkBox.Checked += (object sender, RoutedEventArgs args) =>
                    {
                        if (((CheckBox)sender).IsChecked.HasValue)
                        {
                            if (((CheckBox)sender).IsChecked.Value == true)
                            {
                                // A copy of the tag is added when it is checked. Unchecking
                                // removes the first draft tag with the same Id.
                                NewReceipt.Tags.Add(new Models.Tag() { Id = tag.Id, Name = tag.Name, Color = tag.Color });
                            }
                        }
                    };
                    checkBox.Unchecked += (object sender, RoutedEventArgs args) =>
                    {
                        if (((CheckBox)sender).IsChecked.HasValue)
                        {
                            if (((CheckBox)sender).IsChecked.Value == false)
                            {
                                NewReceipt.Tags.Remove(NewReceipt.Tags.FirstOrDefault(x => x.Id == tag.Id));
                            }
                        }
                    };

                    var mb = new MaterialBox()
                    {
                        Header = tag.Name,
                        Content = checkBox
                    };
                    stack.Children.Add(mb);
                }
            }

            //Images

            if (State.CurrentUserTokenInfo.ReceiptsRequireImage)
            {
                // The list is created only here, which ValidateReceipt's image check then relies
                // on.
                NewReceipt.Images = new List<Models.ReceiptImage>();
                var wrapper = new StackPanel();
                stack.Children.Add(wrapper);
                var fileMb = new MaterialBox { Header =Globalization.Translate("ReceiptImages") };
                var imagesWrapper = new UniformGrid { Columns = 4, HorizontalAlignment = HorizontalAlignment.Center };
                var labelMsg = new Label() { Content = Globalization.Translate("PleaseScan") };
                fileMb.Content = new StackPanel() { Children = { labelMsg, imagesWrapper } };
                wrapper.Children.Add(fileMb);

                var imgSelector = new ImageSelector { Margin = new Thickness(0, 15, 0, 10) };
                imagesWrapper.Children.Add(imgSelector);

                // Removing an image drops the entry with the matching old visual id, recounts the
                // images, shows the scan prompt again when none are left, and removes that
                // selector.
                EventHandler<EventArgs> onVisualRemoved = (s, e) =>
                {
                    var args = e as VisualIdChangedArgs;

                    NewReceipt.Images?.Remove(NewReceipt.Images?.FirstOrDefault(x => x.VisualId == args.OldId));
                    NewReceipt.NumberOfImages = NewReceipt.Images?.Count ?? 0;
                    labelMsg.Visibility = NewReceipt.NumberOfImages > 0 ? Visibility.Collapsed : Visibility.Visible;

                    imagesWrapper.Children.Remove((ImageSelector)s);
                };

                EventHandler<EventArgs> onNewVisualLoaded = null;
                // A filled selector becomes delete-only and its visual id is recorded on the
                // draft. A fresh empty selector with the same handlers is then appended, and
                // imgSelector moves to it.
                onNewVisualLoaded = (s, e) =>
                {
                    var loadedSelector = (ImageSelector)s;

                    if (loadedSelector == null) return;

                    loadedSelector.DeleteButtonIsVisible = true;
                    loadedSelector.BrowseButtonIsVisible = false;
                    loadedSelector.BrowseButton.IsEnabled = false;
                    loadedSelector.BrowseButton.Content = "";

                    NewReceipt.Images.Add(new Models.ReceiptImage { VisualId = loadedSelector.VisualId.Value });
                    NewReceipt.NumberOfImages = NewReceipt.Images.Count;
                    labelMsg.Visibility = NewReceipt.NumberOfImages > 0 ? Visibility.Collapsed : Visibility.Visible;

                    imgSelector = new ImageSelector { Margin = new Thickness(0, 15, 0, 10) };
                    imgSelector.NewVisualLoaded += onNewVisualLoaded;
                    imgSelector.VisualRemoved += onVisualRemoved;

                    imagesWrapper.Children.Add(imgSelector);
                };

                imgSelector.NewVisualLoaded += onNewVisualLoaded;
                imgSelector.VisualRemoved += onVisualRemoved;

                // Any scanner manager from an earlier form is disposed, with its errors ignored,
                // before a new one is created, so that only one manager is active.
                if (_parentModel.ActiveScanSnapManager != null)
                {
                    try
                    {
                        _parentModel.ActiveScanSnapManager.Dispose();
                    }
                    catch
                    {
                        // ignored
                    }

                    _parentModel.ActiveScanSnapManager = null;
                }

                _parentModel.ActiveScanSnapManager = new ScanSnapManager();
                // Each scanned file path, with line breaks removed, is uploaded into the current
                // empty selector on the UI dispatcher. Its load event then adds the next empty
                // slot.
                _parentModel.ActiveScanSnapManager.ImageScanned += async (s, e) =>
                {
                    foreach (var path in e.ImagePaths)
                    {
                        await Application.Current.Dispatcher.Invoke(async () =>
                        {
                            await imgSelector.Upload(path.Replace(Environment.NewLine, string.Empty));
                        });
                    }
                };
            }


            var activeCampaigns = await ApolloServiceProxy.Campaign.GetList(ActivenessFilter.OnlyActives);

            if (activeCampaigns.Result != null)
            {
                if (_parentModel.Member.IsMallPersonnel == true)
                {
                    // Mall personnel may enter receipts only if some active campaign allows them.
                    // An empty campaign list also blocks them, because All is true on an empty
                    // sequence.
                    if (activeCampaigns.Result.All(q => !q.IsMallPersonelAllowed))
                    {

                        AlertManager.ShowAlert(248, Globalization.Translate("Warning"),
                            $"{Globalization.Translate("TheMemberCannotAttendToCampaigns")}", new[]
                            {
                                new AlertAction(Globalization.Translate("Close"), b =>
                                {
                                    b.Close();
                                }, true)
                            }, animationSpeed: 500d);
                        return;
                    }
                }
            }
            
            AlertManager.ShowAlert(249, Globalization.Translate("NewReceipt") + " (" + _parentModel.Member.Name + " " + _parentModel.Member.Surname + " 📞 " + _parentModel.Member.MobilePhone + ")", stack, new[]
            {
                    new AlertAction(Globalization.Translate("Close"), p => {
                        // Closing the form releases the scanner manager, ignoring dispose errors.
                        if(_parentModel.ActiveScanSnapManager!=null)
                        {
                            try
                            {
                                _parentModel.ActiveScanSnapManager.Dispose();
                            }
                            catch
                            {
                                // ignored
                            }

                            _parentModel.ActiveScanSnapManager = null;
                        }
                    }, true),
                    new AlertAction(Globalization.Translate("Add"), async p => {
                        if (activeCampaigns.Result != null && activeCampaigns.Result.Any())
                        {
                            // Below the lowest campaign minimum the user is asked to confirm. An
                            // empty amount skips this, because comparing with a null value is
                            // false.
                            var minimumAmount = activeCampaigns.Result.Min(q => q.MinimumAmount);
                            if (minimumAmount > amount.Value)
                            {
                                var warningContent = Globalization.Translate("TheReceiptWillNotGiveTheCustomerEarning").Replace("{minamount}", minimumAmount.ToString("c", State.CurrentCultureInfo));
                                await ShowAlertMessage(warningContent, p);
                                return;
                            }
                        }

                        // A confirmation is asked when no active campaign spans the chosen day.
                        // With an empty active-campaign list this always fires.
                        if (activeCampaigns.IsSuccessStatusCode && activeCampaigns.Result != null
                            && activeCampaigns.Result.All(q => q.BeginDateTime > dayPicker.Value || q.EndDateTime < dayPicker.Value))
                        {
                            await ShowAlertMessage(Globalization.Translate("NotFoundActiveCampaigns"), p);
                            return;
                        }

                        // Receipt hours outside 10 to 22 ask for confirmation. For example, 23:15
                        // warns while 22:59 does not. Edit returns focus to the time picker.
                        if (timePicker.Value.HasValue && dayPicker.Value.HasValue
                            && (timePicker.Value.Value.Hour < 10 || timePicker.Value.Value.Hour > 22))
                        {
                            var receiptTimeMessage = Globalization.Translate("ReceiptTime").Replace("{receipttime}", dayPicker.Value.Value.ToString("t"));
                            AlertManager.ShowAlert(250, Globalization.Translate("Warning"), receiptTimeMessage,
                                Globalization.Translate("Continue"), Globalization.Translate("Edit"), async n =>
                                {
                                    await AddNewReceiptAction(p);
                                    n.Close();
                                }, m =>
                                {
                                    timePicker.Focusable = true;
                                    timePicker.Focus();
                                    m.Close();
                                }, true, true);
                            return;
                        }

                        await AddNewReceiptAction(p);
                    })
				
            }, 70);
        }

        /// <summary>
        /// On success a fresh form is opened and the current one closed. On failure the form stays
        /// open with its draft for correction.
        /// </summary>
        private async Task AddNewReceiptAction(AlertControl p)
        {
            if (await ValidateReceipt(p))
            {
                await OpenNewReceiptPopup();
                p.Close();
            }
        }

        /// <summary>
        /// Continue runs the normal add path. Edit only closes this warning and leaves the form as
        /// it was.
        /// </summary>
        private async Task ShowAlertMessage(string warningContent, AlertControl p)
        {
            AlertManager.ShowAlert(251, Globalization.Translate("Warning"), warningContent,
                            Globalization.Translate("AcceptInvoice"), Globalization.Translate("Edit"), async n =>
                            {
                                await AddNewReceiptAction(p);
                                n.Close();
                            }, m => m.Close(), true, true);
        }

        #endregion
    }
}
