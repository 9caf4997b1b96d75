/*
 * Holds the data and save logic behind a member detail screen: the member record and its tags,
 * receipts, coupons, campaign points, surveys, gifts and point history. Data comes in through
 * property setters, and many of those setters also work out grid column widths and visibilities or
 * rewrite the incoming items in place. That makes the assignment order matter: the Shops, AllShops
 * and Member properties have to be set before the setters that read them. Assigning
 * MemberDetailBatchModel builds Member and the section models, and each of those gets a reference
 * back to this model. Changes go back to the server through OnSave, which creates a member, and
 * OnUpdate, which sends the member update, then survey answers, then new receipts, and stops at
 * the first step that fails; alerts go to AlertManager and exceptions to Sentry.
 */
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections;
using ApolloServiceProxy;
using LocalizationService;
using Microsoft.Win32;
using Models;
using Newtonsoft.Json;
using RavenClientProxy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member
{
    /// <summary>
    /// Implements ISavableModel for ObservableMember. OnSave creates a new member and returns it,
    /// or null; OnUpdate saves pending changes for an existing member and returns whether every
    /// step succeeded.
    /// </summary>
    public class MemberPageModel : Observable, ISavableModel<ObservableMember>
    {
        public MemberPageModel()
        {
            // The refresh command reads IsOldCampaignsCheck when it runs, not when it is created.
            // Toggling the checkbox therefore only affects the next refresh, and that refresh
            // reloads either current campaigns or old ones as well.
            this.RefreshCampaigns = new RelayCommand<object>(o => this.GetCampaignsPoint(this.IsOldCampaignsCheck));
        }
        /// <summary>
        /// Backing field for ActiveCoupons; it is declared away from its property but is used only
        /// there.
        /// </summary>
        private IList<ObservableCoupon> _activeCoupons;
        private bool _isOldCampaignsCheck;
        public bool IsOldCampaignsCheck
        {
            get => _isOldCampaignsCheck;
            set
            {
                _isOldCampaignsCheck = value;
                this.OnPropertyChanged(nameof(IsOldCampaignsCheck));
            }
        }

        private MemberSheet _memberSheetModel;
        public MemberSheet MemberSheetModel
        {
            get => _memberSheetModel;
            set
            {
                _memberSheetModel = value;
                this.OnPropertyChanged(nameof(MemberSheetModel));
            }
        }

        Visibility _filterGiftBoxVisibility;
        public Visibility FilterGiftBoxVisibility
        {
            get => _filterGiftBoxVisibility;
            set
            {
                _filterGiftBoxVisibility = value;
                OnPropertyChanged(nameof(FilterGiftBoxVisibility));
            }
        }

        ICollectionView _filterGiftCollection;
        string _filterGiftBox;
        public string FilterGiftBox
        {
            get { return _filterGiftBox; }
            set
            {
                _filterGiftBox = value;
                // The default view of the current ReceivableGifts list is fetched on every
                // keystroke. Filtering therefore applies to whatever list instance is assigned at
                // that moment.
                _filterGiftCollection = CollectionViewSource.GetDefaultView(this.ReceivableGifts);
                if (_filterGiftCollection != null)
                    _filterGiftCollection.Filter += o => ((ObservableReceivableGift)o).GiftName.IndexOf(value, StringComparison.CurrentCultureIgnoreCase) > -1;
                OnPropertyChanged(nameof(FilterGiftBox));
            }
        }
        /// <summary>
        /// The grid column widths below are bound by the view. Setters in this class write 0 to
        /// collapse a column and a fixed pixel width to show it.
        /// </summary>
        private int _customSerialNumberGridViewColumnWidth;
        public int CustomSerialNumberGridViewColumnWidth
        {
            get => _customSerialNumberGridViewColumnWidth;
            set
            {
                _customSerialNumberGridViewColumnWidth = value;
                OnPropertyChanged(nameof(CustomSerialNumberGridViewColumnWidth));
            }
        }

        private int _giftAvailableCountGridViewColumnWidth;
        public int GiftAvailableCountGridViewColumnWidth
        {
            get => _giftAvailableCountGridViewColumnWidth;
            set
            {
                _giftAvailableCountGridViewColumnWidth = value;
                OnPropertyChanged(nameof(GiftAvailableCountGridViewColumnWidth));
            }
        }

        private int _approvalGridViewColumnWidth;
        public int ApprovalGridViewColumnWidth
        {
            get => _approvalGridViewColumnWidth;
            set
            {
                _approvalGridViewColumnWidth = value;
                OnPropertyChanged(nameof(ApprovalGridViewColumnWidth));
            }
        }

        private int _lotteryPointColumnWidth;
        public int LotteryPointColumnWidth
        {
            get => _lotteryPointColumnWidth;
            set
            {
                _lotteryPointColumnWidth = value;
                OnPropertyChanged(nameof(LotteryPointColumnWidth));
            }
        }
        private int _campaignCodeCouponColumnWidth;
        public int CampaignCodeCouponColumnWidth
        {
            get => _campaignCodeCouponColumnWidth;
            set
            {
                _campaignCodeCouponColumnWidth = value;
                OnPropertyChanged(nameof(CampaignCodeCouponColumnWidth));
            }
        }
        private MemberManualGainModel _memberManualGainModel;
        /// <summary>
        /// The property name differs in spelling from its field and type; bindings must use this
        /// exact name.
        /// </summary>
        public MemberManualGainModel MemberManuelGainModel
        {
            get => _memberManualGainModel;
            set
            {
                _memberManualGainModel = value;
                OnPropertyChanged(nameof(MemberManuelGainModel));
            }
        }

        /// <summary>
        /// Assigning a list also decides whether the approval column shows, so callers must not
        /// assign null: Any would be called on it.
        /// </summary>
        public IList<ObservableCoupon> ActiveCoupons
        {
            get => _activeCoupons;
            set
            {
                _activeCoupons = value;
                // The column gets a width of 140 as soon as at least one coupon carries either an
                // approver or an approval date. When no coupon has either, the width is 0. For
                // example, three coupons where only one has an ApprovalDate still show the column.
                this.ApprovalGridViewColumnWidth =
                    _activeCoupons.Any(q => q.ApprovedBy != null || q.ApprovalDate != null) ? 140 : 0;
                OnPropertyChanged(nameof(ActiveCoupons));
            }
        }

        IList<CampaignCodeView> _usedCampaignCodes;
        /// <summary>
        /// Exposed under a different name than its backing field; bindings use MemberCampaignCodes.
        /// </summary>
        public IList<CampaignCodeView> MemberCampaignCodes
        {
            get => _usedCampaignCodes;
            set
            {
                _usedCampaignCodes = value;
                this.OnPropertyChanged(nameof(MemberCampaignCodes));
            }
        }
        private ObservablePagedCollection<Selectable<ObservableReceipt>> _filteredActiveReceipts;
        public ObservablePagedCollection<Selectable<ObservableReceipt>> FilteredActiveReceipts
        {
            get => _filteredActiveReceipts;
            set
            {
                // Receipts from shops whose transaction type is not Normal get their translated
                // transaction type appended to the shop name, e.g. "ShopA [Translated type]". The
                // name is rewritten in place, so assigning the same element objects again appends
                // the suffix again. AllShops must be set before this setter runs.
                foreach (var receipt in value.CurrentPageElements?.Where(x => AllShops?.Any(y => y.TransactionTypeEnum != TransactionType.Normal && y.BoardName == x.Value.ShopBoardName) == true) ?? Enumerable.Empty<Selectable<ObservableReceipt>>())
                {
                    var shop = AllShops?.FirstOrDefault(x => x.BoardName == receipt.Value.ShopBoardName);
                    receipt.Value.ShopBoardName = receipt.Value.ShopBoardName + " [" + (shop == null ? null : Globalization.Translate(shop.TransactionTypeEnum.ToString())) + "]";
                }

                // The field is stored before the totals are recomputed, because
                // SetSelectedActiveReceiptsCount and SetSelectedActiveReceiptsTotal read
                // _filteredActiveReceipts rather than the value.
                _filteredActiveReceipts = value;
                SetSelectedActiveReceiptsCount();
                // Only elements of the current page get the handler. Removing it before adding it
                // keeps one subscription per element when the same element objects arrive again,
                // so a single IsSelected change is not counted twice.
                _filteredActiveReceipts?.CurrentPageElements?
                    .ToList().ForEach(r =>
                    {
                        r.PropertyChanged -= OnIsSelectedPropertyChanged;
                        r.PropertyChanged += OnIsSelectedPropertyChanged;
                    });
                // The handler is called directly once so that SelectedActiveReceiptsTotal, and
                // with it SelectedActiveReceiptsTotalVisibility, match the selections already
                // present on the new page. Without this call, the previous page's total would stay
                // until a checkbox changed.
                OnIsSelectedPropertyChanged(null, new PropertyChangedEventArgs(nameof(Selectable<ObservableReceipt>.IsSelected)));
                // ActiveReceiptsTotalVisibility is computed from FilteredActiveReceipts, so it has
                // to be raised by hand whenever that list changes.
                OnPropertyChanged(nameof(this.ActiveReceiptsTotalVisibility));
                OnPropertyChanged(nameof(this.FilteredActiveReceipts));
            }
        }
        private MemberActiveReceiptsModel _memberActiveReceiptsModel;
        public MemberActiveReceiptsModel MemberActiveReceiptsModel
        {
            get => _memberActiveReceiptsModel;
            set
            {
                _memberActiveReceiptsModel = value;
                this.OnPropertyChanged(nameof(MemberActiveReceiptsModel));
            }
        }
        private decimal _activeReceiptsTotal;
        public decimal ActiveReceiptsTotal
        {
            get => _activeReceiptsTotal;
            set
            {
                _activeReceiptsTotal = value;
                this.OnPropertyChanged(nameof(ActiveReceiptsTotal));
            }
        }
        private decimal _currentPageActiveReceiptsTotal;
        public decimal CurrentPageActiveReceiptsTotal
        {
            get => _currentPageActiveReceiptsTotal;
            set
            {
                _currentPageActiveReceiptsTotal = value;
                this.OnPropertyChanged(nameof(CurrentPageActiveReceiptsTotal));
            }
        }
        private IList<ObservableShop> _shops;
        public IList<ObservableShop> Shops
        {
            get => _shops;
            set
            {
                _shops = value;
                this.OnPropertyChanged(nameof(this.Shops));
            }
        }

        private IList<ObservableShop> _allShops;
        /// <summary>
        /// The full shop list used by the receipt setters and the selected total to look up each
        /// shop's transaction type. Shops is a separate list, and RevokedReceipts reads that one
        /// instead.
        /// </summary>
        public IList<ObservableShop> AllShops
        {
            get => _allShops;
            set
            {
                _allShops = value;
                this.OnPropertyChanged(nameof(this.AllShops));
            }
        }

        /// <summary>
        /// Visible whenever the current page has at least one receipt; collapsed when the page is
        /// empty or not set. It has no backing field and refreshes only when FilteredActiveReceipts
        /// raises it.
        /// </summary>
        public Visibility ActiveReceiptsTotalVisibility => this.FilteredActiveReceipts?.CurrentPageElements != null && this.FilteredActiveReceipts.CurrentPageElements.Any() ? Visibility.Visible : Visibility.Collapsed;
        private bool _nextGainColumnVisibility;
        public bool NextGainColumnVisibility
        {
            get => _nextGainColumnVisibility;
            set
            {
                _nextGainColumnVisibility = value;
                this.OnPropertyChanged(nameof(NextGainColumnVisibility));
            }
        }
        private IList<ObservableCampaignPoint> _campaignPoints;
        /// <summary>
        /// Assigning null would throw, because the setter calls Any on the value.
        /// </summary>
        public IList<ObservableCampaignPoint> CampaignPoints
        {
            get => _campaignPoints;
            set
            {
                _campaignPoints = value;
                // The next-gain column shows only when at least one campaign still needs spending
                // to reach a gain. If every SpendAmountToNextGain is 0 or less, it is hidden.
                NextGainColumnVisibility = value.Any(x => x.SpendAmountToNextGain > 0);
                this.OnPropertyChanged(nameof(CampaignPoints));
            }
        }
        private ObservableCollection<ObservableSurvey> _activeSurveys;
        private ObservableCollection<ObservableSurvey> _passiveSurvey;
        public ObservableCollection<ObservableSurvey> ActiveSurveys
        {
            get => _activeSurveys;

            set
            {
                _activeSurveys = value;
                this.OnPropertyChanged(nameof(ActiveSurveys));
            }
        }
        public ObservableCollection<ObservableSurvey> PassiveSurvey
        {
            get => _passiveSurvey;
            set
            {
                _passiveSurvey = value;
                this.OnPropertyChanged(nameof(PassiveSurvey));
            }
        }
        private ObservableCampaignPoint _selectedCampaignPoint;

        bool _isPointRankCampaign;
        public bool IsPointRankCampaign
        {
            get => _isPointRankCampaign;
            set
            {
                _isPointRankCampaign = value;
                OnPropertyChanged(nameof(IsPointRankCampaign));
            }
        }

        bool _isCodeCampaign;
        public bool IsCodeCampaign
        {
            get => _isCodeCampaign;
            set
            {
                _isCodeCampaign = value;
                OnPropertyChanged(nameof(IsCodeCampaign));
            }
        }

        bool _isGiftCampaign;
        public bool IsGiftCampaign
        {
            get => _isGiftCampaign;
            set
            {
                _isGiftCampaign = value;
                OnPropertyChanged(nameof(IsGiftCampaign));
            }
        }

        /// <summary>
        /// Choosing a campaign switches the campaign-type flags and column widths that the view
        /// binds to. Setting null clears all three flags.
        /// </summary>
        public ObservableCampaignPoint SelectedCampaignPoint
        {
            get => _selectedCampaignPoint;
            set
            {
                _selectedCampaignPoint = value;

                IsPointRankCampaign = value?.Type == (int)CampaignType.Ranking;
                IsGiftCampaign = value?.Type == (int)CampaignType.Gift;
                // Only two exact flag values count as a code campaign: Code alone, or Receipt
                // combined with Code. Any other combination, or a null selection, gives false.
                IsCodeCampaign = value?.PointGainingKinds == (int)PointGainingKinds.Code || value?.PointGainingKinds == (int)(PointGainingKinds.Receipt | PointGainingKinds.Code);
                // Only Current campaigns hide the lottery point column. Any other type shows it at
                // 60, and so does a null selection, because the comparison is then false.
                this.LotteryPointColumnWidth = value?.Type == (int)CampaignType.Current ? 0 : 60;
                // This reads IsGiftCampaign, which is why it must come after that flag is assigned
                // above. Swapping the lines would size the column by the previous selection.
                this.CampaignCodeCouponColumnWidth = (IsGiftCampaign) ? 60 : 0;
                OnPropertyChanged(nameof(this.SelectedCampaignPoint));
            }
        }

        /// <summary>
        /// Formatted with the "f" pattern under the current culture, which gives the long date plus
        /// a short time. It is computed on every read and never raises a change notification.
        /// </summary>
        public string TodayString => DateTime.Now.ToString("f");

        private int _selectedActiveReceiptsCount;
        public int SelectedActiveReceiptsCount
        {
            get => _selectedActiveReceiptsCount;
            set
            {
                _selectedActiveReceiptsCount = value;
                OnPropertyChanged(nameof(SelectedActiveReceiptsCount));
            }
        }

        private decimal _selectedActiveReceiptsTotal;
        public decimal SelectedActiveReceiptsTotal
        {
            get => _selectedActiveReceiptsTotal;
            set
            {
                _selectedActiveReceiptsTotal = value;
                // The visibility is raised together with the total, since both change when a
                // receipt is ticked or unticked.
                this.OnPropertyChanged(nameof(this.SelectedActiveReceiptsTotalVisibility));
                this.OnPropertyChanged(nameof(this.SelectedActiveReceiptsTotal));
            }
        }

        /// <summary>
        /// Visible only while at least one receipt on the current page has IsSelected equal to
        /// true. Receipts whose IsSelected is null count as not selected.
        /// </summary>
        public Visibility SelectedActiveReceiptsTotalVisibility => this.FilteredActiveReceipts?.CurrentPageElements != null && this.FilteredActiveReceipts.CurrentPageElements.Any(x => x.IsSelected == true) ? Visibility.Visible : Visibility.Collapsed;

        private ObservableSurvey _selectedSurvey;
        public ObservableSurvey SelectedSurvey
        {
            get => _selectedSurvey;
            set
            {
                _selectedSurvey = value;
                this.OnPropertyChanged(nameof(SelectedSurvey));
            }
        }
        private ObservableCollection<ObservableSurveyQuestion> _observableSurveyQuestions;
        public ObservableCollection<ObservableSurveyQuestion> ObservableSurveyQuestions
        {
            get => this._observableSurveyQuestions;
            set
            {
                this._observableSurveyQuestions = value;

                // Options of every question get a radio group name made of the question id
                // followed by the member's mobile phone. Options of one question therefore exclude
                // each other but do not clash with groups of another member's sheet. Member must
                // be set before this list is assigned.
                foreach (var option in value.SelectMany(surveyQuestion => surveyQuestion.SurveyOptions))
                {
                    option.GroupName = $"{option.QuestionId}{Member.MobilePhone}";
                    // The flag follows the last property change any option raised. A change to
                    // IsChecked or CustomAnswer sets it, and any other property change on an
                    // option clears it again.
                    option.PropertyChanged += (o, args) =>
                    {
                        if (args.PropertyName == nameof(ObservableSurveyOption.IsChecked) || args.PropertyName == nameof(ObservableSurveyOption.CustomAnswer))
                            SurveyChanged = true;
                        else
                            SurveyChanged = false;
                    };
                }

                foreach (var observableSurveyQuestion in value)
                {
                    // On a question, only a CollectiveSelect change sets SurveyChanged, and any
                    // other property change clears it. These handlers are anonymous and are never
                    // removed.
                    observableSurveyQuestion.PropertyChanged += (o, args) =>
                    {
                        if (args.PropertyName == nameof(ObservableSurveyQuestion.CollectiveSelect))
                            SurveyChanged = true;
                        else
                            SurveyChanged = false;
                    };
                }

                this.OnPropertyChanged(nameof(ObservableSurveyQuestions));
            }
        }

        private bool _surveyChanged;
        /// <summary>
        /// OnUpdate reads this to decide whether to send survey answers, and clears it only after
        /// the answers are accepted by the server.
        /// </summary>
        public bool SurveyChanged
        {
            get => _surveyChanged;
            set
            {
                _surveyChanged = value;
                this.OnPropertyChanged(nameof(this.SurveyChanged));
            }
        }
        private ObservableMember _member;
        public ObservableMember Member
        {
            get => _member;
            set
            {
                _member = value;
                this.OnPropertyChanged(nameof(Member));
            }
        }

        /// <summary>
        /// Read from the current mall's field settings on every access; no change notification is
        /// raised for it.
        /// </summary>
        public bool IsAutomaticFormNumber => State.CurrentMallInfo.FieldSetting.FormNumber_DefaultValue;

        private bool _automaticFormNumberIsEnabled;
        /// <summary>
        /// Used by OnUpdate. When this is enabled and the member has a form number, the member
        /// update is sent even if nothing else changed.
        /// </summary>
        public bool AutomaticFormNumberIsEnabled
        {
            get => _automaticFormNumberIsEnabled;
            set
            {
                _automaticFormNumberIsEnabled = value;
                this.OnPropertyChanged(nameof(AutomaticFormNumberIsEnabled));
            }
        }
        /// <summary>
        /// Defaults to true. Unlike most setters here, IsOmegaView raises no notification when the
        /// value is unchanged.
        /// </summary>
        private bool _isOmegaView = true;


        private MemberCardOperationsModel _memberCardOperationsModel;
        public MemberCardOperationsModel MemberCardOperationsModel
        {
            get => _memberCardOperationsModel;
            set
            {
                _memberCardOperationsModel = value;
                this.OnPropertyChanged(nameof(MemberCardOperationsModel));
            }
        }
        private MemberTroyCardOperationsModel _memberTroyCardOperationsModel;
        public MemberTroyCardOperationsModel MemberTroyCardOperationsModel
        {
            get => _memberTroyCardOperationsModel;
            set
            {
                _memberTroyCardOperationsModel = value;
                this.OnPropertyChanged(nameof(MemberTroyCardOperationsModel));
            }
        }
        private MemberDetailsModel _memberDetailsModel;


        public MemberDetailsModel MemberDetailsModel
        {
            get => _memberDetailsModel;
            set
            {
                _memberDetailsModel = value;
                this.OnPropertyChanged(nameof(MemberDetailsModel));
            }
        }
        private MemberNewReceiptModel _memberNewReceiptModel;
        public MemberNewReceiptModel MemberNewReceiptModel
        {
            get => _memberNewReceiptModel;
            set
            {
                _memberNewReceiptModel = value;
                this.OnPropertyChanged(nameof(this.MemberNewReceiptModel));
            }
        }
        private IList<ObservableReceivableGift> _receivableGifts;
        public IList<ObservableReceivableGift> ReceivableGifts
        {
            get => _receivableGifts;
            set
            {
                _receivableGifts = value;
                // The search box for gifts appears only for lists of more than 30 items. Exactly
                // 30, an empty list or null keep it collapsed.
                FilterGiftBoxVisibility = value != null && value.Count() > 30
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                this.OnPropertyChanged(nameof(ReceivableGifts));
            }
        }
        private IList<ObservableManualGain> _manualGains;
        public IList<ObservableManualGain> ManualGains
        {
            get => _manualGains;
            set
            {
                _manualGains = value;
                this.OnPropertyChanged(nameof(ManualGains));
            }
        }
        IList<PointHistoryPeriodGroup> _pointHistoryPeriodGroupList;
        public IList<PointHistoryPeriodGroup> PointHistoryPeriodGroupList
        {
            get => _pointHistoryPeriodGroupList;
            set
            {
                _pointHistoryPeriodGroupList = value;
                this.OnPropertyChanged(nameof(PointHistoryPeriodGroupList));
            }
        }
        private IList<ExtraPointsData> _extraPointsDataList;
        public IList<ExtraPointsData> ExtraPointsDataList
        {
            get => _extraPointsDataList;
            set
            {
                _extraPointsDataList = value;
                if (_extraPointsDataList != null)
                    foreach (var item in _extraPointsDataList)
                    {
                        // Each non-null RevokeDescription is replaced by its translation on the
                        // item itself. Assigning the same objects again would translate text that
                        // is already translated.
                        item.RevokeDescription = item.RevokeDescription == null ? null : Globalization.Translate(item.RevokeDescription);
                    }
                this.OnPropertyChanged(nameof(this.ExtraPointsDataList));
            }
        }
        private decimal _extraPointsDataTotal;
        public decimal ExtraPointsDataTotal
        {
            get => _extraPointsDataTotal;
            set
            {
                _extraPointsDataTotal = value;
                this.OnPropertyChanged(nameof(this.ExtraPointsDataTotal));
            }
        }



        IList<ObservableRevokedCoupon> _revokedCoupons;
        public IList<ObservableRevokedCoupon> RevokedCoupons
        {
            get => _revokedCoupons;
            set
            {
                _revokedCoupons = value;
                this.OnPropertyChanged(nameof(RevokedCoupons));
            }
        }

        private IList<ObservableRevokedReceipt> _revokedReceipts;
        public IList<ObservableRevokedReceipt> RevokedReceipts
        {
            get => _revokedReceipts;
            set
            {
                // Uses Shops, not AllShops, so Shops and the value must both be non-null before
                // assignment. Receipts from non-Normal shops get the translated transaction type
                // appended to their shop name in place, as for active receipts.
                foreach (var selectable in value.Where(x => Shops.Any(y => y.TransactionTypeEnum != TransactionType.Normal && y.BoardName == x.ShopBoardName)))
                {
                    var shop = Shops.FirstOrDefault(x => x.BoardName == selectable.ShopBoardName);
                    selectable.ShopBoardName = selectable.ShopBoardName + " [" + (shop == null ? null : Globalization.Translate(shop.TransactionTypeEnum.ToString())) + "]";
                }

                _revokedReceipts = value;
                // The revoked total sums only receipts from Normal shops. This check has to run
                // after the suffix step, since suffixed names no longer match BoardName. An empty
                // list gives 0.
                RevokedReceiptsTotal = _revokedReceipts.Where(x => Shops.Any(y => y.TransactionTypeEnum == TransactionType.Normal && y.BoardName == x.ShopBoardName)).Select(r => r.Amount).DefaultIfEmpty().Sum();
                OnPropertyChanged(nameof(RevokedReceiptsTotalVisibility));
                this.OnPropertyChanged(nameof(RevokedReceipts));
            }
        }

        private decimal _revokedReceiptsTotal;
        public decimal RevokedReceiptsTotal
        {
            get => _revokedReceiptsTotal;
            set
            {
                _revokedReceiptsTotal = value;
                this.OnPropertyChanged(nameof(RevokedReceiptsTotal));
            }
        }

        /// <summary>
        /// Collapsed when the revoked list is null or empty. Like the other computed visibilities,
        /// it refreshes only when the RevokedReceipts setter raises it.
        /// </summary>
        public Visibility RevokedReceiptsTotalVisibility =>
              this.RevokedReceipts == null || !this.RevokedReceipts.Any() ? Visibility.Collapsed : Visibility.Visible;

        private bool _isOmegaUser;
        public bool IsOmegaUser
        {
            get => _isOmegaUser;
            set
            {
                _isOmegaUser = value;
                this.OnPropertyChanged(nameof(IsOmegaUser));
            }
        }
        private ObservableList<MultipleSelectionBoxItem> _tags;
        public ObservableList<MultipleSelectionBoxItem> Tags
        {
            get => _tags;
            set
            {
                _tags = value;
                this.OnPropertyChanged(nameof(Tags));
            }
        }

        private ObservableList<MultipleSelectionBoxItem> _selectedTags;
        public ObservableList<MultipleSelectionBoxItem> SelectedTags
        {
            get => _selectedTags;
            set
            {
                _selectedTags = value;
                // Each assignment subscribes a new handler to the new list. Every add or remove
                // then rebuilds Member.Tags from the whole selection. Keys must be Guid strings,
                // and a missing color becomes the color type's default value.
                SelectedTags.CollectionChanged += (sender, args) =>
                {
                    Member.Tags = new ObservableList<Models.Tag>(SelectedTags.Select(x => new Models.Tag() { Id = Guid.Parse(x.Key), Name = x.Value, Color = x.Color.GetValueOrDefault() }));
                };
                this.OnPropertyChanged(nameof(SelectedTags));
            }
        }

        private ObservableList<Models.Tag> _receiptTags;
        public ObservableList<Models.Tag> ReceiptTags
        {
            get => _receiptTags;
            set
            {
                _receiptTags = value;
                this.OnPropertyChanged(nameof(ReceiptTags));
            }
        }
        public bool IsOmegaView
        {
            get => _isOmegaView;
            set
            {
                // Returns early when the value is unchanged, so no notification is raised for
                // repeated assignments.
                if (value == this._isOmegaView) return;
                _isOmegaView = value;
                OnPropertyChanged(nameof(IsOmegaView));
            }
        }
        private Visibility _pointHistoryTabViewVisibility;
        public Visibility PointHistoryTabViewVisibility
        {
            get => _pointHistoryTabViewVisibility;
            set
            {
                _pointHistoryTabViewVisibility = value;
                this.OnPropertyChanged(nameof(PointHistoryTabViewVisibility));
            }
        }
        private MemberDetailBatchModel _memberDetailBatchModel;
        public MemberDetailBatchModel MemberDetailBatchModel
        {
            get => _memberDetailBatchModel;
            set
            {
                _memberDetailBatchModel = value;
                // A null batch only raises the notification. Member and the section models built
                // by an earlier batch stay as they were.
                if (value != null)
                {
                    // Member is created first because MemberDetailsModel takes it in its
                    // constructor, and the tag selection handler writes into it.
                    Member = new ObservableMember(value.Member);
                    var memberDetailsModel = new MemberDetailsModel(Member)
                    {
                        MemberTypes = value.MemberTypes?.Select(x => new NameValue(x.Name, x.Name)).ToList(),
                        Occupations = value.Occupations?.Select(x => new NameValue(x.Name, x.Name)).ToList(),
                        LocationCountries = value.Countries?.Select(x => x.Name).ToList(),
                        LocationCities = value.Cities?.Select(x => x.Name).ToList(),
                        LocationCounties = value.Counties?.Select(x => x.Name).ToList(),
                        LocationDistricts = value.Districts?.Select(x => x.Name).ToList()
                    };

                    MemberDetailsModel = memberDetailsModel;
                    // These section models each receive this page model, so they share its Member
                    // and collections rather than copies. A new batch replaces all of them.
                    MemberCardOperationsModel = new MemberCardOperationsModel(this);
                    MemberTroyCardOperationsModel = new MemberTroyCardOperationsModel(this);
                    MemberActiveReceiptsModel = new MemberActiveReceiptsModel();
                    MemberManuelGainModel = new MemberManualGainModel(this);
                    MemberNewReceiptModel = new MemberNewReceiptModel(this);
                    // SelectedTags starts empty and is assigned before Tags. Keys are taken from
                    // the tag ids, which is what lets the selection handler parse them back into
                    // Guids.
                    SelectedTags = new ObservableList<MultipleSelectionBoxItem>();
                    Tags = new ObservableList<MultipleSelectionBoxItem>(value.MemberTags?.Select(x => new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)) ??
                            new List<MultipleSelectionBoxItem>());
                }
                this.OnPropertyChanged(nameof(MemberDetailBatchModel));
            }
        }

        ObservableMemberChild _selectedMemberChild;
        /// <summary>
        /// A plain auto property; changing it raises no notification.
        /// </summary>
        public bool AutoPrintLotteryCoupons { get; set; }
        public ICommand RefreshCampaigns { get; set; }
        public ObservableMemberChild SelectedMemberChild
        {
            get => _selectedMemberChild;
            set
            {
                _selectedMemberChild = value;
                this.OnPropertyChanged(nameof(SelectedMemberChild));
            }
        }

        ObservableCollection<ObservablePointRank> _pointRankList;
        public ObservableCollection<ObservablePointRank> PointRankList
        {
            get => _pointRankList;
            set
            {
                _pointRankList = value;
                this.OnPropertyChanged(nameof(PointRankList));
            }
        }

        string _yourRank;
        public string YourRank
        {
            get => _yourRank;
            set
            {
                _yourRank = value;
                this.OnPropertyChanged(nameof(YourRank));
            }
        }

        int _needPointsToFirst;
        public int NeedPointsToFirst
        {
            get { return _needPointsToFirst; }
            set
            {
                _needPointsToFirst = value;
                this.OnPropertyChanged(nameof(NeedPointsToFirst));
            }
        }

        bool _underageIsAllowed;
        public bool UnderageIsAllowed
        {
            get => _underageIsAllowed;
            set
            {
                _underageIsAllowed = value;
                this.OnPropertyChanged(nameof(UnderageIsAllowed));
            }
        }
        bool _mallPersonalIsAllowed;
        public bool MallPersonalIsAllowed
        {
            get => _mallPersonalIsAllowed;
            set
            {
                _mallPersonalIsAllowed = value;
                this.OnPropertyChanged(nameof(MallPersonalIsAllowed));
            }
        }
        ObservableCollection<SupportCategory> _campaignSectionSupportMenu;
        public ObservableCollection<SupportCategory> CampaignSectionSupportMenu
        {
            get => _campaignSectionSupportMenu;
            set
            {
                _campaignSectionSupportMenu = value;
                OnPropertyChanged(nameof(CampaignSectionSupportMenu));
            }
        }

        /// <summary>
        /// Loads the member's campaign points and keeps the current selection when it can. A failed
        /// response leaves CampaignPoints and the selection unchanged. Member must already be set.
        /// </summary>
        public async void GetCampaignsPoint(bool getOldCampaigns = false)
        {
            var result = await ApolloServiceProxy.CampaignPoint.GetList(this.Member.MobilePhone, getOldCampaigns);
            if (result.IsSuccessStatusCode)
            {
                // With no prior selection, the default is the first campaign in the server's
                // order, taken before sorting. For example, if the server returns B then A, B is
                // selected even though A is listed first after sorting.
                var campaignId = (this.SelectedCampaignPoint == null
                                     ? result.Result.FirstOrDefault()?.CampaignId
                                     : this.SelectedCampaignPoint.CampaignId);
                // Sorted by campaign name, and within the same name by points from highest to
                // lowest.
                var orderedCampaignPoints = result.Result.OrderBy(x => x.CampaignName).ThenByDescending(x => x.Points).ToList();

                this.CampaignPoints = orderedCampaignPoints.Select(x => new ObservableCampaignPoint(x)).ToList();
                // If the previously selected campaign is absent from the new list, the selection
                // becomes null. That clears the campaign-type flags.
                this.SelectedCampaignPoint = this.CampaignPoints.FirstOrDefault(x => x.CampaignId == campaignId);
            }
        }

        public async Task<ObservableMember> OnSave()
        {
            try
            {
                // Only trailing spaces are removed; leading spaces in Name and Surname are kept.
                _member.Name = _member.Name.TrimEnd();
                _member.Surname = _member.Surname.TrimEnd();
                var result = await ApolloServiceProxy.Member.Create(_member.Entity);

                // Only Conflict (member already registered) and BadRequest show an alert. Other
                // failure codes return null without any message.
                switch (result.StatusCode)
                {
                    case System.Net.HttpStatusCode.Conflict:
                        AlertManager.ShowAlert(100, Globalization.Translate("Error"), $"{Globalization.Translate("MemberAlreadyRegistered")}", Globalization.Translate("Ok"), p => { }, true);
                        break;
                    case System.Net.HttpStatusCode.BadRequest:
                        AlertManager.ShowAlert(-1, Globalization.Translate("Warning"), $@"{Globalization.Translate("AnErrorOccurred")} {Globalization.Translate("TryAgainLater")}", Globalization.Translate("Ok"), p => { }, true);
                        break;
                }
                return result.IsSuccessStatusCode
                    ? new ObservableMember(result.Result)
                    : null;
            }
            catch (Exception e)
            {
                // Context for the error report: the current user token, the member being created
                // and the active screen name. It is sent with the mall code.
                var serializedData = new Dictionary<string, object>
                {
                    { nameof(State.CurrentUserTokenInfo), State.CurrentUserTokenInfo.ToJson() },
                    { "ApolloMember", _member.ToJson() },
                    { "ActiveScreen", NavigationManager.GetActiveScreen().ScreenName }
                };

                Sentry.CaptureExceptionAsync(e, serializedData, State.CurrentMallInfo.Code);
            }
            // Reached only after an exception, so callers get null both for a failed response and
            // for an error.
            return null;
        }

        public async Task<bool> OnUpdate()
        {
            try
            {
                // The method returns false at once when nothing is pending: the member is
                // unchanged, there is no survey change and no new receipt. This early exit is
                // skipped when automatic form numbering is on and a form number is present, so
                // that case always goes on to update the member.
                if (!this.AutomaticFormNumberIsEnabled || string.IsNullOrEmpty(this.Member.FormNumber))
                    if (!this.Member.IsChanged && !SurveyChanged && !this.MemberNewReceiptModel.NewReceipts.Any())
                        return false;
                // The member update runs when fields changed or when an automatic form number is
                // present. A survey-only or receipt-only save skips it.
                if (this.Member.IsChanged || (AutomaticFormNumberIsEnabled && !string.IsNullOrEmpty(this.Member.FormNumber)))
                {
                    _member.Name = _member.Name?.TrimEnd();
                    _member.Surname = _member.Surname?.TrimEnd();

                    // The member is identified by the mobile phone it had before editing, so a
                    // changed phone number is sent as new data rather than used as the lookup key.
                    var result = await ApolloServiceProxy.Member.Update(this._member.GetOriginalValue(nameof(ObservableMember.MobilePhone)).ToString(), _member.Entity);
                    if (!result.IsSuccessStatusCode)
                    {
                        if (result.StatusCode == System.Net.HttpStatusCode.Conflict)
                        {
                            // On Conflict the server body is taken as a quoted property name. For
                            // example "\"Email\"" becomes Email, and that property's current value
                            // on the member is read by reflection for the alert. Unknown names
                            // show an empty value.
                            string memberProperty = result.Result.Replace("\"", string.Empty);
                            string memberValue = typeof(ObservableMember).GetProperty(memberProperty)?.GetValue(_member)?.ToString();
                            AlertManager.ShowAlert(195, Globalization.Translate("Error"), $"{Globalization.Translate(memberProperty)}: {(memberValue ?? string.Empty)} \n{Globalization.Translate("ConflictError")}", Globalization.Translate("Ok"), p => { }, true);
                        }
                        // Any other failure code returns false without an alert. The member's
                        // IsChanged stays set, so the next call tries again.
                        return false;
                    }
                    else
                    {
                        // After a successful update the member is reloaded by its current phone,
                        // and only FormNumber is copied back; this is how a form number filled in
                        // by the server reaches the screen.
                        var memberResult = await ApolloServiceProxy.Member.GetByMobilePhone(_member.MobilePhone);
                        var member = new ObservableMember(memberResult.Result);
                        this.Member.FormNumber = member.FormNumber;
                    }
                }

                if (ObservableSurveyQuestions != null && ObservableSurveyQuestions.Any() && SurveyChanged)
                {
                    // All checked options across all questions are gathered into one list.
                    // Unchecked options, including any custom text they hold, are not sent.
                    List<ObservableSurveyOption> observableSurveyOptions =
                        ObservableSurveyQuestions
                        .Select(x => x.SurveyOptions.Where(y => y.IsChecked == true))
                        .SelectMany(options => options.ToList())
                        .ToList();

                    foreach (var ob in observableSurveyOptions)
                    {
                        // Each answer is tied to SelectedSurvey and the member's phone, so
                        // SelectedSurvey must be set whenever the survey has changed.
                        ob.SurveyAnswer =
                            new ObservableSurveyAnswer(new SurveyAnswer()
                            {
                                SurveyId = SelectedSurvey.Id,
                                MobilePhone = Member.MobilePhone,
                                OptionId = ob.Id,
                                CustomAnswer = ob.CustomAnswer,
                            });
                    }

                    var surveyResult = await ApolloServiceProxy.Survey.CreateAnswers(
                                observableSurveyOptions
                                .Select(x => x.SurveyAnswer)
                                .Select(x => x.Entity)
                                .ToList(), SelectedSurvey.Id, Member.MobilePhone);

                    // A failed survey save returns false before AcceptChanges. A member update
                    // that already succeeded is then still marked as changed, and it is sent again
                    // on the next call.
                    if (!surveyResult.IsSuccessStatusCode)
                        return false;
                    SurveyChanged = false;
                }


                // New receipts are sent only for an active member. For an inactive member they
                // stay in the list, and the method can still return true.
                if (this.MemberNewReceiptModel.NewReceipts.Any() && Member.IsActive)
                {
                    if (State.CurrentMallInfo.MaximumNumberOfReceiptPerPerson != null)
                    {
                        // When the mall sets a per-person limit, existing active receipts are
                        // fetched first. If that fetch fails, the limit check is skipped and
                        // creation goes ahead; the server can still reject the receipts.
                        var result = await ApolloServiceProxy.Receipt.GetActiveReceiptListWithMobilePhone(_member.MobilePhone);

                        if (result.IsSuccessStatusCode)
                        {
                            foreach (var newReceiptGroup in this.MemberNewReceiptModel.NewReceipts.GroupBy(q => q.Value.ReceiptDateTime.Date))
                            {
                                // The limit is checked per calendar day: existing receipts on that
                                // date plus new ones for the same date. For example, a limit of 3
                                // with 2 existing and 2 new on the same day gives 4, which is
                                // blocked before anything is sent.
                                var receiptCount = result.Result.Count(q => q.ReceiptDateTime.Date == newReceiptGroup.Key.Date) + newReceiptGroup.Count();
                                if (receiptCount > State.CurrentMallInfo.MaximumNumberOfReceiptPerPerson)
                                {
                                    AlertManager.ShowAlert(196, Globalization.Translate("Warning"), Globalization.Translate("ThePerPersonPerDayExceedsTheMaximumNumberOfReceipts"), Globalization.Translate("Ok"), p => { }, true);
                                    return false;
                                }
                            }
                        }
                    }

                    // All new receipts go in one request, so a rejection applies to the whole
                    // batch.
                    var serverResult =
                        await ApolloServiceProxy.Receipt.Create(this.MemberNewReceiptModel.NewReceipts.Select(r => r.Value.Entity));

                    if (!serverResult.IsSuccessStatusCode)
                    {
                        if (serverResult.StatusCode == System.Net.HttpStatusCode.Conflict)
                        {
                            var msg = $"{Globalization.Translate("ReceiptSaveError")} {Globalization.Translate("RecurringInvoiceError")}";

                            AlertManager.ShowAlert(197, Globalization.Translate("Error"), msg,
                                                        Globalization.Translate("Ok"), p => { }, true, new SupportInformationMessage("Support_MemberDetail_NewReceipt_ConflictReceipt_Question"));
                            return false;
                        }
                        else if (serverResult.StatusCode == System.Net.HttpStatusCode.BadRequest)
                        {
                            string responseMessage = Globalization.Translate("CheckConfirmSureSuccessful");
                            // The error message is expected to be the number of a
                            // ReceiptCreateStatus value. That number also becomes the alert id,
                            // and codes without a case keep the generic message. A message that is
                            // not a number gives id -1.
                            if (int.TryParse(serverResult.ResponseErrorMessage, out int receiptCreateStatus))
                            {
                                switch (receiptCreateStatus)
                                {
                                    case (int)ReceiptCreateStatus.MaximumNumberOfReceiptPerPerson:
                                        responseMessage = Globalization.Translate("MaximumNumberOfReceiptPerPersonError");
                                        break;
                                    case (int)ReceiptCreateStatus.EarlierThanMembershipDate:
                                        responseMessage = Globalization.Translate("IncorrectReceiptDate");
                                        break;
                                    case (int)ReceiptCreateStatus.InvalidShopTransactionType:
                                        responseMessage = Globalization.Translate("InvalidShop");
                                        break;
                                    case (int)ReceiptCreateStatus.InvalidReceiptAmount:
                                        responseMessage = Globalization.Translate("InvalidReceiptAmount");
                                        break;
                                    case (int)ReceiptCreateStatus.MaximumNumberOfReceiptPerShop:
                                        responseMessage = Globalization.Translate("MaximumNumberOfReceiptPerShopError");
                                        break;
                                    case (int)ReceiptCreateStatus.MaximumAmountOfReceiptExceeded:
                                        responseMessage = Globalization.Translate("MaxReceiptAmountError");
                                        break;
                                    case (int)ReceiptCreateStatus.FutureDateReceipt:
                                        responseMessage = Globalization.Translate("IncorrectReceiptDate");
                                        break;
                                    case (int)ReceiptCreateStatus.InvalidTerminalNumber:
                                        responseMessage = Globalization.Translate("InvalidTerminalNumber");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                receiptCreateStatus = -1;
                            }

                            AlertManager.ShowAlert(receiptCreateStatus, Globalization.Translate("Error"), $"{Globalization.Translate("ReceiptSaveError")} \n{responseMessage}", Globalization.Translate("Ok"), p => { }, true);
                        }
                        // Any failure code other than Conflict or BadRequest also ends here with
                        // false and no alert, and the new receipts are kept.
                        return false;
                    }

                    // Cleared only after the server accepts the receipts, so a retry does not send
                    // them twice.
                    this.MemberNewReceiptModel.NewReceipts.Clear();
                }
                // Reached only when every step before it succeeded. It resets the member's change
                // tracking, so the next call's early-exit check sees a clean member.
                this.Member.AcceptChanges();
            }
            catch (Exception e)
            {
                var serializedData = new Dictionary<string, object>
                {
                    { nameof(State.CurrentUserTokenInfo), State.CurrentUserTokenInfo.ToJson() },
                    { "ActiveScreen", NavigationManager.GetActiveScreen().ScreenName }
                };
                // The member, survey answers and new receipts are added to the report only when
                // they were pending in this save. The checks mirror the ones that decide which
                // steps run.
                if (this.Member.IsChanged)
                {
                    string member = JsonConvert.SerializeObject(_member);
                    serializedData.Add(nameof(Member), member);
                }
                if (ObservableSurveyQuestions != null && ObservableSurveyQuestions.Any() && SurveyChanged)
                {
                    string surveyQuestions = JsonConvert.SerializeObject(ObservableSurveyQuestions);
                    serializedData.Add("SurveyQuestions", surveyQuestions);
                }
                if (this.MemberNewReceiptModel.NewReceipts.Any() && Member.IsActive)
                {
                    string memberNewReceiptModel = JsonConvert.SerializeObject(this.MemberNewReceiptModel);
                    serializedData.Add("MemberNewReceiptModel", memberNewReceiptModel);
                }
                Sentry.CaptureException(e, serializedData, State.CurrentMallInfo.Code);
                return false;

            }
            return true;
        }

        /// <summary>
        /// Also called directly with a null sender from the FilteredActiveReceipts setter. Property
        /// changes other than IsSelected are ignored.
        /// </summary>
        private void OnIsSelectedPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Selectable<ObservableReceipt>.IsSelected))
            {
                SetSelectedActiveReceiptsCount();
                SetSelectedActiveReceiptsTotal();
            }
        }

        private void SetSelectedActiveReceiptsCount()
        {
            // When no receipt list has been assigned yet, the previous count is kept.
            if (_filteredActiveReceipts == null) return;

            // Counts only receipts with IsSelected equal to true on the current page. Selections
            // on other pages are not included, and a page with no elements gives 0.
            this.SelectedActiveReceiptsCount = _filteredActiveReceipts.CurrentPageElements?.Count(x => x.IsSelected == true) ?? 0;
        }

        /// <summary>
        /// For example, three selected receipts of 100 and 50 from Normal shops and 70 from a
        /// non-Normal shop give a count of 3 and a total of 150. The non-Normal shop name also
        /// carries its appended suffix, so it would not match BoardName anyway.
        /// </summary>
        private void SetSelectedActiveReceiptsTotal()
        {
            if (this._filteredActiveReceipts == null) return;

            // Only selected receipts on the current page from Normal shops count toward the
            // selected total, the same rule as the revoked total. The count above includes every
            // selected receipt.
            this.SelectedActiveReceiptsTotal = this._filteredActiveReceipts.CurrentPageElements?
                .Where(r => r.IsSelected == true && AllShops?.Any(y => y.TransactionTypeEnum == TransactionType.Normal && y.BoardName == r.Value.ShopBoardName) == true)
                .Sum(r => r.Value.Amount) ?? 0m;
        }
        public ScanSnapManager ActiveScanSnapManager;
    }
}
