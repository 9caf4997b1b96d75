/*
 * Backs a gift editing sheet with bindable state: the gift, its campaigns, stock movements, serial
 * number counts, tags, an hourly activity grid, images and several visibility flags, each raising
 * a change notification when set. OnSave creates a new gift through the service proxy. OnUpdate
 * tries three steps in a fixed order: hourly activity, then gift fields, then images. It returns
 * from the first step that succeeds, and from the gift step even when that step fails. The static
 * AddStock and AddCustomSerialNumbers build input dialogs with AlertManager and post their input
 * to the service, and a successful stock addition raises the static GiftStockAdded event.
 * GetSerialNumbersCount fills the total count before the used count because the used setter
 * derives the unused count from the total.
 */
using Apollo.NavigationBases;
using Apollo.Observables;
using Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ApolloServiceProxy;
using LocalizationService;
using System.Net;
using Apollo.Windows.Main.Screens.Gifts.Sheets.Sections;
using System.Windows;
using Apollo.User_Controls;
using System.Windows.Controls;

namespace Apollo.Windows.Main.Screens.Gifts.Sheets
{
    /// <summary>
    /// Each property setter stores its value first and then raises OnPropertyChanged. A setter that
    /// derives other values assigns them before its own notification, so bindings read the updated
    /// state.
    /// </summary>
    public class GiftPageModel : Models.Observable, ISavableModel<ObservableGift>
    {
        private IList<ObservableCampaign> _campaigns;
        private ObservableGift _gift;
        private ObservableCollection<ObservableGiftStockMovement> _giftStockMovements;
        private bool _isNewGift;
        private bool _isNotNewGift;
        private int _totalGiftStockMovements;
        private Visibility _isPointCampaignVisibility;
        private int _usedSerialNumbers;
        private int _unusedSerialNumbers;
        private ObservableList<MultipleSelectionBoxItem> _tags;
        private ObservableList<MultipleSelectionBoxItem> _selectedTags;
        private Visibility _automaticRevokeUnapprovedCouponOnExpireVisibility;
        private Visibility _expirationDatePickerVisibility;
        private Visibility _expirationDaysVisibility;
        private List<Tuple<string, string>> _memberFilters;
        private ObservableCollection<GiftHourlyActiveRowModel> _giftHourlyActiveModel;
        private bool _giftHourlyActiveModelIsChanged;
        private bool _isManualActivationEnabled;
        private bool _isAutomaticActivationEnabled;
        private bool _manualActivationTypeChecked;
        private bool _automaticActivationTypeChecked;
        private Visibility _giftTypeIsVisible;
        private bool _lockForInfoUser;
        private int _numberOfTotalSerialNumbers;
        private bool _troyGiftGainType;
        private Visibility _troyGiftGainTypeIsVisible;
        private string _troyGiftGainTypeText;
        private ObservableCollection<Observables.ObservableGiftImage> _giftImages;

        public bool ManualActivationTypeChecked
        {
            get { return _manualActivationTypeChecked; }
            set
            {
                _manualActivationTypeChecked = value;
                OnPropertyChanged(nameof(ManualActivationTypeChecked));
            }
        }

        public bool AutomaticActivationTypeChecked
        {
            get { return _automaticActivationTypeChecked; }
            set
            {
                _automaticActivationTypeChecked = value;
                OnPropertyChanged(nameof(AutomaticActivationTypeChecked));
            }
        }

        public bool IsManualActivationEnabled
        {
            get { return _isManualActivationEnabled; }
            set
            {
                _isManualActivationEnabled = value;
                OnPropertyChanged(nameof(IsManualActivationEnabled));
            }
        }

        public bool IsAutomaticActivationEnabled
        {
            get { return _isAutomaticActivationEnabled; }
            set
            {
                _isAutomaticActivationEnabled = value;
                OnPropertyChanged(nameof(IsAutomaticActivationEnabled));
            }
        }

        #region Entities

        public IList<ObservableCampaign> Campaigns
        {
            get { return _campaigns; }
            set
            {
                _campaigns = value;
                // Raises the notification for IsPointCampaignVisibility without recomputing it.
                // That value is only derived in the Gift setter, so Campaigns has to be assigned
                // before Gift for the lookup there to find the gift's campaign.
                OnPropertyChanged(nameof(IsPointCampaignVisibility));
                OnPropertyChanged(nameof(Campaigns));
            }
        }

        public ObservableGift Gift
        {
            get { return _gift; }
            set
            {
                _gift = value;
                // Finds the campaign whose Id equals the gift's CampaignId. A null Campaigns list,
                // a null gift or no match all give a null type, which selects Collapsed. For
                // example, a matching campaign of type Points gives Visible, and a campaign of any
                // type other than the two listed gives Collapsed.
                var currentCampaignType = Campaigns?.FirstOrDefault(x => x.Id == _gift?.CampaignId)?.Type;
                IsPointCampaignVisibility = currentCampaignType == (int)CampaignType.Points || currentCampaignType == (int)CampaignType.PointTransactionImpact ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged(nameof(Gift));
            }
        }

        public ObservableCollection<ObservableGiftStockMovement> GiftStockMovements
        {
            get { return _giftStockMovements; }
            set
            {
                _giftStockMovements = value;
                // Sums the Count of every movement, and DefaultIfEmpty(0) makes an empty
                // collection total 0. For example, counts 10, -3 and 5 give 12. The setter
                // dereferences the new value, so it expects a non-null collection.
                TotalGiftStockMovements = _giftStockMovements.Select(x => x.Count).DefaultIfEmpty(0).Sum();
                // TotalGiftStockMovementsVisibility has no backing field, so its notification is
                // raised here whenever the collection is replaced.
                OnPropertyChanged(nameof(TotalGiftStockMovementsVisibility));
                OnPropertyChanged(nameof(GiftStockMovements));
            }
        }
        #endregion
        #region Properties
        public bool IsNewGift
        {
            get { return _isNewGift; }
            set
            {
                _isNewGift = value;
                // Keeps IsNotNewGift as the exact inverse, so bindings that need the negated flag
                // stay in step with IsNewGift.
                IsNotNewGift = !value;
                OnPropertyChanged(nameof(IsNewGift));
            }
        }

        public bool IsNotNewGift
        {
            get { return _isNotNewGift; }
            set
            {
                _isNotNewGift = value;
                OnPropertyChanged(nameof(IsNotNewGift));
            }
        }

        public Visibility IsPointCampaignVisibility
        {
            get { return _isPointCampaignVisibility; }
            set
            {
                _isPointCampaignVisibility = value;
                OnPropertyChanged(nameof(IsPointCampaignVisibility));
            }
        }

        public int TotalGiftStockMovements
        {
            get { return _totalGiftStockMovements; }
            set
            {
                _totalGiftStockMovements = value;
                OnPropertyChanged(nameof(TotalGiftStockMovements));
            }
        }

        /// <summary>
        /// Computed on each read. It is only re-notified when GiftStockMovements is replaced, not
        /// when items are added to or removed from the existing collection.
        /// </summary>
        public Visibility TotalGiftStockMovementsVisibility
        {
            get
            {
                if (GiftStockMovements == null || !GiftStockMovements.Any())
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        public int NumberOfTotalSerialNumbers
        {
            get { return _numberOfTotalSerialNumbers; }
            set
            {
                _numberOfTotalSerialNumbers = value;
                OnPropertyChanged(nameof(NumberOfTotalSerialNumbers));
            }
        }

        public int UsedSerialNumbers
        {
            get { return _usedSerialNumbers; }
            set
            {
                _usedSerialNumbers = value;
                // Unused is derived from whatever NumberOfTotalSerialNumbers holds at this moment.
                // For example, total 100 and used 30 give 70. Setting the total afterwards does
                // not recompute Unused, so the total must be assigned first.
                UnusedSerialNumbers = NumberOfTotalSerialNumbers - value;
                OnPropertyChanged(nameof(UsedSerialNumbers));
            }
        }

        public int UnusedSerialNumbers
        {
            get { return _unusedSerialNumbers; }
            set
            {
                _unusedSerialNumbers = value;
                OnPropertyChanged(nameof(UnusedSerialNumbers));
            }
        }

        public ObservableList<MultipleSelectionBoxItem> Tags
        {
            get { return _tags; }
            set
            {
                _tags = value;
                OnPropertyChanged(nameof(Tags));
            }
        }

        public ObservableList<MultipleSelectionBoxItem> SelectedTags
        {
            get { return _selectedTags; }
            set
            {
                _selectedTags = value;
                // Each assignment subscribes a handler to the new list. On any change, the handler
                // rebuilds Gift.Tags from the whole selection: each key is parsed as a Guid and a
                // null Color becomes 0. The handler reads Gift when the event fires, so Gift must
                // be set by then, and Guid.Parse throws on a key that is not a Guid.
                SelectedTags.CollectionChanged += (sender, args) =>
                {
                    Gift.Tags = new ObservableList<Models.Tag>(SelectedTags.Select(x => new Models.Tag { Id = Guid.Parse(x.Key), Name = x.Value, Color = x.Color ?? 0 }));
                };
                OnPropertyChanged(nameof(SelectedTags));
            }
        }

        public Visibility ExpirationDaysVisibility
        {
            get { return _expirationDaysVisibility; }
            set
            {
                _expirationDaysVisibility = value;
                OnPropertyChanged(nameof(ExpirationDaysVisibility));
            }
        }

        public Visibility ExpirationDatePickerVisibility
        {
            get { return _expirationDatePickerVisibility; }
            set
            {
                _expirationDatePickerVisibility = value;
                OnPropertyChanged(nameof(ExpirationDatePickerVisibility));
            }
        }

        public Visibility AutomaticRevokeUnapprovedCouponOnExpireVisibility
        {
            get { return _automaticRevokeUnapprovedCouponOnExpireVisibility; }
            set
            {
                _automaticRevokeUnapprovedCouponOnExpireVisibility = value;
                OnPropertyChanged(nameof(AutomaticRevokeUnapprovedCouponOnExpireVisibility));
            }
        }

        public List<Tuple<string, string>> MemberFilters
        {
            get { return _memberFilters; }
            set
            {
                _memberFilters = value;
                OnPropertyChanged(nameof(MemberFilters));
            }
        }

        public ObservableCollection<GiftHourlyActiveRowModel> GiftHourlyActiveModel
        {
            get { return _giftHourlyActiveModel; }
            set
            {
                _giftHourlyActiveModel = value;
                OnPropertyChanged(nameof(GiftHourlyActiveModel));
            }
        }

        /// <summary>
        /// Set by the hourly grid's editing code. OnUpdate reads it to decide whether to send the
        /// grid, and clears it only after a successful save.
        /// </summary>
        public bool GiftHourlyActiveModelIsChanged
        {
            get { return _giftHourlyActiveModelIsChanged; }
            set
            {
                _giftHourlyActiveModelIsChanged = value;
                OnPropertyChanged(nameof(GiftHourlyActiveModelIsChanged));
            }
        }

        public Visibility GiftTypeIsVisible
        {
            get { return _giftTypeIsVisible; }
            set
            {
                _giftTypeIsVisible = value;
                OnPropertyChanged(nameof(GiftTypeIsVisible));
            }
        }

        public bool LockForInfoUser
        {
            get { return _lockForInfoUser; }
            set
            {
                _lockForInfoUser = value;
                OnPropertyChanged(nameof(LockForInfoUser));
            }
        }

        public bool TroyGiftGainType
        {
            get { return _troyGiftGainType; }
            set
            {
                _troyGiftGainType = value;
                OnPropertyChanged(nameof(TroyGiftGainType));
            }
        }

        public Visibility TroyGiftGainTypeIsVisible
        {
            get { return _troyGiftGainTypeIsVisible; }
            set
            {
                _troyGiftGainTypeIsVisible = value;
                OnPropertyChanged(nameof(TroyGiftGainTypeIsVisible));
            }
        }

        public string TroyGiftGainTypeText
        {
            get { return _troyGiftGainTypeText; }
            set
            {
                _troyGiftGainTypeText = value;
                OnPropertyChanged(nameof(TroyGiftGainTypeText));
            }
        }

        public ObservableCollection<ObservableGiftImage> GiftImages
        {
            get { return _giftImages; }
            set
            {
                _giftImages = value;
                OnPropertyChanged(nameof(GiftImages));
            }
        }
        #endregion

        /// <summary>
        /// Gifts outside a points campaign are saved with Points forced to 1. The gift is sent as a
        /// one-element list. Only BadRequest shows an alert; other failures are silent. The caller
        /// always receives an ObservableGift, built from the first returned gift on success or from
        /// null otherwise.
        /// </summary>
        public async Task<ObservableGift> OnSave()
        {
            if (IsPointCampaignVisibility != Visibility.Visible)
            {
                _gift.Points = 1;
            }

            var result = await ApolloServiceProxy.Gift.Create(new List<Models.Gift> { _gift.Entity });
            if (result.StatusCode == HttpStatusCode.BadRequest)
            {
                AlertManager.ShowAlert(0,
                    Globalization.Translate("Warning"),
                    Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"),
                    Globalization.Translate("Ok"), (p => { }), true);

            }
            return new ObservableGift(result.IsSuccessStatusCode ? result.Result.FirstOrDefault() : null);
        }

        public async Task<bool> OnUpdate()
        {
            if (GiftHourlyActiveModelIsChanged)
            {
                // Flattens the grid into one GiftHourlyActive per selected hour cell, each at a
                // whole hour. For example, a row for date D with hours 9 and 14 selected yields
                // two entries, D 09:00 and D 14:00. If no cells are selected, an empty list is
                // sent.
                var times = new List<Models.GiftHourlyActive>();
                foreach (var model in GiftHourlyActiveModel)
                {
                    foreach (var col in model.Hours.Where(x => x.IsSelected))
                    {
                        times.Add(new Models.GiftHourlyActive
                        {
                            Date = model.Date,
                            Time = new TimeSpan(col.Hour, 0, 0)
                        });
                    }
                }

                // On failure the flag stays set and execution falls through to the gift field
                // step.
                var result = await ApolloServiceProxy.GiftHourlyActive.Create(_gift.Id, times);
                if (result.IsSuccessStatusCode)
                {
                    // A successful hourly save returns true at once, so the gift field and image
                    // steps are not reached in this call.
                    Gift.AcceptChanges();
                    GiftHourlyActiveModelIsChanged = false;
                    return true;
                }
            }


            // The field update runs only when the gift has changes and UpdatedDateTime is not
            // among the changed property names. If it is among them, this step is skipped and
            // control moves on to images. A failed update returns false without an alert.
            if (Gift.IsChanged && !Gift.ChangedProperties.Contains("UpdatedDateTime"))
            {
                var result = await ApolloServiceProxy.Gift.Update(_gift.Entity);
                if (result.IsSuccessStatusCode)
                {
                    Gift.AcceptChanges();
                    return true;
                }
                return false;
            }


            // With no image collection there is nothing left to try, and the method reports false.
            if (GiftImages == null)
                return false;

            if (GiftImages.Any(x => x.IsChanged))
            {
                // Images are updated one at a time. A failed update shows an alert, leaves that
                // image unaccepted and makes the method return false.
                foreach (var pageImage in GiftImages.Where(x => x.IsChanged))
                {
                    var result = await ApolloServiceProxy.GiftImage.Update(pageImage.Entity);
                    if (!result.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(-1,
                        Globalization.Translate("Error"),
                        Globalization.Translate("AnErrorOccurred"),
                        Globalization.Translate("Close"), (_ => { }), true);
                        return false;
                    }

                    pageImage.AcceptChanges();
                }

                // Reached only after every changed image was accepted, so the gift's own change
                // tracking is cleared as well.
                Gift.AcceptChanges();
                return true;
            }

            // False therefore means either a failed save or no pending changes; callers cannot
            // tell the two apart from the result.
            return false;
        }

        /// <summary>
        /// Keeps only digits and minus signs, then drops every minus except one at index 0 of the
        /// filtered sequence. For example, " -1a2-3" becomes "-123". Assigning Text raises
        /// TextChanged again, but the second pass leaves the string unchanged, so the recursion
        /// ends there. The caret is moved to the end after the text is replaced.
        /// </summary>
        private static void StockTbox_TextChanged(object sender, RoutedEventArgs e)
        {
            var tbox = sender as TextBox;
            if (tbox == null) return;

            tbox.Text = new string(tbox.Text.Trim().Where(c => char.IsDigit(c) || c == '-').Where((c, i) => c != '-' || i == 0).ToArray());
            tbox.CaretIndex = tbox.Text.Length;
            e.Handled = true;
        }

        /// <summary>
        /// Static, so every subscriber hears about stock added to any gift. It carries only the
        /// gift id.
        /// </summary>
        public static event Action<int> GiftStockAdded;

        /// <summary>
        /// Builds a dialog that shows the current available stock, or ∞ when it has no value, above
        /// a numeric text box. When the cancel button is used, its handler does nothing.
        /// </summary>
        internal static void AddStock(ObservableGift selectedGift, Action action = null)
        {
            if (selectedGift == null) return;

            var panel = new StackPanel();
            panel.Children.Add(new Label
            {
                Content = $"{Globalization.Translate("Information")}: {Globalization.Translate("NegativeStockInformation")}. {Globalization.Translate("Eg")}: \"-10\"",
                Opacity = 0.3
            });

            panel.Children.Add(new Label
            {
                Content = $"{Globalization.Translate("AvailableStock")} : {(selectedGift.AvailableStock.HasValue ? selectedGift.AvailableStock.ToString() : "∞")}",
                Opacity = 0.6,
                FontWeight = System.Windows.FontWeights.Normal
            });

            var box = new User_Controls.MaterialBox
            {
                Header = Globalization.Translate("EnterStockPosts")
            };

            var stockTbox = new TextBox();
            stockTbox.TextChanged += StockTbox_TextChanged;
            box.Content = stockTbox;
            panel.Children.Add(box);

            AlertManager.ShowAlert(177, $"{Globalization.Translate("EnterStock")} ({selectedGift.Name})", panel,
                Globalization.Translate("Cancel"),
                Globalization.Translate("AddNewStock"), async (_) =>
                {
                }, async (a) =>
                {
                    // A lone "-", empty text or a number outside the int range fails here. Any of
                    // these shows a warning and returns without closing the dialog, so the user
                    // can correct the entry.
                    if (stockTbox.Text == "-" || !int.TryParse(stockTbox.Text, out var count))
                    {
                        AlertManager.ShowAlert(178, Globalization.Translate("Warning"), Globalization.Translate("MissingOrIncorrectData"),
                                            Globalization.Translate("Close"), (_) => { }, true);

                        return;
                    }

                    var obj = new ObservableGiftStockMovement(new Models.GiftStockMovement
                    {
                        GiftId = selectedGift.Id,
                        Count = count,
                    });

                    var response = await ApolloServiceProxy.GiftStockMovement.Create(obj.Entity);
                    if (response.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(127, Globalization.Translate("Successfully"),
                            Globalization.Translate("SavingIsSuccessful"),
                            Globalization.Translate("Close"),
                            (s) => { }, true);

                        // Applies the posted count locally instead of reloading, with missing
                        // values starting from 0. For example, StockCount 50 with an entry of -10
                        // becomes 40.
                        selectedGift.StockCount = (selectedGift.StockCount ?? 0) + obj.Count;
                        selectedGift.AvailableStock = (selectedGift.AvailableStock ?? 0) + obj.Count;
                        // After the local totals change, the order is: close the dialog, mark the
                        // gift unchanged, notify GiftStockAdded subscribers, then run the optional
                        // callback.
                        a.Close();
                        selectedGift.AcceptChanges();
                        OnGiftStockAdded(selectedGift.Id);
                        action?.Invoke();
                    }
                    else
                    {
                        AlertManager.ShowAlert(179, Globalization.Translate("Error"), Globalization.Translate("SavingFailed"),
                                            Globalization.Translate("Close"), (s) => { }, true);
                    }
                }, false, true);
        }

        /// <summary>
        /// Builds a dialog with a multi-line box in which each line is one custom serial number. A
        /// live label beneath it shows how many rows will be sent.
        /// </summary>
        internal static void AddCustomSerialNumbers(ObservableGift selectedGift, Action callback)
        {
            if (selectedGift == null) return;

            var panel = new StackPanel();
            panel.Children.Add(new Label
            {
                Content =
                    $"{Globalization.Translate("Information")}: {Globalization.Translate("CustomSerialNumberNewLineInformation")}",
                Opacity = 0.2
            });

            panel.Children.Add(new Label());

            var box = new User_Controls.MaterialBox
            {
                Header = Globalization.Translate("InsertCustomSerialNumbers")
            };

            var customSerialNumbersTbox = new TextBox
            {
                AcceptsReturn = true,
                TextWrapping = TextWrapping.Wrap,
                Height = 300,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };
            box.Content = customSerialNumbersTbox;
            panel.Children.Add(box);

            var countLabel = new Label();
            panel.Children.Add(countLabel);

            customSerialNumbersTbox.TextChanged += ((sender, args) =>
            {
                // Splits on Environment.NewLine, drops empty lines and removes duplicates. For
                // example, the lines A, B, an empty line and A again count as 2 rows. Lines
                // holding only spaces are not empty and are counted.
                var data = customSerialNumbersTbox.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Distinct();
                var list = data.ToList();
                countLabel.Content = $"{list.Count} {Globalization.Translate("Rows")}";
            });

            AlertManager.ShowAlert(180, $"{Globalization.Translate("EnterCustomSerialNumber")}", panel,
                Globalization.Translate("Cancel"),
                Globalization.Translate("Add"), (_) =>
                {
                }, async (a) =>
                {
                    // Parses the text the same way as the live count, so the number sent matches
                    // the label.
                    var data = customSerialNumbersTbox.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Distinct();
                    var list = data.ToList();
                    // On success the callback is invoked without a null check, so callers must
                    // pass one. The dialog is then closed.
                    var response = await ApolloServiceProxy.GiftCustomSerialNumber.Create(selectedGift.Id, list);
                    if (response.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(127, Globalization.Translate("Successfully"),
                            Globalization.Translate("SavingIsSuccessful"),
                            Globalization.Translate("Close"),
                            (s) => { }, true);

                        callback.Invoke();
                        a.Close();
                    }
                    else if (response.StatusCode == HttpStatusCode.Conflict)
                    {
                        // On Conflict the error body is read as a JSON list of strings, naming the
                        // serial numbers that already exist. They are joined one per line into a
                        // second alert whose first button copies them to the clipboard.
                        var conflictMessages =
                               JsonConvert.DeserializeObject<List<string>>(response
                                   .ResponseErrorMessage);
                        var conflictSerialNumbers = string.Join(Environment.NewLine, conflictMessages);

                        AlertManager.ShowAlert(146,
                            Globalization.Translate("Error"),
                            Globalization.Translate("SavingFailed") + $"\n{Globalization.Translate("ExistRecord")} " +
                            $"\n\n {conflictSerialNumbers}",
                            Globalization.Translate("CopyToClipBoard"),
                            Globalization.Translate("Ok"), (x) => { System.Windows.Clipboard.SetText(conflictSerialNumbers); },
                            (x) => { }, true, true);
                    }
                    else
                    {
                        // Any other failure leaves the dialog open after the alert, so the input
                        // can be edited and sent again.
                        AlertManager.ShowAlert(179, Globalization.Translate("Error"), Globalization.Translate("SavingFailed"),
                            Globalization.Translate("Close"), (s) => { }, true);
                    }
                }, false, true);
        }
        
        /// <summary>
        /// Raises GiftStockAdded only when at least one handler is attached.
        /// </summary>
        private static void OnGiftStockAdded(int giftId) => GiftStockAdded?.Invoke(giftId);

        /// <summary>
        /// Requires Gift to be set, and uses the result without checking the response status.
        /// </summary>
        internal async Task GetSerialNumbersCount()
        {
            var apiResult = await ApolloServiceProxy.GiftCustomSerialNumber.GetCounts(Gift.Id);
            var result = apiResult.Result;
            // The total is assigned before the used count, because the UsedSerialNumbers setter
            // computes UnusedSerialNumbers from it. For example, 100 total and 30 used give 70
            // unused.
            NumberOfTotalSerialNumbers = result.NumberOfTotal;
            UsedSerialNumbers = result.NumberOfUsedTotal;
        }
    }
}
