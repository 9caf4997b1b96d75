/*
 * A view model behind a campaign editing sheet: it holds the campaign being edited together with
 * the option lists, visibility flags, code counters and filtered collections that the view binds
 * to. OnSave sends a new campaign to the service. OnUpdate saves pending edits one category per
 * call, in a fixed order: quota gifts, then campaign fields, then changed images, then included
 * shops. It returns as soon as one category applies. Two static helpers build dialogs for pasting
 * new campaign codes and for listing stored codes with clipboard copy, and they talk to the
 * service proxy directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Campaign.Sheets.Sections;
using LocalizationService;
using Models;

namespace Apollo.Windows.Main.Screens.Campaign.Sheets
{
    public class CampaignPageModel : Observable, ISavableModel<ObservableCampaign>
    {
        #region Private Fields

        /// <summary>
        /// Each option list pairs every member name of its enum with that member's integer value.
        /// Select is deferred, so every enumeration of the sequence builds fresh entry objects.
        /// </summary>
        private IEnumerable<MultiLanguageDictionaryEntry> _campaignTypeSource = Enum.GetValues(typeof(CampaignType)).Cast<CampaignType>().Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));
        private IEnumerable<MultiLanguageDictionaryEntry> _pointCalculationTypeSource = Enum.GetValues(typeof(PointCalculationType)).Cast<PointCalculationType>().Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));
        private IEnumerable<MultiLanguageDictionaryEntry> _periodTimeSource = Enum.GetValues(typeof(TimePeriod)).Cast<TimePeriod>().Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));
        /// <summary>
        /// The campaign under edit. OnSave and OnUpdate read and normalize this field directly, and
        /// several setters below write through to it.
        /// </summary>
        private ObservableCampaign _campaign;
        private bool _isEditable;
        private IEnumerable<MultiLanguageDictionaryEntry> _receiptAvailabilities;
        private string _titlePointCost;
        private Visibility _mboxPeriodVisibility;
        private Visibility _mboxReceiptAvailabilityVisibility;
        private ICommand _printCommand, _clickPreviewCouponCommand;
        private CampaignSampleCalculationsViewModel _campaignSampleCalculationsViewModel;
        private int _selectedReceiptAvailability;
        private CampaignIncludedShopsSectionModel _campaignIncludedShopsSectionModel;
        private List<Tuple<string, string>> _memberFilters;
        private ObservableList<MultipleSelectionBoxItem> _tags;
        private ObservableList<MultipleSelectionBoxItem> _selectedTags;
        private Visibility _mboxPointCostVisibility, _spCampaignPointLevelVisibility;
        private ObservableCampaignPointLevel _selectedCampaignPointLevel;
        private bool _mbShowCardNumberOnCouponIsEnabled;
        private bool _isPointRankCampaign;
        private ObservableCollection<CampaignGiftQuotaModel> _campaignGiftQuotaModel;
        private ICollectionView _collectionView;
        private string _quotaGiftSearchText;
        private Dictionary<DateTime, int> _dailyTotalQuotas;
        private Visibility _numberOfRanksToBeShownVisibility;
        private ObservableCollection<CampaignCodeView> _campaignCodes;
        private int _unusedCampaignCodes;
        private int _usedCampaignCodes;
        private int _givenCampaignCodes;
        private int _notGivenCampaignCodes;
        private Visibility _giftsWillBeFreeVisibility;
        private Visibility _showRemainingGiftStockOnMemberCampaignDetailsVisibility;
        private Visibility _resetAllThePointsWhenTheGiftIsGivenVisibility;
        private Visibility _promptForCouponVoidVisibility;
        private DateTime _quotaRangeStart, _quotaRangeEnd;
        private int _quotaRangeValue;
        private Visibility _calculateWithFractionalPointsVisibility;
        private ObservableCollection<ObservableCampaignImage> _campaignImages;

        #endregion

        #region Properties

        public IEnumerable<MultiLanguageDictionaryEntry> CampaignTypeSource
        {
            get => _campaignTypeSource;
            set
            {
                // Equals here compares references, so notification is skipped only when the very
                // same sequence instance is assigned again. The two option setters below always
                // notify.
                if (Equals(value, _campaignTypeSource)) return;
                _campaignTypeSource = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<MultiLanguageDictionaryEntry> PointCalculationTypeSource
        {
            get => _pointCalculationTypeSource;
            set
            {
                _pointCalculationTypeSource = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<MultiLanguageDictionaryEntry> PeriodTimeSource
        {
            get => _periodTimeSource;
            set
            {
                _periodTimeSource = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replaces the edited campaign with no change check. The tag handler and
        /// SelectedReceiptAvailability write into whatever instance is current at that moment.
        /// </summary>
        public ObservableCampaign Campaign
        {
            get => _campaign;
            set
            {
                _campaign = value;
                OnPropertyChanged();
            }
        }

        public bool IsPointRankCampaign
        {
            get => _isPointRankCampaign;
            set
            {
                _isPointRankCampaign = value;
                OnPropertyChanged();
            }
        }

        public ObservableCampaignPointLevel SelectedCampaignPointLevel
        {
            get => _selectedCampaignPointLevel;
            set
            {
                _selectedCampaignPointLevel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Kampanya Düzenlenebilir
        /// </summary>
        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                _isEditable = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This and the other Visibility properties are plain notify-on-set fields assigned from
        /// outside. Hiding a field here does not clear or skip the matching campaign value in
        /// OnSave or OnUpdate.
        /// </summary>
        public Visibility NumberOfRanksToBeShownVisibility
        {
            get => _numberOfRanksToBeShownVisibility;
            set
            {
                _numberOfRanksToBeShownVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility PromptForCouponVoidVisibility
        {
            get => _promptForCouponVoidVisibility;
            set
            {
                _promptForCouponVoidVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility MboxPeriodVisibility
        {
            get => _mboxPeriodVisibility;
            set
            {
                _mboxPeriodVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility MboxReceiptAvailabilityVisibility
        {
            get => _mboxReceiptAvailabilityVisibility;
            set
            {
                _mboxReceiptAvailabilityVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility MboxPointCostVisibility
        {
            get => _mboxPointCostVisibility;
            set
            {
                _mboxPointCostVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility SpCampaignPointLevelVisibility
        {
            get => _spCampaignPointLevelVisibility;
            set
            {
                _spCampaignPointLevelVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility CalculateWithFractionalPointsVisibility
        {
            get => _calculateWithFractionalPointsVisibility;
            set
            {
                _calculateWithFractionalPointsVisibility = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<MultiLanguageDictionaryEntry> ReceiptAvailabilities
        {
            get => _receiptAvailabilities;
            set
            {
                if (Equals(value, _receiptAvailabilities)) return;
                _receiptAvailabilities = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The setter writes through to Campaign, so Campaign must be set before the view assigns
        /// this, or a NullReferenceException is thrown.
        /// </summary>
        public int SelectedReceiptAvailability
        {
            get => _selectedReceiptAvailability;
            set
            {
                _selectedReceiptAvailability = value;
                // Period is copied from the selection only when the gain type is not
                // PeriodTransactions. For that gain type the campaign keeps its own Period, and
                // only the flag below changes.
                if (Campaign.GainType != (int)PointGainType.PeriodTransactions)
                    Campaign.Period = value;
                //calculate all receipt only if receiptAvailability as start date
                Campaign.CalculateGainsInOnlyActivePeriod = value != (int)TimePeriod.OnePeriod;
                // Notification comes after the campaign has been updated, so bindings that react
                // to it see the new Period and flag.
                OnPropertyChanged();
            }
        }

        public string TitlePointCost
        {
            get => _titlePointCost;
            set
            {
                if (Equals(value, _titlePointCost)) return;
                _titlePointCost = value;
                OnPropertyChanged();
            }
        }

        public ICommand ClickPreviewCouponCommand
        {
            get => _clickPreviewCouponCommand;
            set
            {
                _clickPreviewCouponCommand = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Üye kart aktivasyon kamapanyası Örnek Sayfasının ViewModeli
        /// </summary>
        public CampaignSampleCalculationsViewModel CampaignSampleCalculationsViewModel
        {
            get => _campaignSampleCalculationsViewModel;
            set
            {
                _campaignSampleCalculationsViewModel = value;
                OnPropertyChanged();
            }
        }

        public CampaignIncludedShopsSectionModel CampaignIncludedShopsSectionModel
        {
            get => _campaignIncludedShopsSectionModel;
            set
            {
                _campaignIncludedShopsSectionModel = value;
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

        public ObservableList<MultipleSelectionBoxItem> Tags
        {
            get => _tags;
            set
            {
                _tags = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each non-null assignment attaches a new CollectionChanged handler to that list instance.
        /// On any add or remove, the handler rebuilds Campaign.Tags from the whole selection rather
        /// than applying the single change.
        /// </summary>
        public ObservableList<MultipleSelectionBoxItem> SelectedTags
        {
            get => _selectedTags;
            set
            {
                _selectedTags = value;
                if (SelectedTags != null)
                {
                    SelectedTags.CollectionChanged += (sender, args) =>
                    {
                        if (Campaign != null)
                            Campaign.Tags = new ObservableList<Tag>(SelectedTags.Select(x => new Tag { Id = Guid.Parse(x.Key), Name = x.Value, Color = x.Color.GetValueOrDefault() }));
                    };
                }
                OnPropertyChanged();
            }
        }

        public bool MbShowCardNumberOnCouponIsEnabled
        {
            get => _mbShowCardNumberOnCouponIsEnabled;
            set
            {
                _mbShowCardNumberOnCouponIsEnabled = value;
                OnPropertyChanged();
            }
        }

        public ICollectionView CollectionView
        {
            get => _collectionView;
            private set
            {
                if (Equals(value, _collectionView)) return;
                _collectionView = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The filtered view is built before the field is stored, so CollectionView always belongs
        /// to the latest collection. GetDefaultView returns the shared default view of that
        /// collection, so other controls bound to the same collection see the same filter.
        /// </summary>
        public ObservableCollection<CampaignGiftQuotaModel> CampaignGiftQuotaModel
        {
            get => _campaignGiftQuotaModel;
            set
            {
                CollectionView = CollectionViewSource.GetDefaultView(value);
                // An item is hidden only when it is a quota model whose gift has a name that does
                // not contain the search text, compared case-insensitively under the current
                // culture. For example, the text "cup" keeps "Coffee Cup". Items with no gift or
                // no name always stay visible.
                CollectionView.Filter = o =>
                {
                    if (o is CampaignGiftQuotaModel observableQuotaGift)
                        if (observableQuotaGift.Gift?.Name != null)
                            return observableQuotaGift.Gift.Name.IndexOf(QuotaGiftSearchText ?? "", StringComparison.CurrentCultureIgnoreCase) > -1;
                    return true;
                };
                _campaignGiftQuotaModel = value;
                OnPropertyChanged();
            }
        }

        public string QuotaGiftSearchText
        {
            get => _quotaGiftSearchText;
            set
            {
                _quotaGiftSearchText = value;
                // Refresh re-runs the filter installed by the CampaignGiftQuotaModel setter. That
                // setter must have run first, or CollectionView is null here.
                CollectionView.Refresh();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// OnUpdate saves the entries that are new (Id 0) or changed, and then replaces this list
        /// with an empty one.
        /// </summary>
        public List<ObservableQuotaGift> ObservableQuotaGifts { get; set; }

        public Dictionary<DateTime, int> DailyTotalQuotas
        {
            get => _dailyTotalQuotas;
            set
            {
                _dailyTotalQuotas = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The four counters are recomputed from the new collection before it is stored, and the
        /// value must not be null. Used and Unused split on CouponNumber, and Given and NotGiven
        /// split on MemberMobilePhone, so each pair sums to the total. For example, 10 codes with 3
        /// coupon numbers and 4 phones give 3/7 used/unused and 4/6 given/not given.
        /// </summary>
        public ObservableCollection<CampaignCodeView> CampaignCodes
        {
            get => _campaignCodes;
            set
            {
                UsedCampaignCodes = value.Count(x => x.CouponNumber != null);
                UnusedCampaignCodes = value.Count(x => x.CouponNumber == null);
                GivenCampaignCodes = value.Count(x => x.MemberMobilePhone != null);
                NotGivenCampaignCodes = value.Count(x => x.MemberMobilePhone == null);
                _campaignCodes = value;
                OnPropertyChanged();
            }
        }

        public int UnusedCampaignCodes
        {
            get => _unusedCampaignCodes;
            set
            {
                _unusedCampaignCodes = value;
                OnPropertyChanged();
            }
        }

        public int UsedCampaignCodes
        {
            get => _usedCampaignCodes;
            set
            {
                _usedCampaignCodes = value;
                OnPropertyChanged();
            }
        }

        public int GivenCampaignCodes
        {
            get => _givenCampaignCodes;
            set
            {
                _givenCampaignCodes = value;
                OnPropertyChanged();
            }
        }

        public int NotGivenCampaignCodes
        {
            get => _notGivenCampaignCodes;
            set
            {
                _notGivenCampaignCodes = value;
                OnPropertyChanged();
            }
        }

        public Visibility ResetAllThePointsWhenTheGiftIsGivenVisibility
        {
            get => _resetAllThePointsWhenTheGiftIsGivenVisibility;
            set
            {
                _resetAllThePointsWhenTheGiftIsGivenVisibility = value;
                OnPropertyChanged();
            }
        }
        public Visibility ShowRemainingGiftStockOnMemberCampaignDetailsVisibility
        {
            get => _showRemainingGiftStockOnMemberCampaignDetailsVisibility;
            set
            {
                _showRemainingGiftStockOnMemberCampaignDetailsVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility GiftsWillBeFreeVisibility
        {
            get => _giftsWillBeFreeVisibility;
            set
            {
                _giftsWillBeFreeVisibility = value;
                OnPropertyChanged();
            }
        }

        public ICommand PrintCommand
        {
            get => _printCommand;
            set
            {
                _printCommand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The quota range start, end and value are only stored and notified. No method in this
        /// class reads them.
        /// </summary>
        public DateTime QuotaRangeStart
        {
            get => _quotaRangeStart;
            set
            {
                _quotaRangeStart = value;
                OnPropertyChanged();
            }
        }

        public DateTime QuotaRangeEnd
        {
            get => _quotaRangeEnd;
            set
            {
                _quotaRangeEnd = value;
                OnPropertyChanged();
            }
        }

        public int QuotaRangeValue
        {
            get => _quotaRangeValue;
            set
            {
                _quotaRangeValue = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ObservableCampaignImage> CampaignImages
        {
            get => _campaignImages;
            set
            {
                _campaignImages = value;
                OnPropertyChanged();
            }
        }
        #endregion Properties

        #region ISavableModel

        /// <summary>
        /// Creates the campaign on the service and returns a wrapper around the stored result, or
        /// null on any non-success status. Only BadRequest and Conflict show an alert. Other
        /// failures return null silently.
        /// </summary>
        public async Task<ObservableCampaign> OnSave()
        {
            int defPointCost = 1;
            // Normalizes the entity before sending it. Point levels are kept only for
            // GainLevelsForSingleReceipt. Every other gain type sends an empty level collection.
            // For the single-receipt type, the single point cost is forced to 1 because the levels
            // carry the points.
            if (_campaign.GainType != (int)PointGainType.GainLevelsForSingleReceipt)
                _campaign.CampaignPointLevels = new ObservableCollection<ObservableCampaignPointLevel>();
            else
                _campaign.PointCost = defPointCost;


            // The underlying Entity is what gets sent, so the normalization above must happen
            // first to reach the request.
            var result = await ApolloServiceProxy.Campaign.Create(_campaign.Entity);
            switch (result.StatusCode)
            {
                case HttpStatusCode.BadRequest:
                    AlertManager.ShowAlert(
                        0,
                         Globalization.Translate("Warning"),
                        Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"),
                         Globalization.Translate("Ok"),
                        (x) => { });
                    break;
                case HttpStatusCode.Conflict:
                    AlertManager.ShowAlert(
                        0,
                         Globalization.Translate("Error"),
                        Globalization.Translate("ThisCampaignAlreadyRegistered") ?? "",
                         Globalization.Translate("Ok"),
                        (x) => { });
                    break;
            }

            // The returned wrapper is built from the server's copy, not from _campaign, so
            // server-assigned values such as the id appear only in the returned object.
            return result.IsSuccessStatusCode
                       ? new ObservableCampaign(result.Result)
                       : null;
        }

        /// <summary>
        /// Saves at most one category of change per call and returns right after it. A caller with
        /// several kinds of pending edits has to call again until false comes back. False means
        /// either that nothing applied or that the save of the applied category failed.
        /// </summary>
        public async Task<bool> OnUpdate()
        {
            int defPointCost = 1;

            // Id 0 marks a gift never stored. Both null-conditional steps mean a null list simply
            // skips this block.
            var quotaGiftsToSave = ObservableQuotaGifts?.Where(x => x.IsChanged || x.Id == 0)?.ToList();
            if (quotaGiftsToSave != null && quotaGiftsToSave.Any())
            {
                var quotaGiftCreateResponse = await ApolloServiceProxy.QuotaGift.CreateOrUpdate(quotaGiftsToSave.Select(x => x.Entity).ToList());
                if (!quotaGiftCreateResponse.IsSuccessStatusCode) return false;
                // Clearing the list and accepting the campaign's changes makes the next call go
                // past this block to the campaign, image or shop checks.
                ObservableQuotaGifts = new List<ObservableQuotaGift>();
                Campaign.AcceptChanges();
                return true;
            }


            // Any change set that includes UpdatedDateTime skips the whole campaign branch, even
            // when other properties also changed, and control falls through to images and shops.
            if (Campaign.IsChanged && !Campaign.ChangedProperties.Contains("UpdatedDateTime"))
            {
                // Same gain-type normalization as OnSave, applied before the entity is sent in
                // full.
                if (_campaign.GainType != (int)PointGainType.GainLevelsForSingleReceipt)
                    _campaign.CampaignPointLevels = new ObservableCollection<ObservableCampaignPointLevel>();
                else
                    _campaign.PointCost = defPointCost;

                if (Campaign.ChangedProperties.Contains("PointGainingKinds"))
                {
                    // Stored multipliers and point quotas are checked only when PointGainingKinds
                    // itself changed to one of the two receipt-based multiple kinds.
                    if (_campaign.PointGainingKinds == PointGainingKinds.ReceiptBasedAccumulativeMultiple || _campaign.PointGainingKinds == PointGainingKinds.ReceiptBasedMaxIncQuestionQuantityMultiple)
                    {
                        var multipliersResponse = await ApolloServiceProxy.Multiplier.GetList(_campaign.Id);
                        // A failed lookup is treated like an empty one and falls through to the
                        // point quota check below.
                        if (multipliersResponse.IsSuccessStatusCode && multipliersResponse.Result?.Any() == true)
                        {
                            // The dialog is shown and the method returns true at once, without
                            // waiting for an answer and without sending the campaign on this call.
                            // Cancel leaves the campaign changes pending.
                            AlertManager.ShowAlert(
                                143,
                                Globalization.Translate("Warning"),
                                Globalization.Translate("EnterCodeUpdateMultiplierMsg"),
                                Globalization.Translate("Cancel"),
                                Globalization.Translate("Save"),
                                (n) =>
                                {
                                    return;
                                },
                                async (p) =>
                                {
                                    // Save removes every multiplier of the campaign first. If that
                                    // fails, an alert is shown and nothing else happens.
                                    var deleteResponse =
                                        await ApolloServiceProxy.Multiplier.DeleteAll(_campaign.Id);

                                    if (!deleteResponse.IsSuccessStatusCode)
                                    {
                                        AlertManager.ShowAlert(
                                            -1,
                                            Globalization.Translate("Warning"),
                                            Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"),
                                            Globalization.Translate("Ok"),
                                            ok =>
                                            {
                                                return;
                                            });
                                        return;
                                    }
                                    // Re-runs OnUpdate. The campaign is still marked changed, so
                                    // this block is entered again. With the multipliers gone, the
                                    // flow moves on to the point quota check and, if none are
                                    // found, to the full update.
                                    await OnUpdate();
                                }, true);
                            return true;
                        }

                        // Reached when the multiplier lookup did not succeed or found none. Point
                        // quotas are checked the same way.
                        var pointQuotasResponse = await ApolloServiceProxy.PointQuota.GetList(_campaign.Id);
                        if (pointQuotasResponse.IsSuccessStatusCode && pointQuotasResponse.Result?.Any() == true)
                        {
                            AlertManager.ShowAlert(
                                144,
                                Globalization.Translate("Warning"),
                                Globalization.Translate("EnterCodeUpdatePointQuotaMsg"),
                                Globalization.Translate("Cancel"),
                                Globalization.Translate("Save"),
                                (n) =>
                                {
                                    return;
                                },
                                async (p) =>
                                {
                                    // Same confirm, delete-all and retry pattern as for
                                    // multipliers, applied to point quotas.
                                    var deleteResponse =
                                        await ApolloServiceProxy.PointQuota.DeleteAll(_campaign.Id);

                                    if (!deleteResponse.IsSuccessStatusCode)
                                    {
                                        AlertManager.ShowAlert(
                                            -1,
                                            Globalization.Translate("Warning"),
                                            Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"),
                                            Globalization.Translate("Ok"),
                                            ok =>
                                            {
                                                return;
                                            });
                                        return;
                                    }
                                    // On this second pass both lookups come back empty, so control
                                    // reaches the campaign update below.
                                    await OnUpdate();
                                }, true);
                            return true;
                        }
                    }
                }

                // Sends the whole entity, unlike the shops branch, which patches only two flags.
                var result = await ApolloServiceProxy.Campaign.Update(_campaign.Entity);

                // The server's error message, stripped of double quotes, is used as the
                // translation key. Other failure codes show no alert and just return false.
                if (result.StatusCode == HttpStatusCode.BadRequest)
                {
                    AlertManager.ShowAlert(
                        -1,
                        Globalization.Translate("Error"),
                        Globalization.Translate(result.ResponseErrorMessage.Replace("\"", "")),
                        Globalization.Translate("Ok"),
                        ok =>
                        {
                            return;
                        });
                }

                if (!result.IsSuccessStatusCode)
                    return false;

                // Change tracking is reset only after a successful update, so a failed save leaves
                // the same changes pending for the next call.
                Campaign.AcceptChanges();
                return true;
            }
            // Each changed image is sent separately. A failed update shows an alert, but the loop
            // continues and that image is still marked as accepted, so the method returns true
            // either way.
            if (CampaignImages != null)
            {
                if (CampaignImages.Any(x => x.IsChanged))
                {
                    foreach (var pageImage in CampaignImages.Where(x => x.IsChanged))
                    {
                        var result = await ApolloServiceProxy.CampaignImage.Update(pageImage.Entity);
                        if (!result.IsSuccessStatusCode)
                        {
                            AlertManager.ShowAlert(
                                -1,
                                Globalization.Translate("Error"),
                                Globalization.Translate("AnErrorOccurred"),
                                Globalization.Translate("Close"),
                                q => { });
                        }
                        pageImage.AcceptChanges();
                    }
                    Campaign.AcceptChanges();
                    return true;
                }
            }

            // Runs only when the shop section reports a changed collection. The full list of
            // included shops is sent with the section's transaction type, each entry identified by
            // its board name.
            if (CampaignIncludedShopsSectionModel is CampaignIncludedShopsSectionModel ss && ss.IsCollectionChanged)
            {
                var result = await ApolloServiceProxy.CampaignIncludedShop.Create(Campaign.Id,
                                                               CampaignIncludedShopsSectionModel
                                                                   .TransactionType,
                                                               CampaignIncludedShopsSectionModel
                                                                   .IncludingShops
                                                                   .Select(x => new Models.CampaignIncludedShop
                                                                   {
                                                                       CampaignId = Campaign.Id,
                                                                       ShopBoardName = x.BoardName
                                                                   }));
                if (!result.IsSuccessStatusCode) return false;
                if (Campaign.IsChanged)
                {
                    // Only the two inclusion flags are sent as a property patch, not the full
                    // campaign entity.
                    var resultUpd = await ApolloServiceProxy.Campaign.Update(_campaign.Id, new Dictionary<string, object> { { "AreSelectedQrCodesIncluded", _campaign.AreSelectedQrCodesIncluded }, { "AreSelectedShopsIncluded", _campaign.AreSelectedShopsIncluded } });
                    if (!resultUpd.IsSuccessStatusCode) return false;
                    Campaign.AcceptChanges();
                }

                // After a successful save, the current included and excluded lists are copied into
                // fresh ObservableShop objects. These become the new baseline the section compares
                // against. A failed save returns earlier and keeps the previous baseline.
                CampaignIncludedShopsSectionModel.UpToDateIncludedShops =
                    CampaignIncludedShopsSectionModel.IncludingShops.Select(x => new ObservableShop(x.Entity))
                                                     .ToList();
                CampaignIncludedShopsSectionModel.UpToDateNotIncludedShops =
                    CampaignIncludedShopsSectionModel.NotIncludingShops.Select(x => new ObservableShop(x.Entity))
                                                     .ToList();
                CampaignIncludedShopsSectionModel.IsCollectionChanged = false;
                Campaign.RevertChanges();
                return true;
            }

            // Reached when no category had anything to save.
            return false;
        }

        #endregion 

        #region Internal Methods

        /// <summary>
        /// Shows a dialog where codes are pasted one per line and adds them to the campaign's code
        /// list. Nothing happens for a null campaign. The callback must not be null, since it is
        /// invoked directly after a successful save.
        /// </summary>
        internal static void AddCampaignCodes(ObservableCampaign campaign, Action callback)
        {
            if (campaign == null)
                return;

            var codesSp = new StackPanel();

            codesSp.Children.Add(new Label
            {
                Content = Globalization.Translate("Information") + ": " +
                          Globalization.Translate("CustomSerialNumberNewLineInformation"),
                Opacity = .2
            });

            // An empty label that only adds vertical space between the information text and the
            // input box.
            codesSp.Children.Add(new Label());

            var codesHelperBox = new MaterialBox
            {
                Header = Globalization.Translate("InsertCampaignCodes")
            };

            var codesTbox = new TextBox
            {
                AcceptsReturn = true,
                TextWrapping = TextWrapping.Wrap,
                Height = 300,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };

            codesHelperBox.Content = codesTbox;

            codesSp.Children.Add(codesHelperBox);

            var countLabel = new Label();

            codesSp.Children.Add(countLabel);

            codesTbox.TextChanged += (sender, args) =>
            {
                // Rows are counted the same way the Add action builds its list: split on
                // Environment.NewLine, empty lines dropped, duplicates collapsed. For example,
                // "A", "B", "" and "A" on separate lines count as 2 rows.
                var codes = codesTbox.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
                countLabel.Content = $"{codes.Count} {Globalization.Translate("Rows")}";
            };

            AlertManager.ShowAlert(
                145,
                 Globalization.Translate("EnterCampaignCode"),
                codesSp,
                Globalization.Translate("Cancel"),
                Globalization.Translate("Add"),
                async (a) =>
                {
                    return;
                },
                async (a) =>
                {
                    // The list is rebuilt from the final text rather than reusing the live count,
                    // so what is sent always matches the box at the moment Add is pressed.
                    var codes = codesTbox.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();

                    var response = await ApolloServiceProxy.CampaignCode.Create(campaign.Id, codes);

                    if (response.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(
                            127,
                             Globalization.Translate("Successfully"),
                            $"{Globalization.Translate("SavingIsSuccessful")}",
                             Globalization.Translate("Close"),
                            (s) =>
                            {
                                return;
                            });

                        // On success the caller's callback runs first, and then the dialog is
                        // closed explicitly. On either failure path the dialog stays open with the
                        // pasted text, so the user can edit it and retry.
                        callback.Invoke();
                        a.Close();
                    }
                    else
                    {
                        if (response.StatusCode == HttpStatusCode.Conflict)
                        {
                            // On Conflict the response result is read as the codes that already
                            // exist. They are listed one per line and can be copied, so the user
                            // can remove them from the input.
                            var dbCodes = response.Result;
                            var codesText = String.Join(Environment.NewLine, dbCodes);
                            AlertManager.ShowAlert(
                                146,
                                 Globalization.Translate("Error"),
                                $"{Globalization.Translate("SavingFailed")}\n{Globalization.Translate("ExistRecord")} \n\n {codesText}",
                                 Globalization.Translate("CopyToClipBoard"),
                                 Globalization.Translate("Ok"),
                                (x) =>
                                {
                                    Clipboard.SetText(codesText);
                                },
                                (x) =>
                                {
                                    return;
                                },
                                true, autoCloseAfterNegativeAction: true);
                        }
                        else
                        {
                            AlertManager.ShowAlert(
                                107,
                                 Globalization.Translate("Error"),
                                $"{Globalization.Translate("SavingFailed")}",
                                 Globalization.Translate("Close"),
                                (s) =>
                                {
                                    return;
                                });
                        }
                    }
                }, false);
        }

        /// <summary>
        /// Loads the campaign's codes and shows them one per line in a read-only dialog. Because
        /// the method is async void, callers cannot await it or observe its exceptions. A null
        /// campaign or a failed request returns without showing anything.
        /// </summary>
        internal static async void GetUnusedCampaignCodes(ObservableCampaign campaign, bool notGiven = false)
        {
            if (campaign == null)
                return;

            var codesSp = new StackPanel();
            var codesHelperBox = new MaterialBox
            {
                Header = Globalization.Translate("CampaignCodes")
            };

            var codesTbox = new TextBox
            {
                AcceptsReturn = true,
                TextWrapping = TextWrapping.Wrap,
                Height = 300,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                IsReadOnly = true
            };

            codesHelperBox.Content = codesTbox;

            codesSp.Children.Add(codesHelperBox);

            var countLabel = new Label();

            codesSp.Children.Add(countLabel);

            var campaignCodesResult = await ApolloServiceProxy.CampaignCode.GetList(campaign.Id, false);

            if (!campaignCodesResult.IsSuccessStatusCode)
                return;

            var collection = campaignCodesResult.Result;

            // With notGiven set, only codes without a member phone are kept. Otherwise every
            // returned code is listed.
            if (notGiven)
                collection = campaignCodesResult.Result.Where(x => x.MemberMobilePhone == null);

            // The deferred filter runs here, once, and the count label and text box both use this
            // single list, so they always agree.
            var codes = collection.Select(x => x.Code).ToList();

            countLabel.Content = $"{codes.Count} {Globalization.Translate("Rows")}";

            codesTbox.Text = String.Join(Environment.NewLine, codes);

            AlertManager.ShowAlert(
                147,
                 Globalization.Translate("UnusedCodes"),
                codesSp,
                Globalization.Translate("CopyToClipBoard"),
                Globalization.Translate("Close"),
                (a) =>
                {
                    // Copies the whole text box content, which holds every listed code joined with
                    // Environment.NewLine, and the dialog then closes automatically.
                    Clipboard.SetText(codesTbox.Text);
                },
                (a) =>
                {
                    return;
                },
                autoCloseAfterPositiveAction: true,
                autoCloseAfterNegativeAction: true);
        }
        #endregion

    }
}
