/*
 * View model behind a sector detail sheet. It exposes the edited sector, its included-shops
 * section and its tag lists for binding, and it saves a new sector or updates an existing one
 * through the service proxy. OnSave posts the sector and returns the stored copy on success.
 * OnUpdate sends field changes and included-shop changes in separate calls, and it accepts changes
 * on the observable only after the matching call succeeds. Changes to the tag selection are copied
 * into the sector's Tags as they happen.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using ApolloServiceProxy;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using LocalizationService;
using Models;
using Apollo.User_Controls;
using System.Linq;
using Apollo.Windows.Main.Screens.Sector.Sheets.Sections;

namespace Apollo.Windows.Main.Screens.Sector.Sheets
{
    public class SectorPageModel : Models.Observable, ISavableModel<ObservableSector>
    {
        #region Properties

        private ObservableSector _sector;
        private SectorIncludedShopsSectionModel _sectorIncludedShopsSectionModel;
        private ObservableList<MultipleSelectionBoxItem> _tags;
        private ObservableList<MultipleSelectionBoxItem> _selectedTags;

        #region Overrides

        public ObservableSector Sector
        {
            get => _sector;
            set
            {
                _sector = value;
                OnPropertyChanged();
            }
        }
        public SectorIncludedShopsSectionModel SectorIncludedShopsSectionModel
        {
            get => _sectorIncludedShopsSectionModel;
            set
            {
                _sectorIncludedShopsSectionModel = value;
                OnPropertyChanged();
            }
        }
        public ObservableList<MultipleSelectionBoxItem> Tags
        {
            get => _tags;
            set
            {
                _tags = value;
                OnPropertyChanged();
            }
        }

        public ObservableList<MultipleSelectionBoxItem> SelectedTags
        {
            get => _selectedTags;
            set
            {                
                _selectedTags = value;
                // A handler is attached to each list assigned here, and every change rebuilds
                // Sector.Tags from the selected items. Key is parsed as a Guid, so Guid.Parse
                // throws on any other text, and the default color is used when none is set.
                SelectedTags.CollectionChanged += (sender, args) =>
                {
                    Sector.Tags = new ObservableList<Models.Tag>(SelectedTags.Select(x=> new Models.Tag() { Id = System.Guid.Parse(x.Key), Name = x.Value, Color = x.Color.GetValueOrDefault()}));
                };
                OnPropertyChanged();
            }
        }

        #endregion
        #endregion
        #region SavableMethods

        public async Task<ObservableSector> OnSave()
        {
            var createApiResult =
                await ApolloServiceProxy.Sector.Create(new List<Models.Sector>
                    {_sector.Entity});

            // Only BadRequest and Conflict show an alert; other failures return without one.
            switch (createApiResult.StatusCode)
            {
                case HttpStatusCode.BadRequest:
                    AlertManager.ShowAlert(0,
                        Globalization.Translate("Warning"),
                        Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"),
                        Globalization.Translate("Ok"),
                        p => { });
                    break;
                case HttpStatusCode.Conflict:
                    AlertManager.ShowAlert(0,
                        Globalization.Translate("Error"),
                        $"{Globalization.Translate("ThisAlreadyRegistered")}",
                        Globalization.Translate("Ok"),
                        p => { });
                    break;
            }

            // On success the first entity returned by the service is wrapped as the saved sector,
            // and on failure the unsaved sector is returned unchanged.
            return createApiResult.IsSuccessStatusCode
                ? new ObservableSector(createApiResult.Result.First())
                : _sector;
        }

        public async Task<bool> OnUpdate()
        {
            var result = false;
            var fieldUpdateFailed = false;

            if (Sector.IsChanged)
            {
                // The first argument is the sector's original Name, not the possibly edited Name
                // inside the entity.
                var updateApiResult =
                    await ApolloServiceProxy.Sector.Update(_sector.GetOriginalValue("Name").ToString(), _sector.Entity);
                if (updateApiResult.IsSuccessStatusCode)
                {
                    Sector.AcceptChanges();
                    result = true;
                }
                else
                    fieldUpdateFailed = true;
            }

            if (SectorIncludedShopsSectionModel.IsCollectionChanged)
            {
                // The full current set of included shops is sent for this sector, with each shop
                // paired with the sector's name.
                var includedShopsApiResult = await ApolloServiceProxy.SectorIncludedShop.Create(Sector.Name,
                    SectorIncludedShopsSectionModel.IncludingShops.Select(x => new Models.SectorIncludedShop
                    {
                        SectorName = Sector.Name,
                        ShopBoardName = x.BoardName
                    }));

                if (!includedShopsApiResult.IsSuccessStatusCode)
                    return false;

                // Fresh copies of both lists become the new baselines and the changed flag is
                // cleared, so an unchanged section is skipped on the next update.
                SectorIncludedShopsSectionModel.UpToDateIncludedShops = SectorIncludedShopsSectionModel.IncludingShops.Select(x => new ObservableShop(x.Entity)).ToList();
                SectorIncludedShopsSectionModel.UpToDateNotIncludedShops = SectorIncludedShopsSectionModel.NotIncludingShops.Select(x => new ObservableShop(x.Entity)).ToList();
                SectorIncludedShopsSectionModel.IsCollectionChanged = false;
                // Example: if the field update failed but the shop update succeeded, result is
                // true, yet the sector keeps its pending edits and the next OnUpdate sends them
                // again.
                if (!fieldUpdateFailed)
                    Sector.AcceptChanges();
                result = true;
            }
            
            return result;
        }

        #endregion
    }
}
