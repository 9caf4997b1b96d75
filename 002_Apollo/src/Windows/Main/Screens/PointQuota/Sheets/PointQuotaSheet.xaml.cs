/*
 * Lets the user edit one point quota in a sheet. The constructors start from either a new quota
 * built from a campaign or an existing quota, and then queue the loading on the dispatcher.
 * ViewModelInitializer fills the page model taken from DataContext with member filters, campaigns,
 * the stored quota and tags. Once a quota is loaded, InitializeSheet wires the listeners and shows
 * the first section. SetNavigation switches between the information, included shops and included
 * QR code sections, after CheckIsChangeData has dealt with any unsaved edits. Save checks the data
 * and then either creates the quota and reopens it in a new sheet, or updates it in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.Windows.Main.Screens.PointQuota.Sheets.Sections;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using LocalizationService;
using ApolloServiceProxy;
using Models;
using System.Windows.Media;

namespace Apollo.Windows.Main.Screens.PointQuota.Sheets
{
    public partial class PointQuotaSheet : Sheet, ISavable, IParentSheet
    {
        /// <summary>
        /// Taken from DataContext in ViewModelInitializer and null until then, which is why several
        /// methods test it before use.
        /// </summary>
        PointQuotaPageModel _pointQuotaPageModel;
        /// <summary>
        /// Section to show once loading ends; InitializeSheet falls back to the information section
        /// when this is null, and SaveInner sets it on a new sheet so that sheet opens on the
        /// included shops section.
        /// </summary>
        private TreeViewItem _initialSection;

        /// <summary>
        /// Fixed label for the save action; the setter ignores every value.
        /// </summary>
        public string IconText
        {
            get => PublicBase.ActionButtonTextSave;
            set { }
        }

        /// <summary>
        /// Section currently shown; only SetNavigation updates it, and CheckIsChangeData and Save
        /// read it to decide which checks apply.
        /// </summary>
        public TreeViewItem ActiveTreeViewItem { get; set; }

        /// <summary>
        /// Runs after the private constructor, so the new-tab identifier replaces the null id that
        /// GenerateSheetId returned; InitializeSheet, SaveInner and the Name listener compare
        /// SheetId with this identifier to tell an unsaved quota from a stored one.
        /// </summary>
        public PointQuotaSheet(ObservableCampaign observableCampaign) : this(CreateNewPointQuota(observableCampaign), Globalization.Translate("NewPointQuota"))
        {
            SheetId = Constants.PointQuotaNewTabIdentifier;
            SheetName = Globalization.Translate("NewPointQuota");
        }

        /// <summary>
        /// Opens a stored quota under its own name, optionally starting at a given section instead
        /// of the information section.
        /// </summary>
        public PointQuotaSheet(ObservablePointQuota pointQuota, TreeViewItem activeSection = null) : this(pointQuota, pointQuota.Name, activeSection)
        {
        }

        /// <summary>
        /// The quota id as text, so the same quota always maps to the same sheet id; a null quota
        /// gives null.
        /// </summary>
        public static string GenerateSheetId(ObservablePointQuota pointQuota) => pointQuota == null ? null : pointQuota.Id.ToString();

        private PointQuotaSheet(ObservablePointQuota pointQuota, string sheetName, TreeViewItem activeSection = null)
        {
            SheetName = sheetName;
            SheetId = GenerateSheetId(pointQuota);
            pointQuota = pointQuota ?? CreateNewPointQuota(_pointQuotaPageModel.Campaign);

            InitializeComponent();
            // The shop and QR code links stay disabled until loading has finished.
            ChangeNavigationLinksActiveness(false);

            // A constructor cannot await, so loading is queued on the dispatcher; the queued work
            // runs after the constructor returns, so _initialSection is already set (here, or by
            // SaveInner on a new sheet) when InitializeSheet reads it.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                await InitializeSheet(pointQuota);
            }));
            _initialSection = activeSection;
        }

        /// <summary>
        /// Loads the model, then wires listeners and navigation; if loading left no quota (a
        /// failure alert was shown), it stops here, and that alert's Retry action calls this method
        /// again.
        /// </summary>
        private async Task InitializeSheet(ObservablePointQuota pointQuota)
        {
            await ViewModelInitializer(pointQuota);
            if (_pointQuotaPageModel?.PointQuota == null)
                return;
            SetEventListeners();
            SetNavigation(_initialSection ?? InformationNavigationItem);
            // The links are enabled only for a stored quota; a new quota's sheet keeps them
            // disabled, and after a successful save it is replaced by a sheet for the stored
            // quota.
            ChangeNavigationLinksActiveness(SheetId != Constants.PointQuotaNewTabIdentifier);
        }

        /// <summary>
        /// Empties the shop section's search text before a save started from the save button; it
        /// does nothing if that section model has not been created yet.
        /// </summary>
        private void BeforeSave()
        {
            if (_pointQuotaPageModel.PointQuotaIncludedShopsSectionModel != null)
            {
                _pointQuotaPageModel.PointQuotaIncludedShopsSectionModel.SearchString = string.Empty;
            }
        }

        /// <summary>
        /// Success animation plays only if Save reaches a successful SaveInner; validation alerts
        /// and failed requests skip it.
        /// </summary>
        public void OnSaveClick()
        {
            BeforeSave();
            Save(() => App.GetMainWindow().ShowSaveSuccessAnimation());
        }

        /// <summary>
        /// Starts active, valid on every weekday, with value zero, no day hours, no tags, and dates
        /// spanning the campaign's begin and end.
        /// </summary>
        private static ObservablePointQuota CreateNewPointQuota(ObservableCampaign observableCampaign)
        {
            return new ObservablePointQuota(new Models.PointQuota()
            {
                IsActive = true,
                CampaignId = observableCampaign.Id,
                Name = string.Empty,
                AreSelectedShopsIncluded = false,
                Comments = string.Empty,
                DayEndHour = null,
                DayStartHour = null,
                StartDate = observableCampaign.BeginDateTime,
                EndDate = observableCampaign.EndDateTime,
                Value = decimal.Zero,
                IsValidOnMonday = true,
                IsValidOnTuesday = true,
                IsValidOnWednesday = true,
                IsValidOnThursday = true,
                IsValidOnFriday = true,
                IsValidOnSaturday = true,
                IsValidOnSunday = true,
                Tags = new List<Models.Tag>(),
            });
        }

        /// <summary>
        /// Returns true when an alert takes over the navigation, so SetNavigation stops; the
        /// alert's Save and Discard actions then navigate to treeViewItem themselves, and Cancel
        /// stays on the current section. On the information section, validation errors or IsChanged
        /// count as changes. On the shops or QR code section, only IsCollectionChanged counts. Any
        /// other section yields false.
        /// </summary>
        public bool CheckIsChangeData(TreeViewItem treeViewItem)
        {
            var haveChanges = _pointQuotaPageModel?.PointQuota != null &&
                              Equals(ActiveTreeViewItem, InformationNavigationItem) && (_pointQuotaPageModel.PointQuota.HasErrors || _pointQuotaPageModel.PointQuota.IsChanged);

            // The result on the information section is overwritten here; for example, with the
            // shops section active and IsCollectionChanged false, there is no alert even if quota
            // properties were edited.
            if ((Equals(ActiveTreeViewItem, IncludedShopsNavigationItem) || Equals(ActiveTreeViewItem, IncludedQrCodesNavigationItem)) && _pointQuotaPageModel?.PointQuotaIncludedShopsSectionModel != null)
                haveChanges = _pointQuotaPageModel.PointQuotaIncludedShopsSectionModel.IsCollectionChanged;

            if (!haveChanges)
                return false;

            AlertManager.ShowAlert(
                162,
                Globalization.Translate("HaveUnsavedChanges"),
                Globalization.Translate("SaveChanges"),
                new[]
                {
                    new AlertAction(Globalization.Translate("Save"),
                        p =>
                        {
                            // Navigation happens only after a successful save; if Save stops at a
                            // validation alert, the sheet stays where it is.
                            Save(() =>
                            {
                                App.GetMainWindow().ShowSaveSuccessAnimation();
                                SetNavigation(treeViewItem);
                            });
                        }, true),
                    new AlertAction(Globalization.Translate("DiscardChanges"),
                        p =>
                        {
                            // Only the shop collections are restored from their up-to-date copies
                            // here, and only when the shops or QR code section is active; the quota
                            // properties are reverted in every case.
                            if (Equals(ActiveTreeViewItem, IncludedShopsNavigationItem) || Equals(ActiveTreeViewItem, IncludedQrCodesNavigationItem))
                            {
                                var pointQuotaIncludedShopsSectionModel = _pointQuotaPageModel.PointQuotaIncludedShopsSectionModel;
                                pointQuotaIncludedShopsSectionModel.NotIncludingShops =
                                    new ObservableCollection<ObservableShop>(pointQuotaIncludedShopsSectionModel
                                        .UpToDateNotIncludedShops);
                                pointQuotaIncludedShopsSectionModel.IncludingShops =
                                    new ObservableCollection<ObservableShop>(pointQuotaIncludedShopsSectionModel
                                        .UpToDateIncludedShops);
                                pointQuotaIncludedShopsSectionModel.IsCollectionChanged = false;
                            }

                            _pointQuotaPageModel.PointQuota.RevertChanges();

                            // This re-enters SetNavigation, which runs the change check again; for
                            // the shop sections, the IsCollectionChanged flag cleared above lets
                            // that second check pass.
                            SetNavigation(treeViewItem);
                        }, true),
                    new AlertAction(Globalization.Translate("Cancel"), p => { }, true)
                }
            );

            return true;
        }

        /// <summary>
        /// The selected item is passed on as a TreeViewItem; any other kind of selection becomes
        /// null, which SetNavigation ignores.
        /// </summary>
        private void MouseLeftButtonUpNavigation(object sender, RoutedEventArgs e)
        {
            if (!(sender is TreeView treeView))
            {
                return;
            }

            TreeViewItem selectedItem = treeView.SelectedItem as TreeViewItem;
            SetNavigation(selectedItem);
        }

        /// <summary>
        /// Being async void, callers cannot await it, so successAction is the only hook for
        /// follow-up work. Checks run in order: validation errors first, then the day-hour range
        /// (only while the information section is active), then SaveInner. The hours are nullable,
        /// so the comparison is false if either is null: start 18 and end 9 shows the alert, while
        /// start 9 and end null goes on to save.
        /// </summary>
        private async void Save(Action successAction)
        {
            if (_pointQuotaPageModel == null)
                return;

            if (_pointQuotaPageModel.PointQuota != null && _pointQuotaPageModel.PointQuota.HasErrors)
            {
                AlertManager.ShowAlert(
                    151,
                    Globalization.Translate("Warning"),
                    Globalization.Translate("MissingOrIncorrectData") + "\r\n" +
                    Globalization.Translate("FieldValidError"),
                    Globalization.Translate("Ok"),
                    p => { });

                // Moves to the information section; if that section is already active,
                // SetNavigation returns without doing anything.
                SetNavigation(InformationNavigationItem);
                return;
            }

            var dayStartHour = _pointQuotaPageModel.PointQuota?.DayStartHour;
            var dayEndHour = _pointQuotaPageModel.PointQuota?.DayEndHour;

            if (dayStartHour > dayEndHour && Equals(ActiveTreeViewItem, InformationNavigationItem))
            {
                AlertManager.ShowAlert(
                    0,
                    Globalization.Translate("Warning"),
                    Globalization.Translate("DayStartHourCanNotBiggerThanEndHour") ?? "",
                    String.Empty,
                    Globalization.Translate("Edit"),
                    n => { },
                    p =>
                    {
                        // The Edit action re-enables the main screen grid itself, clears both
                        // hours, and moves focus on from each hour box.
                        App.GetMainWindow().ScreenPresenterGrid.IsEnabled = true;
                        _pointQuotaPageModel.PointQuota.DayStartHour = null;
                        _pointQuotaPageModel.PointQuota.DayEndHour = null;

                        ((UIElement)InformationPage.MBDayStartHour.Content).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        ((UIElement)InformationPage.MBDayEndHour.Content).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    });
            }
            else if (await SaveInner())
            {
                successAction?.Invoke();
            }
        }

        /// <summary>
        /// The loading indicator is hidden in finally, so it disappears on every exit, including
        /// exceptions. A new quota is created through OnSave, which returns the created quota or
        /// null. A stored quota goes through OnUpdate; a failure shows the generic error alert only
        /// while IsDataDirty is set, and otherwise returns false without any message.
        /// </summary>
        private async Task<bool> SaveInner()
        {
            App.GetMainWindow().ShowLoading();
            try
            {
                if (SheetId == Constants.PointQuotaNewTabIdentifier)
                {
                    var pointQuota = await _pointQuotaPageModel.OnSave();
                    if (pointQuota == null)
                    {
                        return false;
                    }

                    // The new-tab sheet is closed and replaced by a sheet keyed by the created
                    // quota's id, which opens on the included shops section once its own loading
                    // completes.
                    NavigationManager.GetActiveScreen().CloseSheet(Constants.PointQuotaNewTabIdentifier);

                    var newSheet = new PointQuotaSheet(pointQuota);
                    newSheet._initialSection = newSheet.IncludedShopsNavigationItem;
                    NavigationManager.SetActiveSheet<PointQuotaSheet>(newSheet);
                }
                else
                {
                    bool success = await _pointQuotaPageModel.OnUpdate();

                    if (!success && IsDataDirty)
                    {
                        AlertManager.ShowAlert(-1,
                            Globalization.Translate("Warning"),
                            Globalization.Translate("AnErrorOccurred") + " " +
                            Globalization.Translate("TryAgainLater"),
                            Globalization.Translate("Ok"),
                            p => { });

                        return false;
                    }

                    if (!success)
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
        /// Call only after the model holds a quota. Any change to the selected tags marks the quota
        /// as changed. The PropertyChanged handler keeps IsDataDirty in line with IsChanged. It
        /// renames the sheet (upper case, null becomes empty) only for stored quotas, resets the
        /// dates from a newly chosen campaign only for new quotas, and updates the section titles
        /// and brushes. Each call adds new handlers.
        /// </summary>
        public void SetEventListeners()
        {
            var model = _pointQuotaPageModel;
            var pointQuota = model.PointQuota;
            model.SelectedTags.CollectionChanged += (s, e) => { pointQuota.IsChanged = true; };
            pointQuota.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(pointQuota.IsChanged):
                        IsDataDirty = pointQuota.IsChanged;
                        break;
                    case nameof(pointQuota.Name):
                        if (SheetId != Constants.PointQuotaNewTabIdentifier)
                        {
                            Dispatcher.BeginInvoke(new Action(() => { SheetName = pointQuota.Name?.ToUpper() ?? ""; }));
                        }

                        break;
                    case nameof(pointQuota.CampaignId):
                        if (model.IsNewPointQuota)
                        {
                            ObservableCampaign campaign =
                                model.Campaigns.First(x => x.Id == pointQuota.CampaignId);
                            pointQuota.StartDate = campaign.BeginDateTime;
                            pointQuota.EndDate = campaign.EndDateTime;
                        }
                        break;
                    // The titles and brushes swap sides with the flag. When it is false, the left
                    // list is titled including shops and painted with the not-included brush, and
                    // the right list is the reverse; true flips all four.
                    case nameof(pointQuota.AreSelectedShopsIncluded):
                        if (!pointQuota.AreSelectedShopsIncluded)
                        {
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaLeftTitle =
                                Globalization.Translate("IncludingShops");
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaRightTitle =
                                Globalization.Translate("NotIncludingShops");
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaRightBrushColor =
                                Application.Current.Resources["IncludedColorBrush"] as Brush;
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaLeftBrushColor =
                                Application.Current.Resources["NotIncludedColorBrush"] as Brush;
                        }
                        else
                        {
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaLeftTitle =
                                Globalization.Translate("NotIncludingShops");
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaRightTitle =
                                Globalization.Translate("IncludingShops");
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaRightBrushColor =
                                Application.Current.Resources["NotIncludedColorBrush"] as Brush;
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaLeftBrushColor =
                                Application.Current.Resources["IncludedColorBrush"] as Brush;
                        }

                        break;
                    // Writes the same four section properties as the shop flag above, so whichever
                    // of the two flags changed last sets the titles and brushes.
                    case nameof(pointQuota.AreSelectedQrCodesIncluded):
                        if (!pointQuota.AreSelectedQrCodesIncluded)
                        {
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaLeftTitle =
                                Globalization.Translate("IncludingQrCodes");
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaRightTitle =
                                Globalization.Translate("NotIncludingQrCodes");
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaRightBrushColor =
                                Application.Current.Resources["IncludedColorBrush"] as Brush;
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaLeftBrushColor =
                                Application.Current.Resources["NotIncludedColorBrush"] as Brush;
                        }
                        else
                        {
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaLeftTitle =
                                Globalization.Translate("NotIncludingQrCodes");
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaRightTitle =
                                Globalization.Translate("IncludingQrCodes");
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaRightBrushColor =
                                Application.Current.Resources["NotIncludedColorBrush"] as Brush;
                            model.PointQuotaIncludedShopsSectionModel.IncludedPointQuotaLeftBrushColor =
                                Application.Current.Resources["IncludedColorBrush"] as Brush;
                        }

                        break;
                }
            };
        }

        /// <summary>
        /// Ignores null and the section already shown, then lets CheckIsChangeData intercept.
        /// Sections are matched by Header rather than by reference. The shops and QR code sections
        /// share IncludedShopsPage: each visit builds a fresh section model with
        /// TransactionType.All or TransactionType.QrCode and awaits RefreshData. ActiveTreeViewItem
        /// changes only after that refresh, and unknown headers do nothing.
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
                // DataContext holds the same object as _pointQuotaPageModel, since
                // ViewModelInitializer reads one from the other and writes it back.
                var pointQuotaPageModel = (PointQuotaPageModel)DataContext;
                pointQuotaPageModel.PointQuotaIncludedShopsSectionModel =
                    new PointQuotaIncludedShopsSectionModel(pointQuotaPageModel.PointQuota, TransactionType.All);

                await IncludedShopsPage.RefreshData(TransactionType.All);
                ActiveTreeViewItem = ToVisible(DetailsPane, IncludedShopsPage, treeViewItem);
            }
            else if (Equals(treeViewItem.Header, IncludedQrCodesNavigationItem.Header))
            {
                var pointQuotaPageModel = (PointQuotaPageModel)DataContext;
                pointQuotaPageModel.PointQuotaIncludedShopsSectionModel =
                    new PointQuotaIncludedShopsSectionModel(pointQuotaPageModel.PointQuota, TransactionType.QrCode);
                await IncludedShopsPage.RefreshData(TransactionType.QrCode);

                ActiveTreeViewItem = ToVisible(DetailsPane, IncludedShopsPage, treeViewItem);
            }
        }

        /// <summary>
        /// Loads in order: member filters, campaigns, the quota itself, then tags. A member filter
        /// failure leaves MemberFilters untouched. A campaign failure, or a failure to load a
        /// stored quota, shows an alert and returns before PointQuota is set; that alert's Cancel
        /// closes the sheet and Retry reruns the whole of InitializeSheet.
        /// </summary>
        public async Task ViewModelInitializer(ObservablePointQuota pointQuota)
        {
            _pointQuotaPageModel = (PointQuotaPageModel)DataContext;

            var getMemberFilterList = await ApolloServiceProxy.MemberFilter.GetList();

            if (getMemberFilterList.IsSuccessStatusCode)
            {
                // The first entry pairs the translated please-choose text with a null value, so no
                // filter is the default choice; name and Guid pairs follow.
                _pointQuotaPageModel.MemberFilters = new List<Tuple<string, string>>()
                {
                    new Tuple<string, string>(Globalization.Translate("PleaseChoose"), null)
                };

                foreach (var memberFilter in getMemberFilterList.Result)
                {
                    _pointQuotaPageModel.MemberFilters.Add(new Tuple<string, string>(memberFilter.Name,
                        memberFilter.Guid));
                }
            }

            var campaigns =
                await ApolloServiceProxy.Campaign.GetList(
                    ActivenessFilter
                        .All);
            if (!campaigns.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(191,
                    Globalization.Translate("AnErrorOccurred"),
                    Globalization.Translate("CampaignsCanNotBeLoaded"),
                    Globalization.Translate("Cancel"),
                    Globalization.Translate("Retry"),
                    a =>
                    {
                        NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                        a.Close();
                    },
                    a =>
                    {
                        a.Close();
                        _ = InitializeSheet(pointQuota);
                    });

                return;
            }

            // Drops campaigns that earn points by Kilometer or EuroAndKilometer, or that use the
            // Fast calculation type. The rest are sorted active first, then those in their time
            // interval, then by name; for example, an inactive campaign inside its interval still
            // sorts after every active one. A null Result leaves Campaigns null.
            var campaignList = campaigns.Result?.Select(x => new ObservableCampaign(x))
                .Where(x => x.PointGainingKinds != PointGainingKinds.Kilometer &&
                            x.PointGainingKinds != PointGainingKinds.EuroAndKilometer)
                .Where(
                    x =>
                        x.PointCalculationType !=
                        (int)PointCalculationType.Fast)
                .OrderByDescending(x => x.IsActive)
                .ThenByDescending(
                    x => x
                        .InTimeInterval)
                .ThenBy(x => x.Name);

            _pointQuotaPageModel.Campaigns = campaignList?.ToList();
            // Newness depends only on the sheet id, so it matches the checks in InitializeSheet
            // and SaveInner.
            _pointQuotaPageModel.IsNewPointQuota = SheetId == Constants.PointQuotaNewTabIdentifier;
            if (!_pointQuotaPageModel.IsNewPointQuota)
            {
                // A stored quota is read again from the service by id, and the sheet edits that
                // copy rather than the object it was opened with.
                ApiResult<Models.PointQuota> getPointQuotaResult = await ApolloServiceProxy.PointQuota.Get(pointQuota.Id);
                if (!getPointQuotaResult.IsSuccessStatusCode)
                {
                    AlertManager.ShowAlert(289,
                        Globalization.Translate("AnErrorOccurred"),
                        Globalization.Translate("PointQuotaCanNotBeLoaded"),
                        Globalization.Translate("Cancel"),
                        Globalization.Translate("Retry"),
                        a =>
                        {
                            NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                            a.Close();
                        },
                        a =>
                        {
                            a.Close();
                            _ = InitializeSheet(pointQuota);
                        });

                    return;
                }

                _pointQuotaPageModel.PointQuota = new ObservablePointQuota(getPointQuotaResult.Result);
            }
            else
            {
                _pointQuotaPageModel.PointQuota = pointQuota;
            }

            // Both lists are reset before the request, so they exist even when the tag request
            // fails; selected tags are filled only if the request succeeds and the quota already
            // has tags.
            _pointQuotaPageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>();
            _pointQuotaPageModel.Tags = new ObservableList<MultipleSelectionBoxItem>();
            var getAllTags = await ApolloServiceProxy.Tag.GetListByTo(TagTypes.PointQuota.ToString());
            if (getAllTags.IsSuccessStatusCode)
            {
                _pointQuotaPageModel.Tags = new ObservableList<MultipleSelectionBoxItem>(
                    getAllTags.Result.Select(x => new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));

                if (_pointQuotaPageModel.PointQuota.Tags.Any())
                {
                    _pointQuotaPageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>(
                        _pointQuotaPageModel.PointQuota.Tags.Select(x =>
                            new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
                }
            }

            DataContext = _pointQuotaPageModel;
        }

        /// <summary>
        /// Enables or disables the shop and QR code links together; the information link is never
        /// touched.
        /// </summary>
        public void ChangeNavigationLinksActiveness(bool isActive)
        {
            SetControlStatus(IncludedShopsNavigationItem, isActive);
            SetControlStatus(IncludedQrCodesNavigationItem, isActive);
        }
    }
}
