/*
 * Edits one extra point of a campaign: either a new record built in memory with defaults, or an
 * existing one fetched again from the service by id. The constructors set the sheet id and name,
 * mark the included-shops link inactive, and queue InitializeSheet on the dispatcher.
 * InitializeSheet fills the page model with member filters, campaigns and the record, then wires
 * property listeners and opens the starting section. SetNavigation switches between the
 * information and included-shops panes, but first lets CheckIsChangeData offer save, discard or
 * cancel for unsaved edits. Saving runs Save's validation, then SaveInner creates or updates; a
 * newly created record reopens in a fresh sheet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.ExtraPoint.Sheets.Sections;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using MemberFilter = ApolloServiceProxy.MemberFilter;

namespace Apollo.Windows.Main.Screens.ExtraPoint.Sheets;
public partial class ExtraPointSheet : Sheet, ISavable, IParentSheet
{
    /// <summary>
    /// Page model taken from DataContext by ViewModelInitializer; it stays null until then, which
    /// is why CheckIsChangeData and Save return early on null.
    /// </summary>
    private ExtraPointPageModel _extraPointPageModel;
    /// <summary>
    /// Section to open once loading ends; SaveInner sets it on a replacement sheet right after
    /// construction, before that sheet's queued initialization runs.
    /// </summary>
    private TreeViewItem _initialSection;

    /// <summary>
    /// Section currently shown, set only after a pane switch completes; it decides which kind of
    /// unsaved change is checked and whether the date check in Save applies.
    /// </summary>
    public TreeViewItem ActiveTreeViewItem { get; set; }

    /// <summary>
    /// The private constructor set SheetId from the unsaved record's Id, so it is replaced here by
    /// the new-tab identifier that marks the sheet as a create form throughout.
    /// </summary>
    public ExtraPointSheet(int campaignId) : this(CreateNewExtraPoint(campaignId), Globalization.Translate("NewExtraPoint"))
    {
        SheetId = Constants.ExtraPointNewTabIdentifier;
        SheetName = Globalization.Translate("NewExtraPoint");
    }

    /// <summary>
    /// Opens a stored record, using its name as the sheet title and optionally a starting section.
    /// </summary>
    public ExtraPointSheet(ObservableExtraPoint extraPoint, TreeViewItem activeSection = null) : this(extraPoint, extraPoint.Name, activeSection)
    {
    }

    /// <summary>
    /// The record's Id as text, so Id 42 gives "42"; a null record gives a null id.
    /// </summary>
    public static string GenerateSheetId(ObservableExtraPoint observableExtraPoint) => observableExtraPoint == null ? null : $"{observableExtraPoint.Id}";

    private ExtraPointSheet(ObservableExtraPoint extraPoint, string sheetName, TreeViewItem activeSection = null)
    {
        SheetName = sheetName;
        SheetId = GenerateSheetId(extraPoint);

        InitializeComponent();

        // Section links stay inactive until loading has succeeded.
        ChangeNavigationLinksActiveness(false);

        // BeginInvoke only queues the async load, so the constructor returns first and the
        // assignment below still takes effect before InitializeSheet reads _initialSection.
        _ = Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(async () =>
        {
            await InitializeSheet(extraPoint);
        }));
        _initialSection = activeSection;
    }

    private async Task InitializeSheet(ObservableExtraPoint extraPoint)
    {
        await ViewModelInitializer(extraPoint);
        // Loading ends without a record after a failed fetch or an empty campaign list; then no
        // listeners or navigation are set up, and a retry re-enters here.
        if (_extraPointPageModel?.ExtraPoint == null)
            return;
        SetEventListeners();

        SetNavigation(_initialSection ?? InformationNavigationItem);

        // Only saved records can open the included-shops section.
        ChangeNavigationLinksActiveness(SheetId != Constants.ExtraPointNewTabIdentifier);
    }

    /// <summary>
    /// Always shows the save label; assignments are ignored.
    /// </summary>
    public string IconText
    {
        get => PublicBase.ActionButtonTextSave;
        set { }
    }

    /// <summary>
    /// Clears the included-shops search text, when that section model exists, before saving.
    /// </summary>
    private void BeforeSave()
    {
        if (_extraPointPageModel.ExtraPointIncludedShopsSectionModel != null)
        {
            _extraPointPageModel.ExtraPointIncludedShopsSectionModel.SearchString = string.Empty;
        }
    }

    public void OnSaveClick()
    {
        BeforeSave();
        Save(() => App.GetMainWindow().ShowSaveSuccessAnimation());
    }

    /// <summary>
    /// Default record: active, daily, zero points, every weekday valid. EndDate is the last second
    /// of the day one month ahead: today 10 Jan gives 11 Feb 00:00 minus one second, 10 Feb
    /// 23:59:59.
    /// </summary>
    private static ObservableExtraPoint CreateNewExtraPoint(int campaignId)
    {
        var selectedExtraPoint = new Models.ExtraPoint
        {
            IsActive = true,
            Period = (int)TimePeriod.Daily,
            Points = 0,
            Type = (int)ExtraPointType.DifferentShops,
            NumberOfDifferentShops = 0,
            CampaignId = campaignId,
            Name = string.Empty,
            AreSelectedShopsIncluded = false,
            StartDate = DateTime.Today,
            EndDate = DateTime.Today.AddMonths(1).AddDays(1).AddSeconds(-1),
            IsValidOnMonday = true,
            IsValidOnTuesday = true,
            IsValidOnWednesday = true,
            IsValidOnThursday = true,
            IsValidOnFriday = true,
            IsValidOnSaturday = true,
            IsValidOnSunday = true
        };

        return new ObservableExtraPoint(selectedExtraPoint);
    }

    /// <summary>
    /// Returns true when it has shown the unsaved-changes prompt, telling SetNavigation to stop;
    /// the chosen prompt action then navigates itself. Returns false when nothing is loaded or
    /// nothing relevant changed.
    /// </summary>
    public bool CheckIsChangeData(TreeViewItem treeViewItem)
    {
        if (_extraPointPageModel is null)
        {
            return false;
        }

        // Information edits count only while that pane is active, and validation errors count as
        // changes too.
        var infoChanged = _extraPointPageModel.ExtraPoint is not null && Equals(ActiveTreeViewItem, InformationNavigationItem) && (_extraPointPageModel.ExtraPoint.HasErrors || _extraPointPageModel.ExtraPoint.IsChanged);
        // Shop-list edits count only while the included-shops pane is active and its section model
        // exists.
        var includedShopsChanged = Equals(ActiveTreeViewItem, IncludedShopsNavigationItem) && _extraPointPageModel.ExtraPointIncludedShopsSectionModel is not null && (_extraPointPageModel.ExtraPointIncludedShopsSectionModel.IsCollectionChanged);

        if (!(infoChanged || includedShopsChanged))
        {
            return false;
        }

        AlertManager.ShowAlert(
            162,
            Globalization.Translate("HaveUnsavedChanges"),
            Globalization.Translate("SaveChanges"),
            new[]
            {
                new AlertAction(
                    Globalization.Translate("Save"),
                    _ => Save(() =>
                    {
                        App.GetMainWindow().ShowSaveSuccessAnimation();
                        // Continues to the requested section once the save succeeds.
                        SetNavigation(treeViewItem);
                    }),
                    true
                ),
                new AlertAction(
                    Globalization.Translate("DiscardChanges"),
                    _ =>
                    {
                        // Rebuilds both shop lists from the up-to-date copies as new collections
                        // and clears the change flag, so the edited collections are dropped.
                        if (Equals(ActiveTreeViewItem, IncludedShopsNavigationItem))
                        {
                            var extraPointIncludedShopsSectionModel = _extraPointPageModel.ExtraPointIncludedShopsSectionModel;
                            extraPointIncludedShopsSectionModel.NotIncludingShops = new ObservableCollection<ObservableShop>(extraPointIncludedShopsSectionModel.UpToDateNotIncludedShops);
                            extraPointIncludedShopsSectionModel.IncludingShops = new ObservableCollection<ObservableShop>(extraPointIncludedShopsSectionModel.UpToDateIncludedShops);
                            extraPointIncludedShopsSectionModel.IsCollectionChanged = false;
                        }

                        // The record's edits are reverted whichever pane was active.
                        _extraPointPageModel.ExtraPoint.RevertChanges();

                        SetNavigation(treeViewItem);
                    },
                    true
                ),
                new AlertAction(
                    Globalization.Translate("Cancel"),
                    _ => { },
                    true
                ),
            },
            500);
        return true;
    }

    /// <summary>
    /// Navigates to whatever tree item is selected when the mouse button is released; null
    /// selections are ignored by SetNavigation.
    /// </summary>
    private void MouseLeftButtonUpNavigation(object sender, System.Windows.RoutedEventArgs e)
    {
        if (sender is not TreeView userNavigation)
        {
            return;
        }

        var treeViewItem = userNavigation.SelectedItem as TreeViewItem;
        SetNavigation(treeViewItem);
    }

    /// <summary>
    /// Validation order: errors send the user to the information pane; a start date after the end
    /// date blocks saving only while the information pane is active. successAction runs only when
    /// SaveInner reports success.
    /// </summary>
    private async void Save(Action successAction)
    {
        if (_extraPointPageModel is null)
        {
            return;
        }

        if (_extraPointPageModel.ExtraPoint is not null && _extraPointPageModel.ExtraPoint.HasErrors)
        {
            AlertManager.ShowAlert(151, Globalization.Translate("Warning"), Globalization.Translate("MissingOrIncorrectData") + "\r\n" + Globalization.Translate("FieldValidError"), Globalization.Translate("Ok"), _ => { });
            SetNavigation(InformationNavigationItem);
            return;
        }

        if (_extraPointPageModel.ExtraPoint is not null && _extraPointPageModel.ExtraPoint.StartDate > _extraPointPageModel.ExtraPoint.EndDate && Equals(ActiveTreeViewItem, InformationNavigationItem))
        {
            // The second callback re-enables the screen area, resets both dates to the same
            // defaults CreateNewExtraPoint uses, and moves focus on from both date fields.
            AlertManager.ShowAlert(0, Globalization.Translate("Warning"), Globalization.Translate("GreatStartDateError") ?? "", string.Empty, Globalization.Translate("Edit"), _ => { }, _ =>
            {
                App.GetMainWindow().ScreenPresenterGrid.IsEnabled = true;
                _extraPointPageModel.ExtraPoint.StartDate = DateTime.Today;
                _extraPointPageModel.ExtraPoint.EndDate = DateTime.Today.AddMonths(1).AddDays(1).AddSeconds(-1);

                ((UIElement)InformationPage.MBStartDate.Content).MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                ((UIElement)InformationPage.MBEndDate.Content).MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
            });
            return;
        }

        if (await SaveInner())
        {
            successAction?.Invoke();
        }
    }

    /// <summary>
    /// The loading indicator is hidden in finally, so it goes away on every return and on
    /// exceptions.
    /// </summary>
    private async Task<bool> SaveInner()
    {
        App.GetMainWindow().ShowLoading();
        try
        {
            if (SheetId == Constants.ExtraPointNewTabIdentifier)
            {
                // A null result means creation failed and nothing else changes.
                var result = await _extraPointPageModel.OnSave();
                if (result is null)
                {
                    return false;
                }

                // Swaps the create tab for a sheet bound to the saved record, opening on included
                // shops since that section is only available after saving.
                NavigationManager.GetActiveScreen().CloseSheet(Constants.ExtraPointNewTabIdentifier);
                var newSheet = new ExtraPointSheet(result);
                newSheet._initialSection = newSheet.IncludedShopsNavigationItem;
                NavigationManager.SetActiveSheet(newSheet);
            }
            else
            {
                var isSuccess = await _extraPointPageModel.OnUpdate();

                // The error alert appears only when the record has unsaved changes; otherwise a
                // failed update returns false silently.
                if (!isSuccess && IsDataDirty)
                {
                    AlertManager.ShowAlert(-1, Globalization.Translate("Warning"), Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"), Globalization.Translate("Ok"), _ => { });
                    return false;
                }

                if (!isSuccess)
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
    /// Adds a handler to the record's PropertyChanged; each call adds another handler. Called only
    /// after loading has produced a record.
    /// </summary>
    public void SetEventListeners()
    {
        var modelContext = _extraPointPageModel;
        var extraPoint = modelContext.ExtraPoint;
        extraPoint.PropertyChanged += (s, e) =>
        {
            switch (e.PropertyName)
            {
                case nameof(ObservableExtraPoint.IsChanged):
                    // Keeps the sheet's dirty flag equal to the record's change flag.
                    IsDataDirty = extraPoint.IsChanged;
                    break;
                case nameof(ObservableExtraPoint.Name):
                    if (!modelContext.IsNewExtraPoint)
                    {
                        // Existing records retitle the sheet as the name changes, uppercased:
                        // "Weekend bonus" becomes "WEEKEND BONUS"; a null name gives an empty
                        // title.
                        _ = Dispatcher.BeginInvoke(new Action(() => SheetName = extraPoint.Name?.ToUpper() ?? ""));
                    }

                    break;
                case nameof(ObservableExtraPoint.CampaignId):
                    if (modelContext.IsNewExtraPoint)
                    {
                        // For new records a campaign change copies that campaign's dates; First
                        // throws InvalidOperationException if Campaigns holds no campaign with
                        // that id.
                        var campaign = modelContext.Campaigns.First(x => x.Id == extraPoint.CampaignId);

                        extraPoint.StartDate = campaign.BeginDateTime;
                        extraPoint.EndDate = campaign.EndDateTime;
                    }

                    break;
                case nameof(ObservableExtraPoint.AreSelectedShopsIncluded):
                    // The two shop lists swap titles and colour brushes so the labels follow
                    // whether the selected shops are included or excluded.
                    if (!extraPoint.AreSelectedShopsIncluded)
                    {
                        modelContext.ExtraPointIncludedShopsSectionModel.IncludedExtraPointLeftTitle = Globalization.Translate("IncludingShops");
                        modelContext.ExtraPointIncludedShopsSectionModel.IncludedExtraPointRightTitle = Globalization.Translate("NotIncludingShops");
                        modelContext.ExtraPointIncludedShopsSectionModel.IncludedExtraPointLeftColor = Application.Current.Resources["NotIncludedColorBrush"] as System.Windows.Media.Brush;
                        modelContext.ExtraPointIncludedShopsSectionModel.IncludedExtraPointRightColor = Application.Current.Resources["IncludedColorBrush"] as System.Windows.Media.Brush;
                    }
                    else
                    {
                        modelContext.ExtraPointIncludedShopsSectionModel.IncludedExtraPointLeftTitle = Globalization.Translate("NotIncludingShops");
                        modelContext.ExtraPointIncludedShopsSectionModel.IncludedExtraPointRightTitle = Globalization.Translate("IncludingShops");
                        modelContext.ExtraPointIncludedShopsSectionModel.IncludedExtraPointLeftColor = Application.Current.Resources["IncludedColorBrush"] as System.Windows.Media.Brush;
                        modelContext.ExtraPointIncludedShopsSectionModel.IncludedExtraPointRightColor = Application.Current.Resources["NotIncludedColorBrush"] as System.Windows.Media.Brush;
                    }
                    break;
            }
        };
    }

    /// <summary>
    /// Ignores null and the section already shown, and stops if the unsaved-changes prompt takes
    /// over.
    /// </summary>
    public async void SetNavigation(TreeViewItem treeViewItem)
    {
        if (treeViewItem is null || treeViewItem.Equals(ActiveTreeViewItem))
        {
            return;
        }

        if (CheckIsChangeData(treeViewItem))
        {
            return;
        }

        // Sections are matched by Header rather than by item identity.
        if (Equals(treeViewItem.Header, InformationNavigationItem.Header))
        {
            ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, treeViewItem);
        }
        else if (Equals(treeViewItem.Header, IncludedShopsNavigationItem.Header))
        {
            var modelContext = (ExtraPointPageModel)DataContext;
            // Each visit builds a new section model from the current record and refreshes its data
            // before the pane is shown, so earlier unsaved list edits are not kept.
            modelContext.ExtraPointIncludedShopsSectionModel = new ExtraPointIncludedShopsSectionModel(modelContext.ExtraPoint);
            await IncludedShopsPage.RefreshData(TransactionType.Normal);

            ActiveTreeViewItem = ToVisible(DetailsPane, IncludedShopsPage, treeViewItem);
        }
    }

    public async Task ViewModelInitializer(ObservableExtraPoint extraPoint)
    {
        _extraPointPageModel = (ExtraPointPageModel)DataContext;

        // On failure the member filter list is left as it was; on success it starts with a
        // placeholder whose value is null.
        var memberFilterResult = await MemberFilter.GetList();
        if (memberFilterResult.IsSuccessStatusCode)
        {
            _extraPointPageModel.MemberFilters = new List<Tuple<string, string>> { new(Globalization.Translate("PleaseChoose"), null) };

            foreach (var item in memberFilterResult.Result)
            {
                _extraPointPageModel.MemberFilters.Add(new Tuple<string, string>(item.Name, item.Guid));
            }
        }

        // New versus existing is decided by SheetId, not by the record itself.
        _extraPointPageModel.IsNewExtraPoint = SheetId == Constants.ExtraPointNewTabIdentifier;

        if (!_extraPointPageModel.IsNewExtraPoint)
        {
            // Existing records are fetched again by id and the fetched copy replaces the passed
            // object as the edited record.
            var extraPointResult = await ApolloServiceProxy.ExtraPoint.Get(extraPoint.Id);
            if (!extraPointResult.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(278, Globalization.Translate("AnErrorOccurred"), Globalization.Translate("ExtraPointCanNotBeLoaded"),
                    Globalization.Translate("Cancel"), Globalization.Translate("Retry"), alert =>
                    {
                        NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                        alert.Close();
                    }, async alert =>
                    {
                        alert.Close();
                        // Retry runs the whole initialisation again, listeners included.
                        await InitializeSheet(extraPoint);
                    });

                // Returning early leaves ExtraPoint unset, so the listeners wait for the retry.
                return;
            }

            _extraPointPageModel.ExtraPoint = new ObservableExtraPoint(extraPointResult.Result);

            // Only the record's own campaign is offered; if that fetch fails, Campaigns is left
            // unchanged.
            var campaignResult = await ApolloServiceProxy.Campaign.GetById(extraPoint.CampaignId);
            if (campaignResult.IsSuccessStatusCode)
            {
                _extraPointPageModel.Campaigns = new List<ObservableCampaign> { new(campaignResult.Result) };
            }
        }
        else
        {
            var campaignListResult = await ApolloServiceProxy.Campaign.GetList(ActivenessFilter.OnlyActives);

            if (!campaignListResult.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(191, Globalization.Translate("AnErrorOccurred"), Globalization.Translate("CampaignsCanNotBeLoaded"),
                    Globalization.Translate("Cancel"), Globalization.Translate("Retry"), alert =>
                    {
                        NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                        alert.Close();
                    }, async alert =>
                    {
                        alert.Close();
                        await InitializeSheet(extraPoint);
                    });

                return;
            }
            else
            {
                // Drops NoCampaign and StampCampaign kinds and keeps active, in-interval
                // campaigns; since every remaining item has both flags true, the two descending
                // sorts change nothing and the result is ordered by name.
                _extraPointPageModel.Campaigns = campaignListResult.Result?
                                                                   .Select(x => new ObservableCampaign(x))
                                                                   .Where(x => x.PointGainingKinds is not PointGainingKinds.NoCampaign and not PointGainingKinds.StampCampaign)
                                                                   .Where(x => x.IsActive)
                                                                   .Where(x => x.InTimeInterval)
                                                                   .OrderByDescending(x => x.IsActive)
                                                                   .ThenByDescending(x => x.InTimeInterval)
                                                                   .ThenBy(x => x.Name)
                                                                   .ToList();

                // With no usable campaign the record stays unset and the user is sent to the
                // information screen.
                if (_extraPointPageModel.Campaigns is null || !_extraPointPageModel.Campaigns.Any())
                {
                    AlertManager.ShowAlert(279, Globalization.Translate("Warning"), Globalization.Translate("CampaignCouldNotBeFound"), Globalization.Translate("Ok"), alert =>
                    {
                        NavigationManager.SetActiveScreen<Information.InformationScreen>();
                        alert.Close();
                    });

                    return;
                }

                // A preselected campaign supplies its dates; otherwise the defaults from
                // CreateNewExtraPoint stay.
                var campaign = _extraPointPageModel.Campaigns?.FirstOrDefault(x => x.Id == extraPoint.CampaignId);

                if (campaign != null)
                {
                    extraPoint.StartDate = campaign.BeginDateTime;
                    extraPoint.EndDate = campaign.EndDateTime;
                }

                _extraPointPageModel.ExtraPoint = extraPoint;
            }
        }

        // Reassigns the same model object read from DataContext at the start.
        DataContext = _extraPointPageModel;
    }

    /// <summary>
    /// Only the included-shops link is affected.
    /// </summary>
    public void ChangeNavigationLinksActiveness(bool isActive)
    {
        SetControlStatus(IncludedShopsNavigationItem, isActive);
    }
}
