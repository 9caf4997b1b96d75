/*
 * Edits one quota gift on a sheet with two sections: an information form and a list of gifts the
 * quota includes or excludes. Both public constructors lead into the private one. It shows the
 * controls, then defers loading: ViewModelInitializer fills the page model from the service,
 * SetEventListeners attaches change handlers, and SetNavigation opens the first section. Each
 * section switch passes through CheckIsChangeData, which can stop the switch and ask the user to
 * save, discard or cancel. Saving first validates, then creates or updates through the page model.
 * A newly created record's sheet is replaced by a sheet for the saved record.
 */
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using LocalizationService;
using Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ApolloServiceProxy;

namespace Apollo.Windows.Main.Screens.GiftQuota.Sheets
{
    /// <summary>
    /// Interaction logic for GiftQuotaSheet.xaml
    /// </summary>
    public partial class GiftQuotaSheet : Sheet, ISavable, IParentSheet
    {
        /// <summary>
        /// Taken from DataContext in ViewModelInitializer. It stays unset until the deferred load
        /// runs.
        /// </summary>
        private GiftQuotaPageModel _giftQuotaPageModel;
        /// <summary>
        /// Section currently shown. It is null until the first successful SetNavigation, and while
        /// it is null CheckIsChangeData returns false, so the first navigation is never held back.
        /// </summary>
        public TreeViewItem ActiveTreeViewItem { get; set; }

        /// <summary>
        /// Campaign list from the constructor. It is given to the page model during loading, and
        /// from there to the sheet opened after a first save.
        /// </summary>
        private System.Collections.Generic.IList<ObservableCampaign> _campaigns;

        /// <summary>
        /// New-record constructor. It builds a default quota gift from the campaign whose Id
        /// matches campaignId and titles the sheet with the bracketed "NewGiftQuota" text.
        /// </summary>
        public GiftQuotaSheet(System.Collections.Generic.IList<ObservableCampaign> campaigns, int campaignId, ScopeType scopeType) : this(
            CreateNewQuotaGift(campaigns?.FirstOrDefault(c => c.Id == campaignId), scopeType),
            campaigns, $"[{Globalization.Translate("NewGiftQuota")}]")
        {
            // This overrides the id from GenerateSheetId. The deferred load queued by the private
            // constructor runs only after this body, so it sees the new-tab identifier and keeps
            // the items link disabled.
            SheetId = Constants.GiftQuotaNewTabIdentifier;
            SheetName = "[" + Globalization.Translate("NewGiftQuota") + "]";
        }

        /// <summary>
        /// Existing-record constructor. The sheet title is the gift's name in upper case, and
        /// activeSection picks the starting section, which defaults to the information section.
        /// </summary>
        public GiftQuotaSheet(ObservableQuotaGift quotaGift, System.Collections.Generic.IList<ObservableCampaign> campaigns, TreeViewItem activeSection = null): this(quotaGift, campaigns, quotaGift.Name?.ToUpper(), activeSection) { }

        /// <summary>
        /// The record's Id as text identifies the sheet. A null gift gives a null id.
        /// </summary>
        public static string GenerateSheetId(ObservableQuotaGift quotaGift)
        {
            if (quotaGift == null)
            {
                return null;
            }
            return quotaGift.Id.ToString();
        }
        /// <summary>
        /// InitializeComponent must run before the load reads DataContext. The items link starts
        /// disabled until loading finishes.
        /// </summary>
        private GiftQuotaSheet(ObservableQuotaGift quotaGift, System.Collections.Generic.IList<ObservableCampaign> campaigns, string sheetName, TreeViewItem activeSection = null)
        {
            SheetName = sheetName;
            SheetId = GenerateSheetId(quotaGift);

            InitializeComponent();
            _campaigns = campaigns;
            ChangeNavigationLinksActiveness(false);

            // The queued work runs after all constructors finish. Its order matters: the listeners
            // attach to the QuotaGift that the load sets, and navigation needs a loaded model for
            // CheckIsChangeData.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                await ViewModelInitializer(quotaGift);
                SetEventListeners();
                SetNavigation(activeSection ?? InformationNavigationItem);
                // The items section is enabled only for saved records.
                ChangeNavigationLinksActiveness(SheetId != Constants.GiftQuotaNewTabIdentifier);
            }));
        }

        #region ISavable

        /// <summary>
        /// Always the save text. Assignments are ignored.
        /// </summary>
        public string IconText
        {
            get => PublicBase.ActionButtonTextSave;
            set { }
        }

        public void OnSaveClick()
        {
            Save(() =>
            {
                App.GetMainWindow().ShowSaveSuccessAnimation();
            });
        }

        #endregion ISavable
        /// <summary>
        /// Defaults a new quota gift to the campaign's full days. For example, a campaign ending at
        /// 14:30 on its last day gives an end time of 23:59 that day. Quota starts at 1, and the
        /// scope is stored as its integer value.
        /// </summary>
        private static ObservableQuotaGift CreateNewQuotaGift(ObservableCampaign campaign, ScopeType scopeType)
        {
            var newQuotaGift = new Models.QuotaGift { CampaignId = campaign.Id };
            newQuotaGift.StartDateTime = campaign.BeginDateTime.Date;
            newQuotaGift.EndDateTime = campaign.EndDateTime.Date.AddHours(23).AddMinutes(59);
            newQuotaGift.Quota = 1;
            newQuotaGift.Scope = (int) scopeType;
                
            return new ObservableQuotaGift(newQuotaGift);
        }

        /// <summary>
        /// Returns true when it has shown the unsaved-changes prompt, so the caller must not
        /// switch. The prompt's Save and Discard actions later call SetNavigation with the wanted
        /// item themselves.
        /// </summary>
        public bool CheckIsChangeData(TreeViewItem treeViewItem)
        {
            if (ActiveTreeViewItem == null) return false;

            var isFormRelatedSectionActiveAndDataIsChanged =
                _giftQuotaPageModel.QuotaGift != null &&
                object.Equals(ActiveTreeViewItem, InformationNavigationItem) &&
                (_giftQuotaPageModel.QuotaGift.HasErrors || _giftQuotaPageModel.QuotaGift.IsChanged);
            // An unsaved record (Id below 1) always counts as changed, whatever section is active.
            // A null QuotaGift makes the comparison false.
            isFormRelatedSectionActiveAndDataIsChanged = _giftQuotaPageModel.QuotaGift?.Id < 1 | isFormRelatedSectionActiveAndDataIsChanged;
            // The gift-list section counts as changed only through IsCollectionChanged, not
            // through the form's flags.
            var isGridRelatedSectionActiveAndDataIsChanged =
                _giftQuotaPageModel?.QuotaGift != null &&
                object.Equals(ActiveTreeViewItem, QuotaGiftItemsNavigationItem) &&
                _giftQuotaPageModel.IsCollectionChanged;
            if (!isFormRelatedSectionActiveAndDataIsChanged && !isGridRelatedSectionActiveAndDataIsChanged)
                return false;

            AlertManager.ShowAlert(162, Globalization.Translate("HaveUnsavedChanges"), Globalization.Translate("SaveChanges"), new[]
            {
                new AlertAction(
                    Globalization.Translate("Save"),
                    p =>
                    {
                        // The switch to the wanted section happens only if the save succeeds.
                        Save(() =>
                        {
                            App.GetMainWindow().ShowSaveSuccessAnimation();
                            SetNavigation(treeViewItem);
                        });
                    }, true),

                new AlertAction(Globalization.Translate("DiscardChanges"), async p =>
                {
                    // if you discard changes, revert data
                    _giftQuotaPageModel.QuotaGift.RevertChanges();
                    // The list edits exist only in memory, so both lists are fetched again from
                    // the service. The flag is then reset so the retried navigation is not
                    // blocked.
                    if (object.Equals(ActiveTreeViewItem, QuotaGiftItemsNavigationItem))
                    {
                        var campaignGifts = await Function.Waiter(() => ApolloServiceProxy.Gift.GetListWithStock(_giftQuotaPageModel.QuotaGift.CampaignId, ActivenessFilter.All), QuotaGiftsItemPage.NotIncludingQuotaGiftsListView);
                        var quotaGiftGifts = await Function.Waiter(() => ApolloServiceProxy.Gift.GetListByQuotaGiftId(_giftQuotaPageModel.QuotaGift.Id), QuotaGiftsItemPage.IncludingQuotaGiftsListView);

                        // The left list holds the campaign gifts minus those already in the quota,
                        // matched by Id. For example, campaign gifts 1, 2, 3 with quota gift 2
                        // leave 1 and 3. If either call fails, the list is empty.
                        _giftQuotaPageModel.NotIncludingQuotaGifts = campaignGifts.IsSuccessStatusCode && quotaGiftGifts.IsSuccessStatusCode
                            ? new ObservableCollection<ObservableGift>(campaignGifts.Result.ExceptBy(quotaGiftGifts.Result, x => x.Id).Select(x => new ObservableGift(x)))
                            : new ObservableCollection<ObservableGift>();

                        _giftQuotaPageModel.IncludingQuotaGifts = quotaGiftGifts.IsSuccessStatusCode
                            ? new ObservableCollection<ObservableGift>(quotaGiftGifts.Result.Select(x => new ObservableGift(x)))
                            : new ObservableCollection<ObservableGift>();

                        _giftQuotaPageModel.IsCollectionChanged = false;
                    }

                    // Retries the switch, which runs CheckIsChangeData again.
                    SetNavigation(treeViewItem);
                }, true),

                new AlertAction(Globalization.Translate("Cancel"), p => { }, true),

            });

            return true;
        }

        private void MouseLeftButtonUpNavigation(object sender, RoutedEventArgs e)
        {
            // Gives null when the sender is not a TreeView or nothing is selected, and
            // SetNavigation then does nothing.
            TreeViewItem treeViewItem = (sender as TreeView)?.SelectedItem as TreeViewItem;
            SetNavigation(treeViewItem);
        }

        /// <summary>
        /// Checks run in order. A missing model does nothing. Validation errors alert and return to
        /// the form. A start after the end alerts. Otherwise SaveInner runs, and successAction runs
        /// only if it returns true.
        /// </summary>
        private async void Save(Action successAction)
        {
            var giftQuota = _giftQuotaPageModel?.QuotaGift;

            if (giftQuota == null)
            {
                return;
            }

            if (giftQuota.HasErrors)
            {
                AlertManager.ShowAlert(151, Globalization.Translate("Warning"), Globalization.Translate("MissingOrIncorrectData") + "\r\n" + Globalization.Translate("FieldValidError"), Globalization.Translate("Ok"), p => { }, true);
                SetNavigation(InformationNavigationItem);
                return;
            }

            if (giftQuota.StartDateTime > giftQuota.EndDateTime)
            {
                AlertManager.ShowAlert(153, Globalization.Translate("Warning"), Globalization.Translate("GreatStartDateError") ?? "", Globalization.Translate("Ok"), p => { }, true);
                return;
            }

            if (await SaveInner())
            {
                successAction?.Invoke();
            }
        }

        /// <summary>
        /// The loading overlay is hidden in finally, so it also clears when a call throws. New
        /// records go through OnSave, which gives the saved gift or null. Existing records go
        /// through OnUpdate.
        /// </summary>
        private async Task<bool> SaveInner()
        {
            App.GetMainWindow().ShowLoading();
            try
            {
                if (SheetId == Constants.GiftQuotaNewTabIdentifier)
                {
                    var quotaGift = await _giftQuotaPageModel.OnSave();
                    if (quotaGift == null)
                    {
                        return false;
                    }

                    // Closes the new-record tab before opening the saved record's sheet on the
                    // gift-list section, so the new-tab identifier is released.
                    NavigationManager.GetActiveScreen().CloseSheet(Constants.GiftQuotaNewTabIdentifier);
                    NavigationManager.SetActiveSheet<GiftQuotaSheet>(new GiftQuotaSheet(quotaGift, _giftQuotaPageModel.Campaigns, QuotaGiftItemsNavigationItem));
                }
                else
                {
                    bool isUpdated = await _giftQuotaPageModel.OnUpdate();
                    // A failed update raises an alert only while there are unsaved edits. With no
                    // edits, it quietly returns false.
                    if (!isUpdated && IsDataDirty)
                    {
                        AlertManager.ShowAlert(-1, Globalization.Translate("Warning"), Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"), Globalization.Translate("Ok"), p => { }, true);
                        return false;
                    }

                    if (!isUpdated)
                    {
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                App.GetMainWindow().HideLoading();
            }
        }

        /// <summary>
        /// Loads member filters, the quota gift, and both gift lists. It then sets whether the
        /// campaign is editable and the list titles. Each list call is given the list view it
        /// fills.
        /// </summary>
        public async Task ViewModelInitializer(ObservableQuotaGift quotaGift)
        {
            _giftQuotaPageModel = (GiftQuotaPageModel)DataContext;

            var memberFilters = await ApolloServiceProxy.MemberFilter.GetList();
            if (memberFilters.IsSuccessStatusCode)
            {
                // The list starts with a "PleaseChoose" entry whose value is null. If the fetch
                // fails, MemberFilters is left unchanged.
                _giftQuotaPageModel.MemberFilters = new System.Collections.Generic.List<Tuple<string, string>> { new Tuple<string, string>(Globalization.Translate("PleaseChoose"), null) };
                foreach (var memberFilter in memberFilters.Result)
                {
                    _giftQuotaPageModel.MemberFilters.Add(new Tuple<string, string>(memberFilter.Name, memberFilter.Guid)); ;
                }
            }

            // Fetches the gift again by Id. On failure, such as for an unsaved record, it keeps
            // the object that was passed in.
            var quotaGiftResult = await ApolloServiceProxy.QuotaGift.Get(quotaGift.Id);
            _giftQuotaPageModel.QuotaGift = quotaGiftResult.IsSuccessStatusCode
                ? new ObservableQuotaGift(quotaGiftResult.Result)
                : quotaGift;

            var campaignGifts = await Function.Waiter(() => ApolloServiceProxy.Gift.GetListWithStock(_giftQuotaPageModel.QuotaGift.CampaignId, ActivenessFilter.All), QuotaGiftsItemPage.NotIncludingQuotaGiftsListView);
            var quotaGiftGifts = await Function.Waiter(() => ApolloServiceProxy.Gift.GetListByQuotaGiftId(_giftQuotaPageModel.QuotaGift.Id), QuotaGiftsItemPage.IncludingQuotaGiftsListView);

            _giftQuotaPageModel.NotIncludingQuotaGifts = campaignGifts.IsSuccessStatusCode && quotaGiftGifts.IsSuccessStatusCode
                    ? new ObservableCollection<ObservableGift>(campaignGifts.Result.ExceptBy(quotaGiftGifts.Result, x => x.Id).Select(x => new ObservableGift(x)))
                    : new ObservableCollection<ObservableGift>();

            _giftQuotaPageModel.IncludingQuotaGifts = quotaGiftGifts.IsSuccessStatusCode
                ? new ObservableCollection<ObservableGift>(quotaGiftGifts.Result.Select(x => new ObservableGift(x)))
                : new ObservableCollection<ObservableGift>();

            // The campaign can be changed only while no gifts are included.
            _giftQuotaPageModel.CampaignFieldHasEditable = _giftQuotaPageModel.IncludingQuotaGifts.Any() == false;
            _giftQuotaPageModel.Campaigns = _campaigns;

            // When selected gifts are included, the left list is titled as the gifts not in the
            // quota and the right list as those in it. Otherwise the two titles swap.
            if (_giftQuotaPageModel.QuotaGift.AreSelectedGiftsIncluded)
            {
                _giftQuotaPageModel.IncludedGiftLeftTitle = Globalization.Translate("NotIncludingQuotaGifts");
                _giftQuotaPageModel.IncludedGiftRightTitle = Globalization.Translate("IncludingQuotaGifts");
            }
            else
            {
                _giftQuotaPageModel.IncludedGiftLeftTitle = Globalization.Translate("IncludingQuotaGifts");
                _giftQuotaPageModel.IncludedGiftRightTitle = Globalization.Translate("NotIncludingQuotaGifts");
            }
        }

        /// <summary>
        /// Must run after ViewModelInitializer. The handlers attach to the QuotaGift instance
        /// present at that moment.
        /// </summary>
        public void SetEventListeners()
        {
            GiftQuotaPageModel giftQuotaPageModel = _giftQuotaPageModel;
            var quotaGift = _giftQuotaPageModel.QuotaGift;
            quotaGift.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case "IsChanged":
                        {
                            // Mirrors the record's change flag into the sheet's dirty state.
                            IsDataDirty = quotaGift.IsChanged;
                            break;
                        }

                    case nameof(quotaGift.Name):
                        {
                            // A new record keeps its bracketed title. Other sheets retitle to the
                            // upper-case name through the dispatcher.
                            if (SheetId != Constants.GiftQuotaNewTabIdentifier)
                            {
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    SheetName = quotaGift.Name?.ToUpper() ?? "";
                                }));
                            }
                            break;
                        }

                    case nameof(quotaGift.CampaignId):
                        {
                            // Changing the campaign resets the dates to the campaign's exact begin
                            // and end times. These are not the whole-day range used for new
                            // records.
                            var selectedCampaign = giftQuotaPageModel.Campaigns.First(x => x.Id == quotaGift.CampaignId);
                            quotaGift.StartDateTime = selectedCampaign.BeginDateTime;
                            quotaGift.EndDateTime = selectedCampaign.EndDateTime;
                            break;
                        }

                    case nameof(quotaGift.AreSelectedGiftsIncluded):
                        {
                            if (quotaGift.AreSelectedGiftsIncluded)
                            {
                                _giftQuotaPageModel.IncludedGiftLeftTitle = Globalization.Translate("NotIncludingQuotaGifts");
                                _giftQuotaPageModel.IncludedGiftRightTitle = Globalization.Translate("IncludingQuotaGifts");
                            }
                            else
                            {
                                _giftQuotaPageModel.IncludedGiftLeftTitle = Globalization.Translate("IncludingQuotaGifts");
                                _giftQuotaPageModel.IncludedGiftRightTitle = Globalization.Translate("NotIncludingQuotaGifts");
                            }

                            break;
                        }
                }
            };

            // change save icon status if collection content is changed
            _giftQuotaPageModel.PropertyChanged += (s, e) =>
            {
                // List moves also mark the sheet dirty.
                if (e.PropertyName == nameof(_giftQuotaPageModel.IsCollectionChanged))
                {
                    IsDataDirty = _giftQuotaPageModel.IsCollectionChanged;
                }
            };
        }

        /// <summary>
        /// Does nothing for null or for the section already shown. Pending changes prompt and stop
        /// the switch. Otherwise the target is matched by Header, and the pane shown becomes
        /// ActiveTreeViewItem.
        /// </summary>
        public void SetNavigation(TreeViewItem treeViewItem)
        {
            if ((treeViewItem == null || object.Equals(treeViewItem, ActiveTreeViewItem)) && treeViewItem == null) return;

            if (object.Equals(treeViewItem, ActiveTreeViewItem)) return;

            if (CheckIsChangeData(treeViewItem)) return;

            if (object.Equals(treeViewItem.Header, InformationNavigationItem.Header))
            {
                ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, InformationNavigationItem);
            }
            else if (object.Equals(treeViewItem.Header, QuotaGiftItemsNavigationItem.Header))
            {
                ActiveTreeViewItem = ToVisible(DetailsPane, QuotaGiftsItemPage, QuotaGiftItemsNavigationItem);
            }
        }

        /// <summary>
        /// Only the gift-list link is toggled, so the information section always stays reachable.
        /// </summary>
        public void ChangeNavigationLinksActiveness(bool isActive)
        {
            SetControlStatus(QuotaGiftItemsNavigationItem, isActive);
        }
    }
}
