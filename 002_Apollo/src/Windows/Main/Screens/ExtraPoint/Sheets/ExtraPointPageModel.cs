/*
 * Backs the extra point editor sheet by holding the edited rule, the available campaigns, the
 * included-shops section and the member filters, raising PropertyChanged for each. OnSave creates
 * a new rule through the service and returns it wrapped. OnUpdate sends only the parts that
 * changed: the rule when its change tracking reports a change, and the full included-shop list
 * when the shops section reports a collection change. After a successful shop update, the
 * section's up-to-date lists are rebuilt and its change flag is cleared.
 */
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.Windows.Main.Screens.ExtraPoint.Sheets.Sections;
using ApolloServiceProxy;
using Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Apollo.Windows.Main.Screens.ExtraPoint.Sheets
{
    public class ExtraPointPageModel : Observable, ISavableModel<ObservableExtraPoint>
    {
        private IList<ObservableCampaign> _campaigns;
        private ObservableExtraPoint _extraPoint;
        private ExtraPointIncludedShopsSectionModel _extraPointIncludedShopsSectionModel;
        private bool _isNewExtraPoint;
        private bool _isNotNewExtraPoint;
        private List<Tuple<string, string>> _memberFilters;

        public IList<ObservableCampaign> Campaigns
        {
            get => _campaigns;
            set
            {
                _campaigns = value;
                OnPropertyChanged(nameof(Campaigns));
            }
        }

        public ObservableExtraPoint ExtraPoint
        {
            get => _extraPoint;
            set
            {
                _extraPoint = value;
                OnPropertyChanged(nameof(ExtraPoint));
            }
        }

        /// <summary>
        /// Keeps IsNotNewExtraPoint as the negation and raises its notification first. Setting
        /// IsNotNewExtraPoint directly does not update IsNewExtraPoint.
        /// </summary>
        public bool IsNewExtraPoint
        {
            get => _isNewExtraPoint;
            set
            {
                _isNewExtraPoint = value;
                IsNotNewExtraPoint = !value;
                OnPropertyChanged(nameof(IsNewExtraPoint));
            }
        }

        public bool IsNotNewExtraPoint
        {
            get => _isNotNewExtraPoint;
            set
            {
                _isNotNewExtraPoint = value;
                OnPropertyChanged(nameof(IsNotNewExtraPoint));
            }
        }

        public ExtraPointIncludedShopsSectionModel ExtraPointIncludedShopsSectionModel
        {
            get => _extraPointIncludedShopsSectionModel;
            set
            {
                _extraPointIncludedShopsSectionModel = value;
                OnPropertyChanged(nameof(ExtraPointIncludedShopsSectionModel));
            }
        }

        public List<Tuple<string, string>> MemberFilters
        {
            get => _memberFilters;
            set
            {
                _memberFilters = value;
                OnPropertyChanged(nameof(MemberFilters));
            }
        }

        /// <summary>
        /// Creates the rule. The gift-store reminder is shown after every call, including after the
        /// error warning.
        /// </summary>
        public async Task<ObservableExtraPoint> OnSave()
        {
            var respond = await ApolloServiceProxy.ExtraPoint.Create(_extraPoint.Entity);

            if(!respond.IsSuccessStatusCode)
            {
                // The warning's callback does nothing with the alert.
                AlertManager.ShowAlert(AlertManager.AlertType.Warning, LocalizationService.Globalization.Translate("Warning"),
                    LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"),
                    LocalizationService.Globalization.Translate("Ok"), p => { });
            }

            AlertManager.ShowAlert(AlertManager.AlertType.Information, LocalizationService.Globalization.Translate("Information"),
                    LocalizationService.Globalization.Translate("DoNotForgetToAddGiftsStores")??"",
                    LocalizationService.Globalization.Translate("Ok"),new System.Action<User_Controls.AlertControl>((p) => { p.Close(); }));

            // On failure the caller still receives a wrapper, built around null.
            return new ObservableExtraPoint(respond.IsSuccessStatusCode ? respond.Result : null);
        }

        public async Task<bool> OnUpdate()
        {
            // isAllOk turns true when any part is saved, while isRuleUpdateFailed records a failed
            // rule update so that its changes are not accepted.
            var isAllOk = false;
            var isRuleUpdateFailed = false;

            // The rule is sent only when its tracked fields have changed.
            if (ExtraPoint.IsChanged)
            {
                var extraPointResult = await ApolloServiceProxy.ExtraPoint.Update(_extraPoint.Entity);

                if (extraPointResult.IsSuccessStatusCode)
                    isAllOk = true;
                else
                    isRuleUpdateFailed = true;
            }

            if (ExtraPointIncludedShopsSectionModel is not null && ExtraPointIncludedShopsSectionModel.IsCollectionChanged)
            {
                // Sends the whole current included list, one entry per shop with this rule's id
                // and the shop's board name, rather than only the additions or removals.
                var extraPointIncludedShopResult = await ApolloServiceProxy.ExtraPointIncludedShop.Create(ExtraPoint.Id, ExtraPointIncludedShopsSectionModel.IncludingShops.Select(x => new Models.ExtraPointIncludedShop {ExtraPointId = ExtraPoint.Id, ShopBoardName = x.BoardName}));

                if (!extraPointIncludedShopResult.IsSuccessStatusCode)
                    return false;
                
                // Rebuilds both up-to-date lists from the current including and not-including
                // lists, using new ObservableShop wrappers around each shop's Entity.
                ExtraPointIncludedShopsSectionModel.UpToDateIncludedShops = ExtraPointIncludedShopsSectionModel.IncludingShops.Select(x=> new ObservableShop(x.Entity)).ToList();
                ExtraPointIncludedShopsSectionModel.UpToDateNotIncludedShops = ExtraPointIncludedShopsSectionModel.NotIncludingShops.Select(x=> new ObservableShop(x.Entity)).ToList();
                ExtraPointIncludedShopsSectionModel.IsCollectionChanged = false;
                if (!isRuleUpdateFailed)
                    ExtraPoint.AcceptChanges();
                // Reached even when the rule update failed: a failed rule update followed by a
                // successful shop update returns true, while the rule's changes stay unaccepted.
                isAllOk = true;
            }

            // AcceptChanges runs again after the shop branch has already called it. Any success
            // clears the tracked changes for the rule, unless the rule update itself failed.
            if (isAllOk && !isRuleUpdateFailed)
                ExtraPoint.AcceptChanges();
            
            return isAllOk;
        }
    }
}
