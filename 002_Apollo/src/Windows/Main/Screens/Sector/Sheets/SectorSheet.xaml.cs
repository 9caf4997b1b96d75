/*
 * Code-behind for the sector editing sheet. It builds an ObservableSector, which is either loaded
 * by name or created empty for the current mall. It then loads that sector's included and
 * not-included shops and its tags into a SectorPageModel, which becomes the DataContext. Change
 * listeners copy the sector's and the shop section's change flags into IsDataDirty. Save first
 * checks for a name clash, then either creates the sector, closing the new tab and reopening it as
 * a saved sheet, or updates it in place. Moving between the Information and Included Shops pages
 * prompts to save or discard pending changes first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Sector.Sheets.Sections;
using LocalizationService;

namespace Apollo.Windows.Main.Screens.Sector.Sheets;

/// <summary>
/// Interaction logic for SectorSheet.xaml
/// </summary>
public partial class SectorSheet : ISavable, IParentSheet
{
    /// <summary>
    /// OnSaveClick returns at once while this queue holds any entry.
    /// </summary>
    private readonly ConcurrentQueue<bool> _isValidationRunning = new();

    /// <summary>
    /// Assigned inside the dispatcher callback queued by the constructor, so it is null until
    /// ViewModelInitializer has run.
    /// </summary>
    private SectorPageModel _sectorPageModel;

    /// <summary>
    /// Tab constructor for new
    /// </summary>
    public SectorSheet()
        : this(null, $"[{Globalization.Translate("NewSector")}]")
    {
        // This runs after the private constructor, which set SheetId to null for a null sector. It
        // runs before the queued dispatcher work reads SheetId, so the navigation links stay
        // disabled for a new sector.
        SheetId = Constants.SectorNewTabIdentifier;
        SheetName = $"[{Globalization.Translate("NewSector")}]";
    }

    /// <summary>
    /// Tab constructor for existing
    /// </summary>
    /// <param name="sector"></param>
    public SectorSheet(ObservableSector sector)
        : this(sector, sector.Name)
    {
    }

    /// <summary>
    /// Builds the sheet id from name, creator and creation time, formatted invariantly so the id
    /// does not depend on the user's culture. A null sector gives a null id.
    /// </summary>
    public static string GenerateSheetId(ObservableSector observableSector)
    {
        if (observableSector == null)
            return null;

        return observableSector.Name + observableSector.CreatedBy +
               observableSector.CreatedDateTime.ToString(CultureInfo.InvariantCulture);
    }

    #region Construct

    /// <summary>
    /// The sheet id is computed before a missing sector is replaced, so a new sheet starts with a
    /// null id.
    /// </summary>
    private SectorSheet(ObservableSector sector, string sheetName)
    {
        SheetName = sheetName;
        SheetId = GenerateSheetId(sector);

        // A new sector gets the current mall's code and an empty tag list, so later tag lookups
        // never meet null.
        sector = sector ?? CreateNewSector();

        InitializeComponent();

        // The links are disabled until data and listeners are ready. They are then re-enabled only
        // for an existing sector.
        ChangeNavigationLinksActiveness(false);
        // Loading is queued on the dispatcher, so the constructor returns before any service calls
        // finish.
        Dispatcher.BeginInvoke(new Action(async () =>
            {
                //Get data
                await ViewModelInitializer(sector);

                //Set Event Listeners
                SetEventListeners();

                ChangeNavigationLinksActiveness(SheetId != Constants.SectorNewTabIdentifier);
            })
        );
    }

    #endregion Construct

    /// <summary>
    /// Changes the text of the save button on the middle taskbar according to the tab status.
    /// </summary>
    public string IconText
    {
        // The getter always gives the save label, and the setter discards whatever is assigned.
        get => PublicBase.ActionButtonTextSave;
        set { }
    }

    #region Save

    /// <summary>
    /// Returns an already stored sector with the same name, or null. It is null when the name is
    /// empty, longer than 50 characters, unchanged from its original value, or not found by the
    /// service.
    /// </summary>
    public async Task<Models.Sector> NamePropertyChanged()
    {
        var originalName = _sectorPageModel.Sector.GetOriginalValue(nameof(_sectorPageModel.Sector.Name))?.ToString();
        // An unchanged name is skipped, so an existing sector never clashes with itself.
        if (string.IsNullOrEmpty(_sectorPageModel.Sector.Name) || _sectorPageModel.Sector.Name.Length > 50 ||
            _sectorPageModel.Sector.Name == originalName)
            return null;

        var existingSectorResult = await ApolloServiceProxy.Sector.Get(_sectorPageModel.Sector.Name);
        if (!existingSectorResult.IsSuccessStatusCode)
            return null;

        // A successful lookup means the name is taken; the response is converted to the stored
        // sector.
        return (Models.Sector)existingSectorResult;
    }

    /// <summary>
    /// Save operation - Save Click
    /// </summary>
    public async void OnSaveClick()
    {
        // No save starts while a validation entry is queued.
        if (_isValidationRunning.Any())
            return;

        var result = await NamePropertyChanged();
        if (result != null)
        {
            var originalName = _sectorPageModel.Sector.GetOriginalValue(nameof(_sectorPageModel.Sector.Name))?.ToString();

            // The name clash alert offers to open the existing record. Its first callback does
            // nothing, so this sheet stays as it is.
            AlertManager.ShowAlert(
                296,
                Globalization.Translate("ThisAlreadyRegistered"),
                Globalization.Translate("OpenRespectiveRecord"),
                Globalization.Translate("Cancel"),
                Globalization.Translate("Ok"),
                _ =>
                {
                },
                _ =>
                {
                    // A new-sector tab is closed rather than left holding the clashing name.
                    if (SheetId == Constants.SectorNewTabIdentifier)
                        NavigationManager.GetActiveScreen().CloseSheet(SheetId);

                    // The name is restored so this sheet no longer carries the duplicate name.
                    _sectorPageModel.Sector.Name = originalName;

                    NavigationManager.SetActiveSheet<SectorSheet>(
                                       new SectorSheet(new ObservableSector(result)));
                },
                true,
                true
            );

            return;
        }

        // The success animation plays only when SaveInner reports success.
        Save(() => App.GetMainWindow().ShowSaveSuccessAnimation());
    }

    private static ObservableSector CreateNewSector()
    {
        return new ObservableSector(new Models.Sector { MallCode = State.CurrentMallInfo.Code, Tags = new List<Models.Tag>() });
    }

    private async void Save(Action successAction = null)
    {
        // The property pattern is false for a null sector, so a null sector falls through to
        // SaveInner.
        if (_sectorPageModel.Sector is { HasErrors: true })
        {
            AlertManager.ShowAlert(
                151,
                Globalization.Translate("Warning"),
                Globalization.Translate("MissingOrIncorrectData") + "\r\n" + Globalization.Translate("FieldValidError"),
                Globalization.Translate("Ok"),
                _ => { },
                true
            );

            return;
        }

        // successAction lets callers chain work, such as navigation, that must happen only after a
        // successful save.
        var result = await SaveInner();
        if (result)
            successAction?.Invoke();
    }

    private async Task<bool> SaveInner()
    {
        var mainWindow = App.GetMainWindow();
        // The finally block hides the loading indicator on every return path and on exceptions.
        mainWindow.ShowLoading();
        try
        {
            //Save operator
            //if new then close tab
            if (SheetId == Constants.SectorNewTabIdentifier)
            {
                // A null result means creation failed. It returns false without showing an alert.
                var savedSector = await _sectorPageModel.OnSave();
                if (savedSector == null)
                    return false;

                // The new tab is closed and the saved sector is reopened. The reopened sheet's id
                // comes from GenerateSheetId, so it is no longer the new-tab id.
                NavigationManager.GetActiveScreen().CloseSheet(Constants.SectorNewTabIdentifier);

                NavigationManager.SetActiveSheet<SectorSheet>(
                                   new SectorSheet(savedSector));
                return true;
            }

            var result = await _sectorPageModel.OnUpdate();
            // A failed update shows an alert only when the data is dirty; a failure with clean
            // data returns false silently.
            if (!result && IsDataDirty)
            {
                AlertManager.ShowAlert(
                    -1,
                    Globalization.Translate("Warning"),
                    Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"),
                    Globalization.Translate("Ok"),
                    _ => { },
                    true
                );
                return false;
            }

            return result ? true : false;
        }
        finally
        {
            mainWindow.HideLoading();
        }
    }

    #endregion

    /// <summary>
    /// Event subscription for the parent form.
    /// </summary>
    public void SetEventListeners()
    {
        // Handlers attach to the instances present now. This must run after ViewModelInitializer
        // has replaced SelectedTags, or tag changes would go unnoticed.
        var context = _sectorPageModel;
        var sector = context.Sector;

        void SectorOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    // The tab title follows the name only for saved sectors; a new tab keeps its
                    // placeholder name.
                    if (SheetId != Constants.SectorNewTabIdentifier)
                    {
                        Dispatcher.BeginInvoke(() => { SheetName = sector.Name?.ToUpper(); });
                    }

                    break;

                case nameof(ObservableSector.IsChanged):
                    // Both this handler and the shop-section handler write IsDataDirty, so
                    // whichever fires last decides its value.
                    IsDataDirty = sector.IsChanged;
                    break;
            }
        }

        context.SectorIncludedShopsSectionModel.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(SectorIncludedShopsSectionModel.IsCollectionChanged))
                IsDataDirty = context.SectorIncludedShopsSectionModel.IsCollectionChanged;
        };

        context.SelectedTags.CollectionChanged += (s, e) =>
        {
            // Tags are not a sector property, so changing the selection marks the sector changed
            // by hand.
            sector.IsChanged = true;
        };

        sector.PropertyChanged += SectorOnPropertyChanged;
    }

    /// <summary>
    /// All data should be read on the page. It should be opened with the data that falls outside of Item Source.
    /// </summary>
    public async Task ViewModelInitializer(ObservableSector sector)
    {
        // A named sector is reloaded from the service. If that call fails, the instance passed in
        // is kept.
        if (!string.IsNullOrEmpty(sector.Name))
        {
            var sectorResult = await ApolloServiceProxy.Sector.Get(sector.Name);
            if (sectorResult.IsSuccessStatusCode)
            {
                sector = new ObservableSector(sectorResult.Result);
            }
        }

        _sectorPageModel = new SectorPageModel
        {
            Sector = sector,
            SectorIncludedShopsSectionModel = new SectorIncludedShopsSectionModel(),
            Tags = new ObservableList<MultipleSelectionBoxItem>(),
            SelectedTags = new ObservableList<MultipleSelectionBoxItem>()
        };

        // Shops are loaded only for a named sector; a new sector leaves the shop section empty.
        if (!string.IsNullOrEmpty(sector.Name))
        {
            var shops = await Function.Waiter(() => ApolloServiceProxy.Shop.GetList(ApolloServiceProxy.ActivenessFilter.OnlyActives),
                IncludedShopsPage.NotIncludingListView);
            var includedShopsResult = await Function.Waiter(() => ApolloServiceProxy.SectorIncludedShop.GetList(sector.Name), IncludedShopsPage.IncludingListView);

            // NotFound counts as an empty list. Any other failure sets the DataContext and returns
            // early, so tags are not loaded.
            if ((!shops.IsSuccessStatusCode && shops.StatusCode != System.Net.HttpStatusCode.NotFound) ||
                (!includedShopsResult.IsSuccessStatusCode &&
                 includedShopsResult.StatusCode != System.Net.HttpStatusCode.NotFound))
            {
                DataContext = _sectorPageModel;
                return;
            }

            var allShops = shops.Result?.Select(x => new ObservableShop(x)).ToList() ?? new List<ObservableShop>();
            // Included shops are rebuilt from board names only, since the not-included filter
            // compares just BoardName.
            var includedShops = includedShopsResult.Result?.Select(x => new ObservableShop(new Models.Shop { BoardName = x.ShopBoardName }))
                                        .ToList() ?? new List<ObservableShop>();
            // This keeps active shops whose board name matches no included shop. With all = {A, B,
            // C} and included = {B}, the result is {A, C}.
            var upToDateNotIncludedShops = allShops.Where(x => includedShops.All(y => x.BoardName != y.BoardName)).ToList();

            _sectorPageModel.SectorIncludedShopsSectionModel.NotIncludingShops = new ObservableCollection<ObservableShop>(upToDateNotIncludedShops);
            // These lists are snapshots that discarding in CheckIsChangeData copies back into the
            // editable collections.
            _sectorPageModel.SectorIncludedShopsSectionModel.UpToDateNotIncludedShops = upToDateNotIncludedShops;
            _sectorPageModel.SectorIncludedShopsSectionModel.IncludingShops = new ObservableCollection<ObservableShop>(includedShops);
            _sectorPageModel.SectorIncludedShopsSectionModel.UpToDateIncludedShops = includedShops;
        }

        DataContext = _sectorPageModel;

        var tagsResult = await ApolloServiceProxy.Tag.GetListByTo(Models.TagTypes.Sector.ToString());
        if (tagsResult.IsSuccessStatusCode)
        {
            // Tags are filled only when the tag list loads. Selected tags are mapped with the same
            // id, name and color so they match entries in Tags.
            _sectorPageModel.Tags = new ObservableList<MultipleSelectionBoxItem>(tagsResult.Result
                .Select(x => new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
            if (sector.Tags.Any())
            {
                _sectorPageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>(sector.Tags
                    .Select(x => new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
            }
        }
    }

    #region Navigation movements

    private void MouseLeftButtonUpNavigation(object sender, MouseButtonEventArgs e)
    {
        // When the selected item is not a TreeViewItem, null is passed on, which matches neither
        // page branch in SetNavigation.
        var treeView = sender as TreeView;
        if (treeView == null)
            return;
        var tvi = treeView.SelectedItem as TreeViewItem;
        SetNavigation(tvi);
    }

    public TreeViewItem ActiveTreeViewItem { get; set; }

    /// <summary>
    /// Checks only the currently active page for pending changes. It returns true when it shows the
    /// prompt, so SetNavigation stops and the prompt's callbacks finish the navigation.
    /// </summary>
    public bool CheckIsChangeData(TreeViewItem treeViewItem)
    {
        var isChangedInformation = Equals(ActiveTreeViewItem, InformationNavigationItem) && _sectorPageModel?.Sector is { IsChanged: true };
        var isChangedIncludedShops = Equals(ActiveTreeViewItem, IncludedShopsNavigationItem) && _sectorPageModel?.Sector is { } && _sectorPageModel?.SectorIncludedShopsSectionModel is { IsCollectionChanged: true };

        if (!isChangedInformation && !isChangedIncludedShops)
            return false;

        // uyarı, dirty alanlar var
        AlertManager.ShowAlert(
            162,
            Globalization.Translate("HaveUnsavedChanges"),
            Globalization.Translate("SaveChanges"),
            new[]
            {
                new AlertAction(
                    Globalization.Translate("Save"),
                    _ =>
                    {
                        // Navigation happens only after a successful save.
                        Save(() =>
                        {
                            App.GetMainWindow().ShowSaveSuccessAnimation();
                            SetNavigation(treeViewItem);
                        });
                    },
                    true),
                new AlertAction(
                    Globalization.Translate("DiscardChanges"),
                    _ =>
                    {
                        // The shop collections are reset from their snapshots only when the shop
                        // page is active. The sector's changes are reverted in either case.
                        if (Equals(ActiveTreeViewItem, IncludedShopsNavigationItem))
                        {
                            var context = _sectorPageModel.SectorIncludedShopsSectionModel;
                            context.NotIncludingShops = new ObservableCollection<ObservableShop>(context.UpToDateNotIncludedShops);
                            context.IncludingShops = new ObservableCollection<ObservableShop>(context.UpToDateIncludedShops);
                            context.IsCollectionChanged = false;
                        }

                        _sectorPageModel.Sector.RevertChanges();

                        SetNavigation(treeViewItem);
                    },
                    true),
                new AlertAction(Globalization.Translate("Cancel"), _ => { }, true)
            },
            500
        );

        return true;
    }

    public void SetNavigation(TreeViewItem treeViewItem)
    {
        // On the first call the Information page counts as active.
        ActiveTreeViewItem ??= InformationNavigationItem;

        if (Equals(treeViewItem, ActiveTreeViewItem))
        {
            return;
        }

        if (CheckIsChangeData(treeViewItem))
        {
            return;
        }

        if (Equals(treeViewItem, InformationNavigationItem))
        {
            ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, treeViewItem);
            return;
        }

        // The Included Shops page is opened only for a sector that has a name; otherwise the click
        // does nothing.
        if (Equals(treeViewItem, IncludedShopsNavigationItem) && !string.IsNullOrEmpty(_sectorPageModel.Sector.Name))
        {
            ActiveTreeViewItem = ToVisible(DetailsPane, IncludedShopsPage, treeViewItem);
            return;
        }
    }

    #endregion Navigation movements

    /// <summary>
    /// Turns the links on the top left mouse navigation into valid or invalid.
    /// This method is used to pass unreadable tabs in new processes.
    /// </summary>
    /// <param name="isActive"></param>
    public void ChangeNavigationLinksActiveness(bool isActive)
    {
        // Only the Included Shops link is toggled, so the Information page stays reachable.
        SetControlStatus(IncludedShopsNavigationItem, isActive);
    }
}
