/*
 * Holds the state of one multiplier's edit page and writes it back through the multiplier and
 * included-shop services. OnSave creates the multiplier from its entity and returns a wrapper
 * around the server's result. OnUpdate sends the multiplier only when it has changes, and sends
 * the included-shop list only when the section reports a changed collection. Tag choices reach
 * Multiplier.Tags through the SelectedTags setter, and IsNewMultiplier keeps IsNotNewMultiplier
 * set to its inverse for binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Multiplier.Sheets.Sections;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using MultiplierService = ApolloServiceProxy.Multiplier;
using MultiplierIncludedShopService = ApolloServiceProxy.MultiplierIncludedShop;

namespace Apollo.Windows.Main.Screens.Multiplier.Sheets
{
    public class MultiplierPageModel : Models.Observable, ISavableModel<ObservableMultiplier>
    {
        private IList<ObservableCampaign> _campaigns;
        public IList<ObservableCampaign> Campaigns
        {
            get => _campaigns;
            set
            {
                _campaigns = value;
                OnPropertyChanged(nameof(Campaigns));
            }
        }

        private ObservableMultiplier _multiplier;
        public ObservableMultiplier Multiplier
        {
            get => _multiplier;
            set
            {
                _multiplier = value;
                OnPropertyChanged(nameof(Multiplier));
            }
        }
        
        private bool _isNewMultiplier;
        public bool IsNewMultiplier
        {
            get => _isNewMultiplier;
            set
            {
                _isNewMultiplier = value;
                // Setting IsNewMultiplier also sets the inverse flag; setting IsNotNewMultiplier
                // directly does not change IsNewMultiplier.
                IsNotNewMultiplier = !value;
                OnPropertyChanged(nameof(IsNewMultiplier));
            }
        }

        private bool _isNotNewMultiplier;
        public bool IsNotNewMultiplier
        {
            get => _isNotNewMultiplier;
            set
            {
                _isNotNewMultiplier = value;
                OnPropertyChanged(nameof(IsNotNewMultiplier));
            }
        }
        
        private MultiplierIncludedShopsSectionModel _multiplierIncludedShopsSectionModel;
        public MultiplierIncludedShopsSectionModel MultiplierIncludedShopsSectionModel
        {
            get => _multiplierIncludedShopsSectionModel;
            set
            {
                _multiplierIncludedShopsSectionModel = value;
                OnPropertyChanged(nameof(MultiplierIncludedShopsSectionModel));
            }
        }

        private ObservableList<MultipleSelectionBoxItem> _tags;
        public ObservableList<MultipleSelectionBoxItem> Tags
        {
            get => _tags;
            set
            {
                _tags = value;
                OnPropertyChanged(nameof(Tags));
            }
        }

        private ObservableList<MultipleSelectionBoxItem> _selectedTags;
        
        public ObservableList<MultipleSelectionBoxItem> SelectedTags
        {
            get => _selectedTags;
            set
            {
                _selectedTags = value;

                // Each change to the assigned list rebuilds Multiplier.Tags from all selected
                // items. Each Key must be a GUID string for Guid.Parse, and a missing Color
                // becomes the default color.
                SelectedTags.CollectionChanged += (sender, args) =>
                {
                    Multiplier.Tags = new ObservableList<Models.Tag>(SelectedTags.Select(x => new Models.Tag
                    {
                        Id = Guid.Parse(x.Key),
                        Name = x.Value,
                        Color = x.Color.GetValueOrDefault()
                    }));
                };
                
                OnPropertyChanged(nameof(SelectedTags));
            }
        }

        private List<Tuple<string, string>> _memberFilters;
        public List<Tuple<string, string>> MemberFilters
        {
            get => _memberFilters;
            set
            {
                _memberFilters = value;
                OnPropertyChanged(nameof(MemberFilters));
            }
        }

        public async Task<ObservableMultiplier> OnSave()
        {
            var result = await MultiplierService.Create(_multiplier.Entity);

            if (!result.IsSuccessStatusCode)
                AlertManager.ShowAlert(
                    code: AlertIdentifiers.General,
                    headerText: Globalization.Translate("Warning"),
                    details: Globalization.Translate("AnErrorOccurred")
                          + " "
                          + Globalization.Translate("TryAgainLater"),
                    actionName: Globalization.Translate("Ok"), action: p =>
                    {
                    });

            // This reminder about gift stores is shown after the create call whatever its outcome,
            // and its Ok action closes it.
            AlertManager.ShowAlert(
                AlertIdentifiers.Ticket,
                headerText: Globalization.Translate("Information"),
                details: (Globalization.Translate("DoNotForgetToAddGiftsStores") ?? ""),
                actionName: Globalization.Translate("Ok"),
                action: p =>
                {
                    p.Close();
                });
               
            // On failure the returned wrapper is built around a null entity rather than being null
            // itself.
            return new ObservableMultiplier(result.IsSuccessStatusCode ? result.Result : null);
        }

        public async Task<bool> OnUpdate()
        {
            var result = false;

            if (Multiplier.IsChanged)
            {
                // The multiplier is sent only when it reports changes; result becomes true only if
                // that update succeeds.
                var multiplierUpdateResult = await MultiplierService.Update(_multiplier.Entity);

                if (multiplierUpdateResult.IsSuccessStatusCode)
                {
                    result = true;
                }
            }
            
            if (MultiplierIncludedShopsSectionModel != null && MultiplierIncludedShopsSectionModel.IsCollectionChanged)
            {
                // Sends the whole current included list for the multiplier and transaction type,
                // one entry per shop board name, rather than only the differences.
                var multiplierIncludedShopCreateResult = await MultiplierIncludedShopService.Create(Multiplier.Id, MultiplierIncludedShopsSectionModel.TransactionType, MultiplierIncludedShopsSectionModel.IncludingShops.Select(x => new Models.MultiplierIncludedShop
                {
                    MultiplierId = Multiplier.Id,
                    ShopBoardName = x.BoardName
                }));
                
                // A failed shop request returns false at once, skipping AcceptChanges, even if the
                // multiplier update above succeeded.
                if (!multiplierIncludedShopCreateResult.IsSuccessStatusCode)
                    return false;
                
                // After success, the included and not-included shop lists are saved as the
                // section's new up-to-date baseline, and IsCollectionChanged is cleared.
                MultiplierIncludedShopsSectionModel.UpToDateIncludedShops = MultiplierIncludedShopsSectionModel.IncludingShops.Select(x => new ObservableShop(x.Entity)).ToList();
                MultiplierIncludedShopsSectionModel.UpToDateNotIncludedShops = MultiplierIncludedShopsSectionModel.NotIncludingShops.Select(x => new ObservableShop(x.Entity)).ToList();
                
                MultiplierIncludedShopsSectionModel.IsCollectionChanged = false;
                // True if the multiplier update succeeded or the multiplier had no changes. A
                // shops-only edit returns true, while a changed multiplier whose update failed
                // stays false.
                result = result || !Multiplier.IsChanged;
            }

            // Change tracking is reset only after a successful save; a call with nothing changed
            // returns false and keeps it.
            if (result)
                Multiplier.AcceptChanges();
            
            return result;
        }
    }
}
