/*
 * Code-behind for the sector list sheet. It loads sectors from the service whenever the sheet
 * gains focus and binds them through the shared SectorListModel. Edit, Enter and double-click set
 * the model's SelectedSector and let the model open the detail sheet. Delete first asks the
 * service whether any shops are still included in the sector, and offers a confirmation only if
 * none are. Excel import can be started from an extra toolbar action or by dropping files on the
 * list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Apollo.Observables;
using ApolloServiceProxy;
using Apollo.Helpers;
using Apollo.NavigationBases;
using LocalizationService;
using Microsoft.Expression.Interactivity.Layout;
using Models;
using Keyboard = System.Windows.Input.Keyboard;
using Key = System.Windows.Input.Key;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MenuItem = System.Windows.Controls.MenuItem;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using TextBlock = System.Windows.Controls.TextBlock;
using Constants = Apollo.Constants;

namespace Apollo.Windows.Main.Screens.Sector.Sheets
{
    /// <summary>
    ///     SectorListSheet.xaml etkileşim mantığı
    /// </summary>
    public partial class SectorListSheet:ISavable
    {
        private readonly SectorListModel _sectorListModel;

        public SectorListSheet(SectorListModel sectorListModel)
        {

            _sectorListModel = sectorListModel;
            SheetName = Globalization.Translate("List").ToUpper();
            // A constant id lets navigation find this list sheet again, and IsClosable false keeps
            // its tab open.
            SheetId = Constants.SectorListTabIdentifier;
            IsClosable = false;
            ExtraActions.Add(new ExtraAction
            {
                IconText = "\uF257",
                ActionName = Globalization.Translate("ExcelImport"),
                ClickCommand = new RelayCommand<object>(o =>
                {
                    // LoadSectorList is passed as the importer's callback, and the importer
                    // instance itself is discarded.
                    _ = new ExcelImporterHelper<Models.Sector>(null, LoadSectorList );
                })
            });
            
            InitializeComponent();

        }

        public override void OnFocusSheet()
        {
            LoadSectorList();
        }

        /// <summary>
        /// Read-only: the getter returns the shared add-new button text, and any assignment throws.
        /// </summary>
        public string IconText { get => PublicBase.ActionButtonTextAddNew; set => throw new NotSupportedException(); }

        public void OnSaveClick()
        {
            // Saving from the list opens an empty SectorSheet for a new sector.
            NavigationManager.GetActiveScreen().SetActiveSheet(new SectorSheet());
        }
        private async void LoadSectorList()
        {
            var apiResult =
                await Function.Waiter(ApolloServiceProxy.Sector.GetList, SectorListView);
            // A failed call yields an empty list instead of an exception, so the view simply shows
            // no rows.
            var result = apiResult.IsSuccessStatusCode
                ? apiResult.Result.Select(x => new ObservableSector(x))
                : Enumerable.Empty<ObservableSector>();
            var enumerable = result as ObservableSector[] ?? result.ToArray();
            _sectorListModel.SectorListResults = enumerable.ToList();
            // DataContext is assigned after the list is filled, on every reload.
            DataContext = _sectorListModel;
        }

        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var contextMenu = ((TextBlock) sender).ContextMenu;
            if (contextMenu == null)
                return;
            // A left click opens the TextBlock's context menu anchored to it, and a TextBlock
            // without a menu is ignored.
            contextMenu.PlacementTarget = (UIElement) sender;
            contextMenu.IsOpen = true;
        }

        private async void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            var mnuItem = (MenuItem) sender;
            // The clicked row becomes SelectedSector and is also the local item used by the delete
            // calls.
            var item = _sectorListModel.SelectedSector = (ObservableSector) mnuItem.DataContext;

            var isExistIncludedShopsOfSectorApiResult = await ApolloServiceProxy.SectorIncludedShop.GetList(item.Name);
            // Deletion is offered only when the service returns no included shops, with a null
            // result counting as none. Otherwise a warning says the sector cannot be deleted.
            if (isExistIncludedShopsOfSectorApiResult.Result == null ||
                !isExistIncludedShopsOfSectorApiResult.Result.Any())
                AlertManager.ShowAlert(176,
                    Globalization.Translate("Warning"),
                    Globalization.Translate("AreYouSureDelete"),
                    Globalization.Translate("Delete"),
                    Globalization.Translate("Cancel"),
                    async o =>
                    {
                        var actionResult = await ApolloServiceProxy.Sector.Delete(item.Name);
                        if (actionResult.HasError)
                            AlertManager.ShowAlert(-1,
                                Globalization.Translate("Warning"),
                                $"{Globalization.Translate("AnErrorOccurred")},{Globalization.Translate("TryAgainLater")}",
                                Globalization.Translate("Ok"),
                                a => { a.Close(); });
                        // The list reloads after the delete attempt whether or not it reported an
                        // error.
                        LoadSectorList();
                    },
                    c => { c.Close(); }, true);
            else
                AlertManager.ShowAlert(257,
                    Globalization.Translate("Warning"),
                    Globalization.Translate("YouCannotDeleteTheSector"),
                    Globalization.Translate("Ok"),
                    o => { o.Close(); });
        }

        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            var mnuItem = (MenuItem) sender;
            _sectorListModel.SelectedSector = (ObservableSector) mnuItem.DataContext;
            _sectorListModel.OpenSelectedItemInNewTab();
        }

        private void SectorListViewOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter) _sectorListModel.OpenSelectedItemInNewTab();
        }

        private void SectorListViewOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _sectorListModel.OpenSelectedItemInNewTab();
        }

        private void SectorListView_OnDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped file path is passed to the importer, and drops without file
            // data are ignored.
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files && files.Any())
                new ExcelImporterHelper<Models.Sector>(files[0]);
        }
    }
}
