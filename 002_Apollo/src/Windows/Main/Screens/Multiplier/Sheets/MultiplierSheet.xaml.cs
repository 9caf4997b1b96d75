/*
 * Drives the editor for one multiplier, either a new one or one loaded from the service, across
 * three sections: information, included shops and included QR codes. The constructor disables the
 * shop and QR links and queues InitializeSheet on the dispatcher. InitializeSheet loads the page
 * model through ViewModelInitializer, hooks the change listeners, opens the first section and
 * enables the links only for a saved multiplier. Every section change goes through SetNavigation,
 * and CheckIsChangeData can stop it to ask whether unsaved edits should be saved, discarded or
 * kept. Saving runs Save's checks and then SaveInner, and all of these share _multiplierPageModel,
 * ActiveTreeViewItem and SheetId, which marks a sheet as new.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Multiplier.Sheets.Sections;
using ApolloServiceProxy;
using LocalizationService;
using Models;

namespace Apollo.Windows.Main.Screens.Multiplier.Sheets
{
    /// <summary>
    /// Interaction logic for MultiplierSheet.xaml
    /// </summary>
    public partial class MultiplierSheet : Sheet,ISavable ,IParentSheet
    {
        /// <summary>
        /// Taken from DataContext in ViewModelInitializer and written back there. It is null until
        /// that runs, which is why the handlers guard it with null checks.
        /// </summary>
        private MultiplierPageModel _multiplierPageModel;
        /// <summary>
        /// Section to open once initialization finishes. It is read only by the queued
        /// InitializeSheet, so code on the UI thread can still set it right after construction, as
        /// SaveInner does.
        /// </summary>
        private TreeViewItem _initialSection;

        /// <summary>
        /// Section currently shown; null until the first SetNavigation. Save and CheckIsChangeData
        /// use it to decide which checks apply.
        /// </summary>
        public TreeViewItem ActiveTreeViewItem { get; set; }

        /// <summary>
        /// The chained constructor sets SheetId from the default multiplier. This body then
        /// replaces it with the new-tab identifier, before the queued InitializeSheet reads it, and
        /// that identifier is what marks the sheet as new everywhere else.
        /// </summary>
        public MultiplierSheet(int campaignId) : this(CreateNewMultiplier(campaignId), Globalization.Translate("NewMultiplier"))
        {
            SheetId = Constants.MultiplierNewTabIdentifier;
            SheetName = Globalization.Translate("NewMultiplier");
        }

        /// <summary>
        /// Sheet for an existing multiplier, titled with its name and optionally opened on a given
        /// section.
        /// </summary>
        public MultiplierSheet(ObservableMultiplier multiplier, TreeViewItem activeSection = null) :
            this(multiplier, multiplier.Name, activeSection) { }

        /// <summary>
        /// Uses the multiplier's Id as the sheet key, for example Id 42 gives "42". A null
        /// multiplier gives null.
        /// </summary>
        public static string GenerateSheetId(ObservableMultiplier observableMultiplier)
        {
            return observableMultiplier?.Id.ToString();
        }

        /// <summary>
        /// Shared constructor: sets the title and key, builds the XAML and then defers the loading.
        /// </summary>
        private MultiplierSheet(ObservableMultiplier multiplier, string sheetName, TreeViewItem activeSection = null)
        {
            SheetName = sheetName;
            SheetId = GenerateSheetId(multiplier);

            InitializeComponent();
            // The shop and QR links stay disabled until InitializeSheet confirms that the
            // multiplier already exists.
            ChangeNavigationLinksActiveness(false);

            // The network loading runs later on the dispatcher, after every constructor body has
            // finished. It therefore sees the final SheetId and _initialSection.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                await InitializeSheet(multiplier);
            }));
            _initialSection = activeSection;
        }

        /// <summary>
        /// Also used by the Retry actions in ViewModelInitializer. It returns early when no
        /// multiplier was loaded, and the section links then stay disabled.
        /// </summary>
        private async Task InitializeSheet(ObservableMultiplier multiplier)
        {
            await ViewModelInitializer(multiplier);
            if (_multiplierPageModel?.Multiplier == null)
                return;

            SetEventListeners();

            // Falls back to the information section when no section was requested.
            SetNavigation(_initialSection ?? InformationNavigationItem);

            // A new multiplier must be saved before its shops or QR codes can be edited.
            ChangeNavigationLinksActiveness(SheetId != Constants.MultiplierNewTabIdentifier);
        }

        /// <summary>
        /// Always returns the shared save caption; assignments are ignored.
        /// </summary>
        public string IconText
        {
            get => Apollo.PublicBase.ActionButtonTextSave;
            set { }
        }

        #region SAVE
        
        /// <summary>
        /// Clears the search text of the shops section model, which exists only after a shops or QR
        /// section has been opened.
        /// </summary>
        private void BeforeSave()
        {
            if (_multiplierPageModel.MultiplierIncludedShopsSectionModel != null)
                _multiplierPageModel.MultiplierIncludedShopsSectionModel.SearchString = string.Empty;
        }

        /// <summary>
        /// The success animation plays only when Save reaches SaveInner and SaveInner returns true.
        /// </summary>
        public void OnSaveClick()
        {
            BeforeSave();
            Save(() =>
            {
                App.GetMainWindow().ShowSaveSuccessAnimation();
            });
        }
        #endregion

        /// <summary>
        /// Defaults for a new multiplier: active, value 1, valid every day with no hour limits. The
        /// end date works out as follows: if today is 10 March, AddMonths(1) gives 10 April 00:00,
        /// AddDays(1) gives 11 April 00:00 and AddSeconds(-1) gives 10 April 23:59:59.
        /// ViewModelInitializer replaces these dates with the chosen campaign's dates when that
        /// campaign is found.
        /// </summary>
        private static ObservableMultiplier CreateNewMultiplier(int campaignId)
        {
            var obsMultiplier = new ObservableMultiplier(new Models.Multiplier
            {
                IsActive = true,
                CampaignId = campaignId,
                Value = 1,
                IsToBeCalculatedAfterQuota = false,
                Name = string.Empty,
                IsValidOnMonday = true,
                IsValidOnTuesday = true,
                IsValidOnWednesday = true,
                IsValidOnThursday = true,
                IsValidOnFriday = true,
                IsValidOnSaturday = true,
                IsValidOnSunday = true,
                AreSelectedShopsIncluded = false,
                Comments = string.Empty,
                DayEndHour = null,
                DayStartHour = null,
                StartDate = DateTime.Today,
                EndDate = DateTime.Today.AddMonths(1).AddDays(1).AddSeconds(-1),
                Tags = new List<Models.Tag>()
            });

            return obsMultiplier;
        }

        #region Navigation

        /// <summary>
        /// Returns true when it has shown the unsaved-changes prompt, and the caller must then
        /// stop. Only the active section is checked: the information section counts HasErrors or
        /// IsChanged, and the shops or QR section counts IsCollectionChanged. If the user chooses
        /// to go on, the alert actions call SetNavigation again.
        /// </summary>
        public bool CheckIsChangeData(TreeViewItem treeViewItem)
        {
            var changed = _multiplierPageModel?.Multiplier != null &&
                          Equals(ActiveTreeViewItem, InformationNavigationItem) &&
                          (_multiplierPageModel.Multiplier.HasErrors || _multiplierPageModel.Multiplier.IsChanged);
            var isShopsSectionOpen = Equals(ActiveTreeViewItem, IncludedShopsNavigationItem);
            var isQrCodesSectionOpen = Equals(ActiveTreeViewItem, IncludedQrCodesNavigationItem);
            bool shopsItemsChanged = false;
            if (isShopsSectionOpen || isQrCodesSectionOpen)
            {
                shopsItemsChanged = _multiplierPageModel?.MultiplierIncludedShopsSectionModel?.IsCollectionChanged ??
                                    false;
            }
                
            if (!(changed || shopsItemsChanged))
                return false;
            
            // Save navigates only after a successful save. Discard resets the edits and then
            // navigates. Cancel stays on the current section.
            AlertManager.ShowAlert(162, Globalization.Translate("HaveUnsavedChanges"),
                Globalization.Translate("SaveChanges"),
                new[]{
                    new AlertAction(Globalization.Translate("Save"), p =>
                    {
                        Save(() =>
                        {
                            App.GetMainWindow().ShowSaveSuccessAnimation();
                            SetNavigation(treeViewItem);
                        });
                    }),
                    new AlertAction(Globalization.Translate("DiscardChanges"), p =>
                    {
                        // ActiveTreeViewItem is checked again when the button is clicked, not when
                        // the prompt was built.
                        if (Equals(ActiveTreeViewItem, IncludedShopsNavigationItem) || Equals(ActiveTreeViewItem, IncludedQrCodesNavigationItem))
                        {
                            var model = _multiplierPageModel
                                .MultiplierIncludedShopsSectionModel;
                            // Rebuilds the editable lists as new collections from the up-to-date
                            // lists, so later edits leave those lists untouched.
                            model.NotIncludingShops = new ObservableCollection<ObservableShop>(model.UpToDateNotIncludedShops);
                            model.IncludingShops = new ObservableCollection<ObservableShop>(model.UpToDateIncludedShops);
                            model.IsCollectionChanged = false;
                        }
                        // The multiplier's changes are reverted whichever section is active.
                        _multiplierPageModel.Multiplier.RevertChanges();
                        SetNavigation(treeViewItem);
                    }),
                    new AlertAction(Globalization.Translate("Cancel"), p => {})
                });
            return true;
        }

        /// <summary>
        /// A selection that is not a TreeViewItem becomes null here, and SetNavigation ignores
        /// null.
        /// </summary>
        private void MouseLeftButtonUpNavigation(object sender, RoutedEventArgs e)
        {
            var treeView = sender as TreeView;
            if (treeView == null)
                return;
            var treeViewItem = treeView.SelectedItem as TreeViewItem;
            SetNavigation(treeViewItem);
        }

        #endregion
        #region Save

        /// <summary>
        /// The checks run in order: validation errors, then hour order, then date order, and the
        /// first one that fails stops the save. The hour and date checks apply only while the
        /// information section is shown. successAction runs only when SaveInner reports success.
        /// </summary>
        private async void Save(Action successAction)
        {
            if (_multiplierPageModel == null)
                return;
            
            if (_multiplierPageModel.Multiplier != null && _multiplierPageModel.Multiplier.HasErrors)
            {
                AlertManager.ShowAlert(151, Globalization.Translate("Warning"),
                    Globalization.Translate("MissingOrIncorrectData") + "\r\n" + Globalization.Translate("FieldValidError"),
                    Globalization.Translate("Ok"), p => { });
                // Shows the information section so the fields with errors are visible.
                SetNavigation(InformationNavigationItem);
                return;
            }

            if (_multiplierPageModel.Multiplier  != null)
            {
                var dayStartHour = _multiplierPageModel.Multiplier.DayStartHour;
                var dayEndHour = _multiplierPageModel.Multiplier.DayEndHour;


                // With nullable ints the > comparison is already false when either hour is null.
                // For example, a start of 18 and an end of 9 raise the alert. Its edit action
                // re-enables ScreenPresenterGrid, clears both hours and moves focus out of both
                // hour boxes.
                if (dayStartHour > dayEndHour && dayStartHour != null && dayEndHour != null &&
                    Equals(ActiveTreeViewItem, InformationNavigationItem))
                {
                    AlertManager.ShowAlert(277, Globalization.Translate("Warning"),
                        Globalization.Translate("DayStartHourCanNotBiggerThanEndHour") ?? "",
                        string.Empty, Globalization.Translate("Edit"), n => { },
                        p =>
                        {
                            App.GetMainWindow().ScreenPresenterGrid.IsEnabled = true;
                            _multiplierPageModel.Multiplier.DayStartHour = null;
                            _multiplierPageModel.Multiplier.DayEndHour = null;
                            ((UIElement)InformationPage.MBDayStartHour.Content).MoveFocus(
                                new TraversalRequest(FocusNavigationDirection.Next));
                            ((UIElement)InformationPage.MBDayEndHour.Content).MoveFocus(
                                new TraversalRequest(FocusNavigationDirection.Next));
                        },true, true);
                    return;
                }
            }

            // Same pattern for dates, for example a start of 5 May and an end of 1 May. The edit
            // action resets the range to the default of today through one month later.
            if (_multiplierPageModel.Multiplier != null&&
                _multiplierPageModel.Multiplier.StartDate > _multiplierPageModel.Multiplier.EndDate 
                && Equals(ActiveTreeViewItem, InformationNavigationItem))
            {
                AlertManager.ShowAlert(0, Globalization.Translate("Warning"),
                    Globalization.Translate("GreatStartDateError") ?? "",
                    string.Empty, Globalization.Translate("Edit"), n => { },
                    p =>
                    {
                        App.GetMainWindow().ScreenPresenterGrid.IsEnabled = true;
                        _multiplierPageModel.Multiplier.StartDate = DateTime.Today;
                        _multiplierPageModel.Multiplier.EndDate = DateTime.Today.AddMonths(1).AddDays(1).AddSeconds(-1);
                        ((UIElement)InformationPage.MBStartDate.Content).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        ((UIElement)InformationPage.MBEndDate.Content).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }, true, true);
                return;
            }

            if (await SaveInner())
            {
                successAction?.Invoke();
            }
        }

        /// <summary>
        /// The loading overlay is hidden in finally, so it is cleared on every return and on any
        /// exception.
        /// </summary>
        private async Task<bool> SaveInner()
        {
            App.GetMainWindow().ShowLoading();
            
            try
            {
                // A new multiplier is created, and OnSave returns the created multiplier or null
                // on failure.
                if (SheetId == Constants.MultiplierNewTabIdentifier)
                {
                    var newMultiplier = await _multiplierPageModel.OnSave();
                    if (newMultiplier == null)
                        return false;

                    // Replaces the new-multiplier tab with a sheet keyed by the saved multiplier's
                    // id. The new sheet is therefore treated as existing and gets its section
                    // links enabled.
                    NavigationManager.GetActiveScreen().CloseSheet(Constants.MultiplierNewTabIdentifier);
                    var newSheet = new MultiplierSheet(newMultiplier);
                    // Set before the new sheet's queued initialization runs, so it opens straight
                    // on the shops section.
                    newSheet._initialSection = newSheet.IncludedShopsNavigationItem;
                    NavigationManager.SetActiveSheet<MultiplierSheet>(newSheet);
                }
                else
                {
                    var updateResult = await _multiplierPageModel.OnUpdate();
                    // The failure alert appears only while the sheet is still dirty. In the other
                    // case the method returns false without an alert.
                    if (!updateResult && IsDataDirty)
                    {
                        AlertManager.ShowAlert(-1, Globalization.Translate("Warning"), Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"), Globalization.Translate("Ok"), p => { });
                        return false;
                    }

                    if (!updateResult)
                        return false;
                }
                return true;
            }
            finally
            {
                App.GetMainWindow().HideLoading();
            }
        }
        #endregion
        #region Multiplier

        /// <summary>
        /// The lambdas capture the current model and multiplier. Each call adds another set of
        /// handlers.
        /// </summary>
        public void SetEventListeners()
        {
            var viewModel = _multiplierPageModel;
            var observableMultiplier = viewModel.Multiplier;
            // Tag edits mark the multiplier as changed, so CheckIsChangeData treats them as
            // unsaved data.
            viewModel.SelectedTags.CollectionChanged += (s, e) =>
            {
                observableMultiplier.IsChanged = true;
            };

            observableMultiplier.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(ObservableMultiplier.IsChanged):
                        // IsDataDirty follows IsChanged, and SaveInner reads it to decide whether
                        // to report a failed update.
                        IsDataDirty = observableMultiplier.IsChanged;
                        break;
                    // Only for a new multiplier, picking a campaign copies that campaign's dates.
                    // First requires the chosen id to be in Campaigns.
                    case nameof(ObservableMultiplier.CampaignId):
                    {
                        if (!viewModel.IsNewMultiplier)
                            break;
                        var campaign = viewModel.Campaigns
                            .First(x => x.Id == observableMultiplier.CampaignId);
                        observableMultiplier.StartDate = campaign.BeginDateTime;
                        observableMultiplier.EndDate = campaign.EndDateTime;
                        break;
                    }
                    case nameof(ObservableMultiplier.Name):
                        // Only a saved multiplier's tab title follows its name, upper-cased, with
                        // null shown as an empty title. The update is queued on the dispatcher.
                        if (!viewModel.IsNewMultiplier)
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                SheetName = observableMultiplier.Name?.ToUpper() ?? "";
                            }));
                        break;
                    // When the flag is false, the left list is titled "including" with the
                    // not-included brush and the right list the opposite. When it is true, both
                    // the titles and the brushes swap sides.
                    case nameof(ObservableMultiplier.AreSelectedShopsIncluded):
                        if (!observableMultiplier.AreSelectedShopsIncluded)
                        {
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierLeftTitle =
                                Globalization.Translate("IncludingShops");
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierRightTitle =
                                Globalization.Translate("NotIncludingShops");
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierLeftColor =
                                Application.Current.Resources["NotIncludedColorBrush"] as System.Windows.Media.Brush;
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierRightColor =
                                Application.Current.Resources["IncludedColorBrush"] as System.Windows.Media.Brush;
                        }
                        else
                        {
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierLeftTitle =
                                Globalization.Translate("NotIncludingShops");
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierRightTitle =
                                Globalization.Translate("IncludingShops");
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierLeftColor =
                                Application.Current.Resources["IncludedColorBrush"] as System.Windows.Media.Brush;
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierRightColor =
                                Application.Current.Resources["NotIncludedColorBrush"] as System.Windows.Media.Brush;
                        }
                        break;
                    // Same swap as for shops, using the QR code titles on the same shared section
                    // model.
                    case nameof(ObservableMultiplier.AreSelectedQrCodesIncluded):
                        if (!observableMultiplier.AreSelectedQrCodesIncluded)
                        {
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierLeftTitle =
                                Globalization.Translate("IncludingQrCodes");
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierRightTitle =
                                Globalization.Translate("NotIncludingQrCodes");
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierLeftColor =
                                Application.Current.Resources["NotIncludedColorBrush"] as System.Windows.Media.Brush;
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierRightColor =
                                Application.Current.Resources["IncludedColorBrush"] as System.Windows.Media.Brush;
                        }
                        else
                        {
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierLeftTitle =
                                Globalization.Translate("NotIncludingQrCodes");
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierRightTitle =
                                Globalization.Translate("IncludingQrCodes");
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierLeftColor =
                                Application.Current.Resources["IncludedColorBrush"] as System.Windows.Media.Brush;
                            viewModel.MultiplierIncludedShopsSectionModel.IncludedMultiplierRightColor =
                                Application.Current.Resources["NotIncludedColorBrush"] as System.Windows.Media.Brush;
                        }
                        break;
                }
            }; 
        }

        #endregion
        #region Navigations-Interactions

        /// <summary>
        /// Ignores null and the section already shown, and lets CheckIsChangeData stop the change.
        /// Sections are matched by Header, not by item identity. The shops and QR sections each
        /// build a new section model on the shared property for the current multiplier, and
        /// ActiveTreeViewItem changes only after the data refresh has been awaited.
        /// </summary>
        public async void SetNavigation(TreeViewItem treeViewItem)
        {
            if (treeViewItem == null || Equals(treeViewItem, ActiveTreeViewItem))
                return;
            if (CheckIsChangeData(treeViewItem))
                return;
            if (Equals(treeViewItem.Header, InformationNavigationItem.Header))
            {
                ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, treeViewItem);
            }
            else if (Equals(treeViewItem.Header, IncludedShopsNavigationItem.Header))
            {
                // DataContext holds the same object as _multiplierPageModel once
                // ViewModelInitializer has run.
                var viewModel = (MultiplierPageModel) DataContext;
                viewModel.MultiplierIncludedShopsSectionModel = new MultiplierIncludedShopsSectionModel
                    (viewModel.Multiplier, TransactionType.Normal);
                await IncludedShopsPage.RefreshData(TransactionType.Normal);
                ActiveTreeViewItem = ToVisible(DetailsPane, IncludedShopsPage, treeViewItem);
            }
            else if (Equals(treeViewItem.Header, IncludedQrCodesNavigationItem.Header))
            {
                var viewModel = (MultiplierPageModel)DataContext;
                viewModel.MultiplierIncludedShopsSectionModel = new MultiplierIncludedShopsSectionModel
                    (viewModel.Multiplier, TransactionType.QrCode);
                await IncludedQrCodesPage.RefreshData(TransactionType.QrCode);
                ActiveTreeViewItem = ToVisible(DetailsPane, IncludedQrCodesPage, treeViewItem);
            }
        }

        /// <summary>
        /// Fills the page model. The member filter list starts with a "PleaseChoose" entry that has
        /// a null key, and it is left unset if that request fails. An existing multiplier is
        /// fetched again by Id, so the passed object supplies only Id and CampaignId. A new
        /// multiplier gets the campaign list. Tags are loaded last, and DataContext is assigned at
        /// the end.
        /// </summary>
        public async Task ViewModelInitializer(ObservableMultiplier multiplier)
        {
            _multiplierPageModel = (MultiplierPageModel)DataContext;

            var memberFilterResult = await ApolloServiceProxy.MemberFilter.GetList();
            if (memberFilterResult.IsSuccessStatusCode)
            {
                _multiplierPageModel.MemberFilters = new List<Tuple<string, string>>
                {
                    new Tuple<string, string>(Globalization.Translate("PleaseChoose"), null)
                };
                foreach (var memberFilter in memberFilterResult.Result)
                    _multiplierPageModel.MemberFilters.Add(new Tuple<string, string>(memberFilter.Name,
                        memberFilter.Guid));
            };
            // Relies on SheetId, which the new-multiplier constructor has set by the time this
            // queued code runs.
            _multiplierPageModel.IsNewMultiplier = SheetId == Constants.MultiplierNewTabIdentifier;

            if (!_multiplierPageModel.IsNewMultiplier)
            {
                var singleApiResult = await ApolloServiceProxy.Multiplier.Get(multiplier.Id);
                if (!singleApiResult.IsSuccessStatusCode)
                {
                    // Cancel closes this sheet, and Retry runs the whole initialisation again,
                    // listeners included.
                    AlertManager.ShowAlert(278, Globalization.Translate("AnErrorOccurred"), Globalization.Translate("MultiplierCanNotBeLoaded"),
                        Globalization.Translate("Cancel"), Globalization.Translate("Retry"), a =>
                        {
                            NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                            a.Close();
                        }, async a =>
                        {
                            a.Close();
                            await InitializeSheet(multiplier);
                        }, true, true);
                    return;
                }

                // Campaigns holds only this multiplier's campaign, or is left unset if that
                // request fails.
                _multiplierPageModel.Multiplier = new ObservableMultiplier(singleApiResult.Result);
                var selectedCampaign = await ApolloServiceProxy.Campaign.GetById(multiplier.CampaignId);
                if (selectedCampaign.IsSuccessStatusCode)
                    _multiplierPageModel.Campaigns = new List<ObservableCampaign> { new ObservableCampaign(selectedCampaign.Result) };
            }
            else
            {
                var allCampaigns = await ApolloServiceProxy.Campaign.GetList(ActivenessFilter.All);
                if (!allCampaigns.IsSuccessStatusCode)
                {
                    AlertManager.ShowAlert(191, Globalization.Translate("AnErrorOccurred"), Globalization.Translate("CampaignsCanNotBeLoaded"),
                        Globalization.Translate("Cancel"), Globalization.Translate("Retry"), a =>
                        {
                            NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                            a.Close();
                        }, async a =>
                        {
                            a.Close();
                            await InitializeSheet(multiplier);
                        }, true, true);
                    return;
                }

                // Coupon kinds are excluded. Because descending order puts true before false,
                // active campaigns come first, then those in their time interval, then the rest by
                // name. A null Result leaves Campaigns null.
                _multiplierPageModel.Campaigns = allCampaigns.Result?.Select(x => new ObservableCampaign(x))
                    .Where(x => x.PointGainingKinds != PointGainingKinds.Coupon && 
                                x.PointGainingKinds != PointGainingKinds.CouponCampaign)
                    .OrderByDescending(x => x.IsActive)
                    .ThenByDescending(x => x.InTimeInterval)
                    .ThenBy(x => x.Name)
                    .ToList();

                // With no usable campaign, a new multiplier cannot be made, and the alert's action
                // switches to the information screen.
                if (_multiplierPageModel.Campaigns == null || !_multiplierPageModel.Campaigns.Any())
                {
                    AlertManager.ShowAlert(279, Globalization.Translate("Warning"),
                        Globalization.Translate("CampaignCouldNotBeFound"),
                        Globalization.Translate("Ok"),
                        a =>
                        {
                            NavigationManager.SetActiveScreen<Information.InformationScreen>();
                            a.Close();
                        }, true);
                    return;
                }


                // If the campaign was filtered out or is missing, the default dates from
                // CreateNewMultiplier stay.
                var selectedCampaign = _multiplierPageModel.Campaigns?.FirstOrDefault(x => x.Id == multiplier.CampaignId);
                if (selectedCampaign != null)
                {
                    multiplier.StartDate = selectedCampaign.BeginDateTime;
                    multiplier.EndDate = selectedCampaign.EndDateTime;
                }
                _multiplierPageModel.Multiplier = multiplier;

            }

            // Both lists are reset before the request, so they exist even when loading the tags
            // fails.
            _multiplierPageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>();
            _multiplierPageModel.Tags = new ObservableList<MultipleSelectionBoxItem>();
            
            var tagsResult = await ApolloServiceProxy.Tag.GetListByTo(Models.TagTypes.Multiplier.ToString());
            if (tagsResult.IsSuccessStatusCode)
            {
                _multiplierPageModel.Tags =
                    new ObservableList<MultipleSelectionBoxItem>(tagsResult.Result.Select(x => new MultipleSelectionBoxItem
                        (x.Id.ToString(), x.Name, x.Color)));
                // The selected items are new instances built from the multiplier's own tags, not
                // the items in Tags.
                if (_multiplierPageModel.Multiplier.Tags.Any())
                {
                    _multiplierPageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>(_multiplierPageModel.Multiplier.Tags
                        .Select(x => new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
                }
            }

            DataContext = _multiplierPageModel;
        }

        /// <summary>
        /// Enables or disables the shop and QR section links together.
        /// </summary>
        public void ChangeNavigationLinksActiveness(bool isActive)
        {
            SetControlStatus(IncludedShopsNavigationItem, isActive);
            SetControlStatus(IncludedQrCodesNavigationItem, isActive);
        }
        #endregion
    }
}
