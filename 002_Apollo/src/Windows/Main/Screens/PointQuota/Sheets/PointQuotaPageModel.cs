/*
 * Backs the single point quota page: it holds the quota being edited, the campaign lists, the tag
 * choices, the member filters and the included-shops section, and saves through the service proxy.
 * OnSave creates a new quota. OnUpdate sends only what changed, with the quota and the shop
 * inclusions in separate calls. IsNewPointQuota keeps IsNotNewPointQuota as its inverse for
 * bindings. Assigning SelectedTags wires its collection changes to rewrite the quota's tags.
 */
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.PointQuota.Sheets.Sections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ApolloServiceProxy;
using Models;

namespace Apollo.Windows.Main.Screens.PointQuota.Sheets
{
    public class PointQuotaPageModel : Observable, ISavableModel<ObservablePointQuota>
    {
        private IList<ObservableCampaign> _campaigns;
        private ObservablePointQuota _pointQuota;
        private PointQuotaIncludedShopsSectionModel _pointQuotaIncludedShopsSectionModel;
        private ObservableCampaign _campaign;
        private ObservableList<MultipleSelectionBoxItem> _tags;
        private ObservableList<MultipleSelectionBoxItem> _selectedTags;
        private bool _isNewPointQuota;
        private bool _isNotNewPointQuota;
        private List<Tuple<string, string>> _memberFilters;

        public ObservableCampaign Campaign
        {
            get => _campaign;
            set
            {
                _campaign = value;
                OnPropertyChanged();
            }
        }
        public IList<ObservableCampaign> Campaigns
        {
            get => _campaigns;
            set
            {
                _campaigns = value;
                OnPropertyChanged();
            }
        }

        public ObservablePointQuota PointQuota
        {
            get => _pointQuota;
            set
            {
                _pointQuota = value;
                OnPropertyChanged();
            }
        }

        public bool IsNewPointQuota
        {
            get => _isNewPointQuota;
            set
            {
                _isNewPointQuota = value;
                // Setting this also sets IsNotNewPointQuota to the opposite value, so the two stay
                // inverse unless IsNotNewPointQuota is set on its own.
                IsNotNewPointQuota = !value;
                OnPropertyChanged();
            }
        }

        public bool IsNotNewPointQuota
        {
            get => _isNotNewPointQuota;
            set
            {
                _isNotNewPointQuota = value;
                OnPropertyChanged();
            }
        }

        public PointQuotaIncludedShopsSectionModel PointQuotaIncludedShopsSectionModel
        {
            get => _pointQuotaIncludedShopsSectionModel;
            set
            {
                _pointQuotaIncludedShopsSectionModel = value;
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
                // Each assignment subscribes a handler on the new list, so the value must not be
                // null. On every change the handler replaces PointQuota.Tags with the whole
                // selection, so PointQuota must be set by then. Each key must parse as a Guid, and
                // a missing color becomes the default value.
                SelectedTags.CollectionChanged += (sender, args) =>
                {
                    PointQuota.Tags = new ObservableList<Models.Tag>(SelectedTags.Select(x => new Models.Tag
                    {
                        Id = Guid.Parse(x.Key),
                        Name = x.Value,
                        Color = x.Color.GetValueOrDefault()
                    }));
                };
                OnPropertyChanged();
            }
        }

        public List<Tuple<string, string>> MemberFilters
        {
            get => _memberFilters;
            set
            {
                _memberFilters = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Any failure shows an error alert, yet the reminder alert still follows. On any failure
        /// the returned wrapper holds a null entity.
        /// </summary>
        public async Task<ObservablePointQuota> OnSave()
        {
            // Sends the current quota's entity for creation, so PointQuota must be set first.
            ApiResult<Models.PointQuota> pointQuotaResult = await ApolloServiceProxy.PointQuota.Create(_pointQuota.Entity);
            if (!pointQuotaResult.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(0,LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                              LocalizationService.Globalization.Translate("TryAgainLater"),
                    LocalizationService.Globalization.Translate("Ok"), contex => { });
            }

            AlertManager.ShowAlert(161, LocalizationService.Globalization.Translate("Information"),
                LocalizationService.Globalization.Translate("DoNotForgetToAddGiftsStores") ?? "",
                LocalizationService.Globalization.Translate("Ok"), alert => alert.Close());
            return new ObservablePointQuota(pointQuotaResult.IsSuccessStatusCode ? pointQuotaResult.Result : null);
        }

        /// <summary>
        /// The quota itself is sent only when it has changed. Shop inclusions are sent separately
        /// when their collection has changed. A failed shop call returns false at once, even if the
        /// quota update succeeded. A failed quota update returns false, even if the shops
        /// saved.
        /// </summary>
        public async Task<bool> OnUpdate()
        {
            // When neither the quota nor the shops changed, both branches are skipped and the
            // method returns false without accepting changes.
            bool isSuccessful = false;
            bool isQuotaFailed = false;
            if (PointQuota.IsChanged)
            {
                ApiResult<bool> pointQuotaResult =
                    await ApolloServiceProxy.PointQuota.Update(_pointQuota.Entity);

                if (pointQuotaResult.IsSuccessStatusCode) isSuccessful = true;
                else isQuotaFailed = true;
            }

            if (PointQuotaIncludedShopsSectionModel != null &&
                PointQuotaIncludedShopsSectionModel.IsCollectionChanged)
            {
                // Sends every currently included shop, with the section's transaction type, tied
                // to this quota's Id.
                ApiResult<bool> pointQuotaIncludedShopsResult =
                    await ApolloServiceProxy.PointQuotaIncludedShop.Create(
                        this.PointQuota.Id,
                        PointQuotaIncludedShopsSectionModel.TransactionType,
                        PointQuotaIncludedShopsSectionModel.IncludingShops.Select(
                            x => new Models.PointQuotaIncludedShop()
                            {
                                PointQuotaId = this.PointQuota.Id,
                                ShopBoardName = x.BoardName
                            }));

                if (!pointQuotaIncludedShopsResult.IsSuccessStatusCode)
                    return false;
                // After the shop save succeeds, the section's saved-state lists are rebuilt by
                // wrapping each shop's Entity in a new ObservableShop, and the changed flag is
                // cleared. Later updates then skip this call until the section changes again.
                PointQuotaIncludedShopsSectionModel.UpToDateIncludedShops =
                    PointQuotaIncludedShopsSectionModel.IncludingShops.Select(x => new ObservableShop(x.Entity))
                        .ToList();
                PointQuotaIncludedShopsSectionModel.UpToDateNotIncludedShops =
                    PointQuotaIncludedShopsSectionModel.NotIncludingShops.Select(x => new ObservableShop(x.Entity))
                        .ToList();
                (PointQuotaIncludedShopsSectionModel).IsCollectionChanged = false;
                // Examples: quota unchanged and shops saved gives true; quota saved and shops
                // saved gives true; quota failed and shops saved gives false.
                isSuccessful = !isQuotaFailed;
            }

            // AcceptChanges is skipped after a failed quota update, a failed shop call or an
            // update with nothing changed.
            if (isSuccessful)
                this.PointQuota.AcceptChanges();
            return isSuccessful;
        }
    }
}
