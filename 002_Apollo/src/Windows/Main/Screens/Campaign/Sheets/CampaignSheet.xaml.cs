/*
 * Drives the campaign editing sheet. It builds a CampaignPageModel for a new or existing campaign,
 * switches the detail pane between the information, included shops, included QR codes, gift
 * quotas, participation codes and images sections, and validates and saves the campaign. The
 * private constructor loads the page model later on the dispatcher, then narrows the campaign type
 * choices by gift count, attaches the property change listeners and enables the section links.
 * Navigation first asks CheckIsChangeData, which may raise a save, discard or cancel dialog whose
 * actions call SetNavigation again. Save runs a chain of checks and confirmations and ends in
 * SaveInner, which creates or updates the campaign through the page model. A coupon preview
 * renders sample coupons for the campaign's gifts and can copy, save or print them.
 */
namespace Apollo.Windows.Main.Screens.Campaign.Sheets
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using ApolloServiceProxy;
    using Apollo.Helpers;
    using Apollo.Informations;
    using Apollo.NavigationBases;
    using Apollo.Observables;
    using Apollo.PrintLayouts;
    using Apollo.User_Controls;
    using Apollo.Windows.Main.Screens.Campaign.Sheets.Sections;
    using LocalizationService;
    using Models;
    using Size = System.Windows.Size;
    using System.IO;
    using Constants = Apollo.Constants;

    /// <summary>
    /// Interaction logic for CampaignSheet.xaml.
    /// </summary>
    public partial class CampaignSheet : ISavable, IParentSheet
    {
        /// <summary>
        /// Page model built by ViewModelInitializer and used as DataContext. It stays null until
        /// the deferred load in the private constructor finishes, so the navigation and change
        /// checks that can run before then use null-conditional access.
        /// </summary>
        private CampaignPageModel _campaignPageModel;

        /// <summary>
        /// Opens a sheet for a campaign that is not saved yet. The chained constructor gets a null
        /// campaign, so GenerateSheetId yields null and a default campaign is created. The id is
        /// then replaced by the new-tab identifier, which other members test to choose between
        /// creating and updating and to keep the section links disabled.
        /// </summary>
        public CampaignSheet()
            : this(null, $"[{"NewCampaign".Translate()}]")
        {
            SheetId = Constants.CampaignNewTabIdentifier;
            SheetName = $"[{"NewCampaign".Translate()}]";
        }

        /// <summary>
        /// Opens an existing campaign. The tab title is the campaign name and the sheet id comes
        /// from GenerateSheetId.
        /// </summary>
        public CampaignSheet(ObservableCampaign campaign)
            : this(campaign, campaign.Name)
        {
        }

        /// <summary>
        /// Builds a sheet id by joining the creator with the creation time formatted in the
        /// invariant culture, so the same campaign yields the same id whatever the user's culture
        /// settings are. A null campaign yields null.
        /// </summary>
        public static string GenerateSheetId(ObservableCampaign observableCampaign)
        {
            if (observableCampaign == null)
            {
                return null;
            }

            return observableCampaign.CreatedBy + observableCampaign.CreatedDateTime.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The navigation item whose section is shown. It is set only from the value that ToVisible
        /// returns in SetNavigation.
        /// </summary>
        public TreeViewItem ActiveTreeViewItem { get; set; }

        /// <summary>
        /// Decides whether leaving the current section would drop edits, checking only the section
        /// that is active. When nothing has changed it returns false and the caller navigates at
        /// once. Otherwise it shows a save, discard or cancel dialog and returns true, so the
        /// caller stops. The save and discard actions call SetNavigation with the requested item
        /// themselves, while cancel leaves the current section shown.
        /// </summary>
        public bool CheckIsChangeData(TreeViewItem treeViewItem)
        {
            // Information changes are detected through the campaign's own change flag.
            var informationIsChanged = ActiveTreeViewItem == InformationNavigationItem && _campaignPageModel?.Campaign != null && _campaignPageModel.Campaign.IsChanged;
            // The shops and QR codes sections share one section model, so both items check the
            // same collection flag.
            var includeShopsIsChanged = (ActiveTreeViewItem == IncludedShopsNavigationItem || ActiveTreeViewItem == IncludedQrCodesNavigationItem) && _campaignPageModel?.Campaign != null && _campaignPageModel?.CampaignIncludedShopsSectionModel != null && _campaignPageModel.CampaignIncludedShopsSectionModel.IsCollectionChanged;
            // A quota gift with Id 0 has not been stored yet, so it counts as unsaved even when
            // its IsChanged is false.
            var giftQuotasIsChanged = ActiveTreeViewItem == GiftQuotasNavigationItem && _campaignPageModel?.Campaign != null && _campaignPageModel?.CampaignGiftQuotaModel != null && _campaignPageModel?.ObservableQuotaGifts != null && _campaignPageModel.ObservableQuotaGifts.Any(x => x.IsChanged || x.Id == 0);
            var imagesIsChanged = ActiveTreeViewItem == ImagesNavigationItem && _campaignPageModel?.Campaign != null && _campaignPageModel?.CampaignImages != null && _campaignPageModel.CampaignImages.Any(x => x.IsChanged);
            if (!informationIsChanged && !includeShopsIsChanged && !giftQuotasIsChanged && !imagesIsChanged)
            {
                return false;
            }

            AlertManager.ShowAlert(
                148,
                "HaveUnsavedChanges".Translate(),
                "SaveChanges".Translate(),
                new[]
                {
                    new AlertAction("Save".Translate(), (p) =>
                    {
                        // Save calls this action only after a successful save, so the target
                        // section opens only then.
                        Save(() =>
                        {
                            App.GetMainWindow().ShowSaveSuccessAnimation();
                            SetNavigation(treeViewItem);
                        });
                    }, true),
                    new AlertAction("DiscardChanges".Translate(), (p) =>
                    {
                            // Restores both shop lists from the UpToDate copies held by the
                            // section model, wrapping them in new collections, and clears the
                            // collection flag.
                            if (ActiveTreeViewItem == IncludedShopsNavigationItem || ActiveTreeViewItem == IncludedQrCodesNavigationItem)
                            {
                                var sectionModel = _campaignPageModel.CampaignIncludedShopsSectionModel;
                                sectionModel.NotIncludingShops = new ObservableCollection<ObservableShop>(sectionModel.UpToDateNotIncludedShops);
                                sectionModel.IncludingShops = new ObservableCollection<ObservableShop>(sectionModel.UpToDateIncludedShops);
                                sectionModel.IsCollectionChanged = false;
                            }

                            if (ActiveTreeViewItem == GiftQuotasNavigationItem)
                            {
                                // Unsaved quota gifts are dropped by replacing the list with an
                                // empty one.
                                _campaignPageModel.ObservableQuotaGifts = new List<ObservableQuotaGift>();
                            }

                            // Images and campaign fields are reverted whatever section is active.
                            // Clearing the flags after the revert makes CheckIsChangeData return
                            // false, so the following SetNavigation call goes through instead of
                            // showing this dialog again.
                            foreach (var item in _campaignPageModel.CampaignImages)
                            {
                                item.RevertChanges();
                                item.IsChanged = false;
                            }

                            _campaignPageModel.Campaign.RevertChanges();
                            _campaignPageModel.Campaign.IsChanged = false;

                            // if edit data with no save , then will set navigation item.
                            SetNavigation(treeViewItem);
                    }, true),
                    new AlertAction("Cancel".Translate(), (p) => { }, true)
                },
                500);
            return true;

        }

        /// <summary>
        /// Switches the detail pane to the section of the given item. Passing null or the current
        /// item does nothing. Every section except information and images needs a loaded campaign;
        /// without one the request is ignored and the active item stays as it was. This is async
        /// void, so callers do not wait for the shop data refresh to finish.
        /// </summary>
        public async void SetNavigation(TreeViewItem treeViewItem)
        {
            if (treeViewItem == null || treeViewItem == ActiveTreeViewItem)
            {
                return;
            }

            if (CheckIsChangeData(treeViewItem))
            {
                return;
            }

            if (treeViewItem == InformationNavigationItem)
            {
                ActiveTreeViewItem = ToVisible(this.DetailsPane, this.InformationPage, treeViewItem);
            }
            else if (treeViewItem == IncludedShopsNavigationItem)
            {
                if (_campaignPageModel?.Campaign != null)
                {
                    var viewData = (CampaignPageModel)this.DataContext;
                    // Each visit builds a new section model for the normal transaction type before
                    // the page refresh, replacing any model that the QR codes section left behind.
                    viewData.CampaignIncludedShopsSectionModel = new CampaignIncludedShopsSectionModel(viewData.Campaign, TransactionType.Normal);
                    await this.IncludedShopsPage.RefreshData(TransactionType.Normal);
                    ActiveTreeViewItem = ToVisible(this.DetailsPane, this.IncludedShopsPage, treeViewItem);
                    return;
                }
            }
            else if (treeViewItem == IncludedQrCodesNavigationItem)
            {
                if (_campaignPageModel?.Campaign != null)
                {
                    var viewData = (CampaignPageModel)this.DataContext;
                    // Same as the shops section but with the QR code transaction type. Both
                    // sections use the same IncludedShopsPage.
                    viewData.CampaignIncludedShopsSectionModel = new CampaignIncludedShopsSectionModel(viewData.Campaign, TransactionType.QrCode);
                    await this.IncludedShopsPage.RefreshData(TransactionType.QrCode);
                    ActiveTreeViewItem = ToVisible(this.DetailsPane, this.IncludedShopsPage, treeViewItem);
                    return;
                }
            }
            else if (treeViewItem == GiftQuotasNavigationItem)
            {
                if (_campaignPageModel?.Campaign != null)
                {
                    // Gift quotas and participation codes reload their data on every visit.
                    this.GiftQuotasPage.RefreshData();
                    ActiveTreeViewItem = ToVisible(this.DetailsPane, this.GiftQuotasPage, treeViewItem);
                    return;
                }
            }
            else if (treeViewItem == ParticipationCodesNavigationItem)
            {
                if (_campaignPageModel?.Campaign != null)
                {
                    this.ParticipationCodesPage.RefreshData();
                    ActiveTreeViewItem = ToVisible(this.DetailsPane, this.ParticipationCodesPage, treeViewItem);
                    return;
                }
            }
            else if (treeViewItem == ImagesNavigationItem)
            {
                // Images can be opened even when no campaign is loaded, unlike the sections above.
                this.ImagesPage.RefreshData();
                ActiveTreeViewItem = ToVisible(this.DetailsPane, this.ImagesPage, treeViewItem);
            }
        }

        /// <summary>
        /// Enables or disables every section link except information, which stays reachable in both
        /// states.
        /// </summary>
        public void ChangeNavigationLinksActiveness(bool isActive)
        {
            SetControlStatus(IncludedShopsNavigationItem, isActive);
            SetControlStatus(IncludedQrCodesNavigationItem, isActive);
            SetControlStatus(GiftQuotasNavigationItem, isActive);
            SetControlStatus(ParticipationCodesNavigationItem, isActive);
            SetControlStatus(ImagesNavigationItem, isActive);
        }

        /// <summary>
        /// Gets or sets IconText.
        /// </summary>
        public string IconText
        {
            // Always returns the save action text; any value assigned is ignored.
            get => PublicBase.ActionButtonTextSave;
            set { }
        }

        /// <summary>
        /// Shows a coupon preview for the campaign. It loads the campaign's gifts with stock; if
        /// the call fails or returns none, a warning appears and nothing else happens. Otherwise it
        /// builds a sample member and a sample point balance, renders the coupon for the first
        /// gift, and lets the user switch gifts and copy, save or print the rendered coupon.
        /// </summary>
        private async void OnClickPreviewCoupon(object obj)
        {
            var campaign = _campaignPageModel.Campaign;
            var giftResult = await ApolloServiceProxy.Gift.GetListWithStock(campaign.Id, ActivenessFilter.All);
            // A failed gift request is handled like an empty list.
            var gifts = giftResult.IsSuccessStatusCode ? giftResult.Result.Select(x => new ObservableGift(x)).ToList() : new List<ObservableGift>();
            if (!giftResult.IsSuccessStatusCode || gifts.Count == 0)
            {
                AlertManager.ShowAlert(
                    149,
                    "Warning".Translate(),
                    "NoGiftNoPreview".Translate(),
                    "Close".Translate(),
                    (p) => { },
                    true);
                return;
            }

            // The first gift is rendered first, matching the combo box's SelectedIndex of 0.
            var gift = gifts.FirstOrDefault();
            // City and county come from the current mall; the other member fields are sample
            // values.
            var sampleMember = new ObservableMember(new Models.Member
            {
                MobilePhone = "55598788??",
                Name = "Sample".Translate(),
                Surname = "Member".Translate(),
                Address = $"XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX ({"Sample".Translate()})",
                CityName = State.CurrentMallInfo.CityName,
                CountyName = State.CurrentMallInfo.CountyName,
                DistrictName = State.CurrentMallInfo.CountyName,
                Tags = new List<Models.Tag>()
            });
            // The sample card number is set only when the mall has a card prefix and the campaign
            // prints card numbers.
            if (!string.IsNullOrEmpty(State.CurrentMallInfo.CardPrefix) && campaign.ShowCardNumberOnCoupon)
            {
                sampleMember.CardNumber = "1212 2323 3434 4452";
            }

            // The sample birth date, today minus twenty years, is set only when the campaign
            // prints birth dates.
            if (campaign.ShowBirthdateOnCoupon)
            {
                sampleMember.BirthDate = DateTime.Now.AddYears(-20).Date;
            }

            // Sample balance of 890 points. CouponLayout deducts 550 from it, so the preview shows
            // 340 remaining.
            var sampleCampaignPoint = new ObservableCampaignPoint(new Models.CampaignPoint() { Type = campaign.Type, ShowPointDetailsWhenPrinting = campaign.ShowPointDetailsWhenPrinting, Points = 890 });
            var couponLayout = await CouponLayout(campaign, gift, sampleMember, sampleCampaignPoint);

            var screenPanel = new StackPanel();
            var giftComboBox = new ComboBox
            {
                ItemsSource = gifts,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Id",
                SelectedIndex = 0
            };
            screenPanel.Children.Add(
                new MaterialBox
                {
                    Header = "Gift".Translate(),
                    Content = giftComboBox
                });
            // Moves the layout's inner content into the dialog panel. The content takes the
            // layout's DataContext first and is then detached from the layout, because a WPF
            // element can have only one logical parent and adding it while still attached would
            // throw.
            var innerContent = (ContentControl)couponLayout.Content;
            innerContent.DataContext = couponLayout.DataContext;
            couponLayout.Content = null;
            screenPanel.Children.Add(innerContent);
            // Changing the gift replaces the panel's coupon with a new rendering. couponLayout and
            // gift are captured variables that get reassigned, so the dialog actions below act on
            // the latest coupon.
            giftComboBox.SelectionChanged += async (o, args) =>
            {
                var comboBox = (ComboBox)o;

                screenPanel.Children.Remove(innerContent);
                gift = (ObservableGift)comboBox.SelectedItem;
                couponLayout = await CouponLayout(campaign, gift, sampleMember, sampleCampaignPoint);
                innerContent = (ContentControl)couponLayout.Content;
                innerContent.DataContext = couponLayout.DataContext;
                couponLayout.Content = null;
                screenPanel.Children.Add(innerContent);
            };

            var actions = new List<AlertAction>()
            {
                new AlertAction(
                    "CopyToClipBoard".Translate(),
                    (AlertControl a) =>
                    {
                        // The file name is the campaign name, the gift name and the current time,
                        // passed through InvalidCharacterHelper. Only this clipboard action writes
                        // to the working directory and passes the extra true argument; the save
                        // action writes to the desktop path.
                        ElementToImageHelper.SaveToPng(couponLayout.BorderW, $"{Directory.GetCurrentDirectory()}\\{InvalidCharacterHelper.Replace($"{campaign.Name}-{gift.Name}-{DateTime.Now}")}", true);
                    }, true),
                new AlertAction(
                    "SaveImage".Translate(),
                    (AlertControl a) =>
                    {
                        ElementToImageHelper.SaveToPng(couponLayout.BorderW, $"{Constants.UserDesktopPath}{InvalidCharacterHelper.Replace($"{campaign.Name}-{gift.Name}-{DateTime.Now}")}");
                    }, true),
                new AlertAction(
                    "Print".Translate(),
                    (AlertControl a) =>
                    {
                        CouponPrintHelper.SendOutputToPrinter(couponLayout.BorderW);
                    }, true)
            };

            // The batch actions exist only when there is more than one gift to cycle through.
            if (gifts.Count > 1)
            {
                actions.Add(new AlertAction(
                    "SaveAll".Translate(),
                    async (AlertControl a) =>
                    {
                        foreach (var item in gifts)
                        {
                            // Selecting each gift fires the SelectionChanged handler, which
                            // rebuilds couponLayout asynchronously. The one second wait gives the
                            // handler time to finish before the border is saved, and gift.Name in
                            // the file name then refers to the new selection.
                            giftComboBox.SelectedValue = item.Id;
                            await Task.Delay(1000);
                            ElementToImageHelper.SaveToPng(couponLayout.BorderW, $"{Constants.UserDesktopPath}{InvalidCharacterHelper.Replace($"{campaign.Name}-{gift.Name}-{DateTime.Now}")}");
                        }
                    }, true));

                actions.Add(new AlertAction(
                    "PrintAll".Translate(),
                    async (AlertControl a) =>
                    {
                        foreach (var item in gifts)
                        {
                            // Same cycle as the save-all action, but each rebuilt coupon is sent
                            // to the printer.
                            giftComboBox.SelectedValue = item.Id;
                            await Task.Delay(1000);
                            CouponPrintHelper.SendOutputToPrinter(couponLayout.BorderW);
                        }
                    }, true));
            }

            actions.Add(new AlertAction(
                    "Close".Translate(),
                    (AlertControl a) => { }, true));

            AlertManager.ShowAlert(150, "PreviewCoupon".Translate(), screenPanel, actions, 500);
        }

        /// <summary>
        /// Builds the coupon layout for one gift from sample data: a fixed coupon number, one
        /// coupon, 550 points spent, and the remaining balance taken from campaignPoint (890 gives
        /// 340). The gift's own coupon terms replace the campaign terms when they are not empty.
        /// When the campaign has a coupon visual, its bytes are fetched and passed to the layout;
        /// otherwise null is passed.
        /// </summary>
        private static async Task<CouponLayout> CouponLayout(ObservableCampaign campaign, ObservableGift gift, ObservableMember sampleMember,
            ObservableCampaignPoint campaignPoint)
        {
            var couponData = new ObservableCouponData(new Models.CouponData()
            {
                CampaignName = campaign.Name,
                CouponHeader = campaign.CouponHeader,
                Terms = string.IsNullOrEmpty(gift.CouponTerms) ? campaign.Terms : gift.CouponTerms,
                Type = (CampaignType)campaign.Type,
                FooterImageURI = campaign.FooterImageURI,
                ShowPhoneNumberOnCoupon = campaign.ShowPhoneNumberOnCoupon,
                ShowCardNumberOnCoupon = campaign.ShowCardNumberOnCoupon,
                ShowBirthdateOnCoupon = campaign.ShowBirthdateOnCoupon,
                CouponVisualId = campaign.CouponVisualId,
                CouponCount = 1,
                CouponNumber = 98765,
                CreatedDateTime = DateTime.Now,
                Points = 550,
                RemainingPoints = campaignPoint.Points - 550,
                GiftId = gift.Id,
                GiftName = gift.Name,
                GiftCustomField1Title = gift.CustomField1Title,
                GiftCustomField1Value = gift.CustomField1Value,
                GiftCustomField2Title = gift.CustomField2Title,
                GiftCustomField2Value = gift.CustomField2Value,
                MemberMobilePhone = sampleMember.MobilePhone
            });

            var couponPrintObject = CouponPrintHelper.CouponPrintObject(sampleMember, couponData, campaignPoint, campaign);

            return couponData.CouponVisualId == null
                        ? new CouponLayout(couponPrintObject, null)
                        : new CouponLayout(couponPrintObject, (byte[])await ApolloServiceProxy.Content.GetBytes(couponData.CouponVisualId ?? 0));
        }

        /// <summary>
        /// Tree view click handler that passes the selected item to SetNavigation. It does nothing
        /// when the sender is not a TreeView or the sheet is a new campaign tab, so a new campaign
        /// stays on the information section.
        /// </summary>
        private void MouseLeftButtonUpNavigation(object sender, RoutedEventArgs e)
        {
            if (!(sender is TreeView sheetActions) || SheetId == Constants.CampaignNewTabIdentifier)
            {
                return;
            }

            var selectedNavigationSheets = sheetActions.SelectedItem as TreeViewItem;
            this.SetNavigation(selectedNavigationSheets);
        }

        /// <summary>
        /// Period choices without Daily. They are used when the gain type is Rational.
        /// </summary>
        private readonly IEnumerable<MultiLanguageDictionaryEntry> _periodTimeSourceWithOutDaily =
            Enum.GetValues(typeof(TimePeriod))
                .Cast<TimePeriod>()
                .Where(q => q != TimePeriod.Daily)
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        /// <summary>
        /// All period choices, used for gain types other than Rational.
        /// </summary>
        private readonly IEnumerable<MultiLanguageDictionaryEntry> _periodTimeSource =
            Enum.GetValues(typeof(TimePeriod))
                .Cast<TimePeriod>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        /// <summary>
        /// All campaign types, offered when the gift count sets no limit.
        /// </summary>
        private readonly IEnumerable<MultiLanguageDictionaryEntry> _campaignTypeSource =
            Enum.GetValues(typeof(CampaignType))
                .Cast<CampaignType>()
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        /// <summary>
        /// Campaign type choices with Points left out.
        /// </summary>
        private readonly IEnumerable<MultiLanguageDictionaryEntry> _campaignTypeSourceWithOutPoints =
            Enum.GetValues(typeof(CampaignType))
                .Cast<CampaignType>()
                .Where(q => q != CampaignType.Points)
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        /// <summary>
        /// Campaign type choices with Ranking left out.
        /// </summary>
        private readonly IEnumerable<MultiLanguageDictionaryEntry> _campaignTypeSourceWithOutRanking =
            Enum.GetValues(typeof(CampaignType))
                .Cast<CampaignType>()
                .Where(q => q != CampaignType.Ranking)
                .Select(x => new MultiLanguageDictionaryEntry(x.ToString(), (int)x));

        /// <summary>
        /// Shared constructor. The sheet id is taken before a null campaign is replaced by a
        /// default one, so a new campaign gets a null id here. InitializeComponent has to run
        /// before the navigation items are used. The links are disabled and the information section
        /// opens at once. The page model is loaded later through Dispatcher.BeginInvoke, so the
        /// constructor returns before any service call is made.
        /// </summary>
        private CampaignSheet(ObservableCampaign campaign, string sheetName)
        {
            this.SheetName = sheetName;
            this.SheetId = GenerateSheetId(campaign);
            campaign ??= CreateNewCampaign();
            InitializeComponent();
            ChangeNavigationLinksActiveness(false);
            // The page model is still null at this point, so CheckIsChangeData finds no changes
            // and the information section opens directly.
            this.SetNavigation(InformationNavigationItem);
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                await this.ViewModelInitializer(campaign);
                var giftResult = await ApolloServiceProxy.Gift.GetListWithStock(campaign.Id, ActivenessFilter.All);
                // count is null when the gift result is null. Both comparisons below are then
                // false, so all campaign types are offered.
                var count = giftResult.Result?.Count();
                // Points with more than one gift cannot switch away from Points. Any other type
                // with at least one gift cannot switch to Ranking.
                if (count > 1 && campaign.Type == (int)CampaignType.Points)
                {
                    this._campaignPageModel.CampaignTypeSource = _campaignTypeSourceWithOutPoints;
                }
                else if (count >= 1 && campaign.Type != (int)CampaignType.Points)
                {
                    this._campaignPageModel.CampaignTypeSource = _campaignTypeSourceWithOutRanking;
                }
                else
                {
                    this._campaignPageModel.CampaignTypeSource = _campaignTypeSource;
                }


                // completes event listeners after load ViewModel initializer .
                this.SetEventListeners();
                // The listeners above are attached only after ViewModelInitializer, because they
                // read the loaded page model. Section links are then enabled only for a saved
                // campaign, and the participation codes link follows the point gaining kind.
                ChangeNavigationLinksActiveness(SheetId != Constants.CampaignNewTabIdentifier);
                this.ParticipationCodeSetIsEnabled(_campaignPageModel.Campaign);
            }));
        }

        /// <summary>
        /// Clears the shop search string of the section model, if one exists, before saving.
        /// </summary>
        private void BeforeSave()
        {
            if (_campaignPageModel.CampaignIncludedShopsSectionModel != null)
            {
                _campaignPageModel.CampaignIncludedShopsSectionModel.SearchString = string.Empty;
            }
        }

        /// <summary>
        /// Entry point for the save button. After a successful save it plays the success animation
        /// and, if the gift quotas section is shown, reloads that section.
        /// </summary>
        public void OnSaveClick()
        {
            BeforeSave();
            Save(() =>
            {
                App.GetMainWindow().ShowSaveSuccessAnimation();
                if (ActiveTreeViewItem == GiftQuotasNavigationItem)
                {
                    GiftQuotasPage.RefreshData();
                }
            });
        }

        /// <summary>
        /// Default values for a new campaign: it starts now and ends seven days later, is a Gift
        /// campaign with Rational gain and no period, has a point cost of 100 and a minimum amount
        /// of 0, and gains points from receipts.
        /// </summary>
        private static ObservableCampaign CreateNewCampaign()
        {
            return new ObservableCampaign(new Models.Campaign
            {
                MallCode = State.CurrentMallInfo.Code,
                BeginDateTime = DateTime.Now,
                EndDateTime = DateTime.Now.AddDays(7),
                Type = (int)CampaignType.Gift,
                GainType = (int)PointGainType.Rational,
                Period = (int)TimePeriod.None,
                CalculateGainsInOnlyActivePeriod = false,
                PointCost = 100,
                MinimumAmount = 0,
                IsActive = true,
                Tags = new List<Models.Tag>(),
                RevokeTheCouponIsPrinted = true,
                CampaignPointLevels = new List<CampaignPointLevel>(),
                PointGainingKinds = (int)PointGainingKinds.Receipt
            });
        }

        /// <summary>
        /// Validates and saves the campaign, calling successAction only when the save succeeds. The
        /// checks run in order, and the first failure shows an alert and returns: still
        /// calculating, validation errors, a second Catalog campaign, begin after end, minimum
        /// above maximum. Two later steps may instead show a question whose buttons continue the
        /// save after this method has already returned.
        /// </summary>
        private async void Save(Action successAction)
        {
            var campaign = _campaignPageModel.Campaign;
            if (campaign == null)
            {
                return;
            }

            // A campaign that is being recalculated cannot be saved; only a toast appears.
            if (campaign.Calculating)
            {
                ToastNotifyManager.ShowToastInformationNotify("RecalculateIsProcessing".Translate());
                return;
            }

            if (campaign.HasErrors)
            {
                AlertManager.ShowAlert(
                     151,
                    "Warning".Translate(),
                    $"{"MissingOrIncorrectData".Translate()}\r\n{"FieldValidError".Translate()}",
                    "Ok".Translate(),
                    (p) => { },
                    true);
                return;
            }

            // Only one campaign with the Catalog integration may exist. The alert names the other
            // campaign that already holds it.
            if (campaign.Integration == (int)CampaignIntegration.Catalog)
            {
                var campaignResult = await ApolloServiceProxy.Campaign.GetList();
                // If the campaign list cannot be loaded, the save stops because the Catalog rule
                // cannot be checked.
                if (!campaignResult.IsSuccessStatusCode)
                {
                    AlertManager.ShowAlert(
                        152,
                        "AnErrorOccurred".Translate(),
                        "CampaignsCanNotBeLoaded".Translate(),
                        "Ok".Translate(),
                        (p) => { },
                        true);
                    return;
                }

                var campaigns = campaignResult.Result.ToList();
                // The current campaign is excluded by id, so saving the campaign that already
                // holds the Catalog integration again still passes.
                if (campaigns.Any(x => x.Integration == (int)CampaignIntegration.Catalog && x.Id != campaign.Id))
                {
                    AlertManager.ShowAlert(
                        152,
                        "Integration".Translate(),
                        "ExistCatalogCampaign".Translate() + " \n\n" + "CampaignName".Translate() + ": " + campaigns.First(x => x.Integration == (int)CampaignIntegration.Catalog && x.Id != campaign.Id).Name,
                        "Ok".Translate(),
                        (p) => { },
                        true);
                    return;
                }
            }

            // Only calendar dates are compared, so a begin and an end on the same day pass
            // whatever their times are.
            if (campaign.BeginDateTime.Date > campaign.EndDateTime.Date)
            {
                AlertManager.ShowAlert(
                    153,
                    "Warning".Translate(),
                    $"{"GreatStartDateError".Translate()}",
                    "Ok".Translate(),
                    (p) => { },
                    true);
                return;
            }

            // An empty maximum means there is no upper limit, and this check is skipped.
            if (campaign.MaximumAmount != null && campaign.MinimumAmount > campaign.MaximumAmount)
            {
                AlertManager.ShowAlert(
                    154,
                    "Warning".Translate(),
                    $"{"MinValueIsNotGreaterThan".Translate()}",
                    "Ok".Translate(),
                    (p) => { },
                    true);
                return;
            }

            // For an active Points campaign that ends after today, the member form must require
            // and show city, county and address. A field counts as missing when it is either not
            // required or not visible.
            if (campaign.EndDateTime.Date > DateTime.Now.Date && campaign.Type == (int)CampaignType.Points && campaign.IsActive)
            {
                var info = (await MallInformation.Get()).FieldSetting;
                
                bool cityNameHidden = !info.CityName_IsRequired || !info.CityName_IsVisible;
                bool addressHidden = !info.Address_IsRequired || !info.Address_IsVisible;
                bool countyNameHidden = !info.CountyName_IsRequired || !info.CountyName_IsVisible;
                
                // Guards the confirm action so that a repeated click does not update the settings
                // again.
                bool isClicked = false;
                if (cityNameHidden || addressHidden || countyNameHidden)
                {
                    AlertManager.ShowAlert(
                        155,
                        "Warning".Translate(),
                        $"{"CampaignRequiredFieldWarning".Translate()}"
                        + "\n"
                        + (cityNameHidden? "\n" + "CityName".Translate() : string.Empty)
                        + (countyNameHidden ? "\n" + "CountyName".Translate() : string.Empty)
                        + (addressHidden ? "\n" + "Address".Translate() : string.Empty),
                        "SaveAndContinue".Translate(),
                        "Close".Translate(),
                        async (p) =>
                        {
                            if (isClicked)
                            {
                                return;
                            }

                            isClicked = true;
                            // The confirm action makes all three fields required and visible in
                            // column 1, ordered after the country field: with a country order of
                            // 4, city becomes 5, county 6 and address 7. After storing the
                            // settings it starts the whole save again through OnSaveClick, which
                            // uses OnSaveClick's own success action rather than the one passed in
                            // here.
                            info.CityName_IsRequired = info.CityName_IsVisible = true;
                            info.CityName_Column = 1;
                            info.CityName_Order = info.CountryName_Order + 1;
                            info.CountyName_IsRequired = info.CountyName_IsVisible = true;
                            info.CountyName_Column = 1;
                            info.CountyName_Order = info.CityName_Order + 1;
                            info.Address_IsRequired = info.Address_IsVisible = true;
                            info.Address_Column = 1;
                            info.Address_Order = info.CountyName_Order + 1;
                            await ApolloServiceProxy.FieldSetting.Update(info);
                            OnSaveClick();
                        },
                        (n) => {},
                        true,
                        true);
                    // The save stops here whichever button is chosen; Close leaves the campaign
                    // unsaved.
                    return;
                }
            }

            // When the end date was edited, the campaign's multipliers, point quotas and quota
            // gifts are loaded. If any loaded list has an item whose end date differs, the user is
            // asked whether to move those end dates to the new one. Lists whose call failed are
            // ignored.
            if (campaign.ChangedProperties.Contains(nameof(campaign.EndDateTime)))
            {
                var multiplierRes = await ApolloServiceProxy.Multiplier.GetList(campaign.Id);
                var pointQuotaRes = await ApolloServiceProxy.PointQuota.GetList(campaign.Id);
                var quotaGiftRes = await ApolloServiceProxy.QuotaGift.GetList(campaign.Id);
                if (multiplierRes.IsSuccessStatusCode && multiplierRes.Result.Any(x => x.EndDate.Date != campaign.EndDateTime) ||
                    pointQuotaRes.IsSuccessStatusCode && pointQuotaRes.Result.Any(x => x.EndDate.Date != campaign.EndDateTime) ||
                    quotaGiftRes.IsSuccessStatusCode && quotaGiftRes.Result.Any(x => x.EndDateTime.Date != campaign.EndDateTime))
                {
                    AlertManager.ShowAlert(
                        156,
                        "Warning".Translate(),
                        "CampaignEndDateWarningMsg".Translate(),
                        "Yes".Translate(),
                        "No".Translate(),
                        async (p) =>
                        {
                            // Yes updates each differing item to the campaign end date, one call
                            // at a time, and then saves the campaign.
                            if (multiplierRes.IsSuccessStatusCode)
                            {
                                foreach (var item in multiplierRes.Result.Where(x => x.EndDate.Date != campaign.EndDateTime))
                                {
                                    item.EndDate = campaign.EndDateTime;
                                    await ApolloServiceProxy.Multiplier.Update(item);
                                }
                            }
                            
                            if (pointQuotaRes.IsSuccessStatusCode)
                            {
                                foreach (var item in pointQuotaRes.Result.Where(x => x.EndDate.Date != campaign.EndDateTime))
                                {
                                    item.EndDate = campaign.EndDateTime;
                                    await ApolloServiceProxy.PointQuota.Update(item);
                                }
                            }

                            if (quotaGiftRes.IsSuccessStatusCode)
                            {
                                foreach (var item in quotaGiftRes.Result.Where(x => x.EndDateTime.Date != campaign.EndDateTime))
                                {
                                    item.EndDateTime = campaign.EndDateTime;
                                    await ApolloServiceProxy.QuotaGift.Update(item);
                                }
                            }

                            if (await SaveInner())
                            {
                                successAction?.Invoke();
                            }
                        },
                        async (n) =>
                        {
                            // No saves the campaign and leaves the related end dates as they are.
                            if (await SaveInner())
                            {
                                successAction?.Invoke();
                            }
                        },
                        true,
                        true);
                    return;
                }
            }

            // Reached only when no question dialog was shown above.
            if (await SaveInner())
            {
                successAction?.Invoke();
            }
        }

        /// <summary>
        /// Runs the create or update call behind the loading indicator, which the finally block
        /// hides on every path, including exceptions. It returns true only when the campaign was
        /// stored.
        /// </summary>
        private async Task<bool> SaveInner()
        {
            App.GetMainWindow().ShowLoading();
            var campaign = _campaignPageModel.Campaign;
            // For every gain type other than Rational, the minimum amount is raised to at least the
            // point cost. For example, with a point cost of 100 and a minimum of 40, the minimum
            // becomes 100.
            campaign.MinimumAmount = campaign.MinimumAmount < campaign.PointCost && campaign.GainType != (int)PointGainType.Rational ? campaign.PointCost : campaign.MinimumAmount;
            try
            {
                // A new campaign is created, then its tab is closed and a sheet for the returned
                // campaign opens, which loads the campaign again and enables its section links. A
                // null result is reported as false, with no alert shown here.
                if (SheetId == Constants.CampaignNewTabIdentifier)
                {
                    var item = await this._campaignPageModel.OnSave();
                    if (item == null)
                    {
                        return false;
                    }

                    NavigationManager.GetActiveScreen().CloseSheet(Constants.CampaignNewTabIdentifier);
                    NavigationManager.SetActiveSheet<CampaignSheet>(new CampaignSheet(item));
                }
                else
                {
                    var isUpdated = await this._campaignPageModel.OnUpdate();
                    // A failed update shows an alert only while the sheet has unsaved changes;
                    // otherwise it returns false silently.
                    if (!isUpdated && this.IsDataDirty)
                    {
                        AlertManager.ShowAlert(
                            -1,
                            "Warning".Translate(),
                            $"{"AnErrorOccurred".Translate()} {"TryAgainLater".Translate()}",
                            "Ok".Translate(),
                            (p) => { },
                            true);
                        return false;
                    }

                    if (!isUpdated)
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
        /// Wires the page model to the campaign. Tag selection changes mark the campaign as
        /// changed, and campaign property changes update visibilities, choice lists and dependent
        /// fields. It needs the page model from ViewModelInitializer. The final RaisePropertyChange
        /// fires the handler once for type, gain type, period and the active period flag, so the
        /// first screen state matches the loaded campaign.
        /// </summary>
        public void SetEventListeners()
        {
            var context = this._campaignPageModel;
            var campaign = this._campaignPageModel.Campaign;
            context.SelectedTags.CollectionChanged += (s, e) => campaign.IsChanged = true;
            campaign.PropertyChanged += (s, e) =>
            {
                var data = Dictionaries.Instance;
                switch (e.PropertyName)
                {
                    case nameof(campaign.Type):
                        // A type change first hides the three type-specific options, then shows
                        // the ones the new type allows.
                        context.GiftsWillBeFreeVisibility = Visibility.Collapsed;
                        context.ShowRemainingGiftStockOnMemberCampaignDetailsVisibility = Visibility.Collapsed;
                        context.ResetAllThePointsWhenTheGiftIsGivenVisibility = Visibility.Collapsed;
                        if (campaign.Type != (int)CampaignType.Gift)
                        {
                            // Printing point details is allowed only for Gift. Any
                            // other type turns it off and disables the option.
                            this.InformationPage.ShowPointDetailsWhenPrinting.IsEnabled = context.Campaign.ShowPointDetailsWhenPrinting = false;
                        }

                        if (campaign.Type == (int)CampaignType.Lottery)
                        {
                            context.ShowRemainingGiftStockOnMemberCampaignDetailsVisibility = Visibility.Visible;
                            context.GiftsWillBeFreeVisibility = Visibility.Visible;
                        }
                        else
                        {
                            if (campaign.Type == (int)CampaignType.Gift)
                            {
                                context.ShowRemainingGiftStockOnMemberCampaignDetailsVisibility = Visibility.Visible;
                                context.ResetAllThePointsWhenTheGiftIsGivenVisibility = Visibility.Visible;
                                this.InformationPage.ShowPointDetailsWhenPrinting.IsEnabled = true;
                            }
                            else if (campaign.PointGainingKinds == PointGainingKinds.None)
                            {
                                // Types other than Lottery must have a point gaining kind, so None
                                // is replaced by Receipt.
                                campaign.PointGainingKinds = PointGainingKinds.Receipt;
                            }
                        }

                        // Display name of the type from the dictionary, used in the point cost
                        // title below.
                        var campaignType = data.CampaignType.FirstOrDefault(ct => (int)ct.Value == campaign.Type)?.Name;
                        //If SheetId is 'new', then ShowPhoneNumberOnCoupon is enabled for lottery related.
                        //else, if it not 'new', then ShowPhoneNumberOnCoupon is set it to campaign's ShowPhoneNumberOnCoupon property.
                        context.Campaign.ShowPhoneNumberOnCoupon = this.SheetId == Constants.CampaignNewTabIdentifier ? campaign.Type == (int)CampaignType.Points : campaign.ShowPhoneNumberOnCoupon;
                        if (campaign.Type != (int)CampaignType.Lottery)
                        {
                            if (campaign.PointGainingKinds == PointGainingKinds.None)
                            {
                                campaign.PointGainingKinds = PointGainingKinds.Receipt;
                            }

                            // Free gifts are cleared for every type except Lottery.
                            context.Campaign.GiftsWillBeFree = false;
                        }

                        context.NumberOfRanksToBeShownVisibility = campaign.Type == (int)CampaignType.Ranking ? Visibility.Visible : Visibility.Collapsed;
                        context.PromptForCouponVoidVisibility = campaign.Type == (int)CampaignType.Points ? Visibility.Visible : Visibility.Collapsed;
                        context.IsPointRankCampaign = campaign.Type == (int)CampaignType.Ranking;
                        context.MbShowCardNumberOnCouponIsEnabled = campaign.Type == (int)CampaignType.Points;
                        // For Points the translated lot ticket word is appended, and the result
                        // replaces the placeholder in the point cost title. For other types the
                        // name is followed by a trailing space.
                        campaignType = campaignType + " " + (campaign.Type == (int)CampaignType.Points ? "LotTicket".Translate() : string.Empty);
                        context.TitlePointCost = "RequiredSpendingToEarn".Translate().Replace(Constants.PlaceHolder, campaignType) ?? "";

                        break;
                    case nameof(campaign.GainType):
                        if (campaign.GainType == (int)PointGainType.Rational)
                        {
                            // With Rational, Daily is taken out of the period choices. The receipt
                            // availability box is hidden while the period is None.
                            this._campaignPageModel.PeriodTimeSource = this._periodTimeSourceWithOutDaily;
                            context.MboxPeriodVisibility = Visibility.Visible;
                            context.MboxReceiptAvailabilityVisibility = campaign.Period == (int)TimePeriod.None ? Visibility.Collapsed : Visibility.Visible;
                            // Receipt availability choices narrow to None and the current period.
                            context.ReceiptAvailabilities = data.ReceiptAvailability.Where(c => (int)c.Value == (int)TimePeriod.None || (int)c.Value == campaign.Period);
                        }
                        else
                        {
                            // Other gain types offer every period and every receipt availability.
                            this._campaignPageModel.PeriodTimeSource = this._periodTimeSource;
                            context.ReceiptAvailabilities = data.ReceiptAvailability;
                            // With any other gain type, a Daily receipt availability falls
                            // back to None.
                            context.SelectedReceiptAvailability = context.SelectedReceiptAvailability == (int)TimePeriod.Daily ? (int)TimePeriod.None : context.SelectedReceiptAvailability;
                            context.MboxPeriodVisibility = Visibility.Collapsed;
                            context.MboxReceiptAvailabilityVisibility = Visibility.Visible;
                        }

                        // Gain levels for a single receipt use the point level list instead of a
                        // single point cost.
                        if (campaign.GainType == (int)PointGainType.GainLevelsForSingleReceipt)
                        {
                            context.MboxPointCostVisibility = Visibility.Collapsed;
                            context.SpCampaignPointLevelVisibility = Visibility.Visible;
                        }
                        else
                        {
                            context.MboxPointCostVisibility = Visibility.Visible;
                            context.SpCampaignPointLevelVisibility = Visibility.Collapsed;
                        }

                        break;
                    case nameof(campaign.PointGainingKinds):
                        // A change of point gaining kind enables or disables the participation
                        // codes link.
                        ParticipationCodeSetIsEnabled(campaign);

                        break;
                    case "IsChanged":
                        // Copies the campaign's change flag into the sheet's dirty flag, which
                        // SaveInner reads when an update fails.
                        this.IsDataDirty = campaign.IsChanged;
                        break;
                    case nameof(campaign.Name):
                        // A new campaign keeps its placeholder tab title; a saved one shows its
                        // name in upper case, set through the dispatcher.
                        if (this.SheetId == Constants.CampaignNewTabIdentifier)
                        {
                            break;
                        }

                        this.Dispatcher.BeginInvoke(new Action(() => 
                            this.SheetName = campaign.Name?.ToUpper() ?? ""));

                        break;
                    case nameof(campaign.Period):
                        // With Rational gain the availability choices become OnePeriod and the
                        // current period. A previous None stays None, and any other selection
                        // moves to the first remaining choice in dictionary order. The box is
                        // hidden only for Rational gain with no period.
                        var previousReceiptAvailability = context.SelectedReceiptAvailability;
                        if (campaign.GainType == (int)PointGainType.Rational)
                        {
                            context.ReceiptAvailabilities = data.ReceiptAvailability.Where(c => (int)c.Value == (int)TimePeriod.OnePeriod || (int)c.Value == campaign.Period);
                            context.SelectedReceiptAvailability = previousReceiptAvailability != (int)TimePeriod.None ? (int)context.ReceiptAvailabilities.First().Value : (int)TimePeriod.None;
                        }

                        context.MboxReceiptAvailabilityVisibility = campaign.Period == (int)TimePeriod.None && campaign.GainType == (int)PointGainType.Rational ? Visibility.Collapsed : Visibility.Visible;
                        break;
                    case nameof(campaign.AreSelectedShopsIncluded):
                        // Titles and colours change only while the shops section is shown, because
                        // the section model is rebuilt for whichever of the two sections was
                        // opened last.
                        if (ActiveTreeViewItem != IncludedShopsNavigationItem)
                        {
                            break;
                        }

                        // Which list is titled as including or not including, and which colour
                        // each list gets, swap with the include flag.
                        if (!campaign.AreSelectedShopsIncluded)
                        {
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignLeftTitle = "IncludingShops".Translate();
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignRightTitle = "NotIncludingShops".Translate();
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignLeftBrushColor =
                                Application.Current.Resources["NotIncludedColorBrush"] as Brush;
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignRightBrushColor =
                                Application.Current.Resources["IncludedColorBrush"] as Brush;
                        }
                        else
                        {
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignLeftTitle = "NotIncludingShops".Translate();
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignRightTitle = "IncludingShops".Translate();
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignLeftBrushColor =
                                Application.Current.Resources["IncludedColorBrush"] as Brush;
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignRightBrushColor =
                                Application.Current.Resources["NotIncludedColorBrush"] as Brush;
                        }

                        break;
                    case nameof(campaign.AreSelectedQrCodesIncluded):
                        // Same as the shops case, for the QR codes section and its titles.
                        if (ActiveTreeViewItem != IncludedQrCodesNavigationItem)
                        {
                            break;
                        }

                        if (!campaign.AreSelectedQrCodesIncluded)
                        {
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignLeftTitle = "IncludingQrCodes".Translate();
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignRightTitle = "NotIncludingQrCodes".Translate();
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignLeftBrushColor =
                                Application.Current.Resources["NotIncludedColorBrush"] as Brush;
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignRightBrushColor =
                                Application.Current.Resources["IncludedColorBrush"] as Brush;
                        }
                        else
                        {
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignLeftTitle = "NotIncludingQrCodes".Translate();
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignRightTitle = "IncludingQrCodes".Translate();
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignLeftBrushColor =
                                Application.Current.Resources["IncludedColorBrush"] as Brush;
                            context.CampaignIncludedShopsSectionModel.IncludedCampaignRightBrushColor =
                                Application.Current.Resources["NotIncludedColorBrush"] as Brush;
                        }

                        break;
                }

                if (e.PropertyName == nameof(campaign.Type) ||
                    e.PropertyName == nameof(campaign.GainType) ||
                    e.PropertyName == nameof(campaign.Period) ||
                    e.PropertyName == nameof(campaign.CalculateGainsInOnlyActivePeriod))
                {
                    // Fractional points are offered only for Gift with Rational, and only
                    // when gains are counted in the active period or there is no period. Hiding
                    // the option also clears it.
                    if (campaign.Type == (int)CampaignType.Gift && campaign.GainType == (int)PointGainType.Rational &&
                        (campaign.CalculateGainsInOnlyActivePeriod == true || campaign.Period == (int)TimePeriod.None))
                    {
                        _campaignPageModel.CalculateWithFractionalPointsVisibility = Visibility.Visible;
                    }
                    else
                    {
                        _campaignPageModel.CalculateWithFractionalPointsVisibility = Visibility.Collapsed;
                        campaign.CalculateWithFractionalPoints = false;
                    }
                }
            };

            campaign.RaisePropertyChange(nameof(campaign.Type), nameof(campaign.GainType), nameof(campaign.Period), nameof(campaign.CalculateGainsInOnlyActivePeriod));
        }

        /// <summary>
        /// Loads the page model for the campaign. The campaign is fetched again by id, and the
        /// passed object is used when the call fails. Member filters and tags come from the
        /// service, and a failed call leaves the defaults in place. DataContext is set last, so the
        /// bindings and the shop sections, which read the page model from DataContext, see a fully
        /// built model.
        /// </summary>
        public async Task ViewModelInitializer(ObservableCampaign campaign)
        {
            var campaignResult = await ApolloServiceProxy.Campaign.GetById(campaign.Id);
            var observableCampaign = campaignResult.IsSuccessStatusCode ? new ObservableCampaign(campaignResult.Result) : campaign;

            // A campaign that is recalculating still opens; the toast only informs the user.
            if (observableCampaign.Calculating)
            {
                ToastNotifyManager.ShowToastInformationNotify("RecalculateIsProcessing".Translate());
            }

            this._campaignPageModel = new CampaignPageModel
            {
                Campaign = observableCampaign,
                IsEditable = SheetId == Constants.CampaignNewTabIdentifier || campaign.LastCouponNumber < 1 || State.CurrentUserTokenInfo.Level == UserLevel.Backoffice,
                CampaignSampleCalculationsViewModel = new CampaignSampleCalculationsViewModel(observableCampaign),
                ClickPreviewCouponCommand = new RelayCommand<object>(this.OnClickPreviewCoupon),
                SelectedReceiptAvailability = observableCampaign.CalculateGainsInOnlyActivePeriod ? observableCampaign.Period : (int)TimePeriod.None,
                MemberFilters = new List<Tuple<string, string>> { new Tuple<string, string>("PleaseChoose".Translate(), null) },
                Tags = new ObservableList<MultipleSelectionBoxItem>(),
                SelectedTags = new ObservableList<MultipleSelectionBoxItem>()
            };

            var memberFilterResult = await ApolloServiceProxy.MemberFilter.GetList();
            if (memberFilterResult.IsSuccessStatusCode)
            {
                foreach (var item in memberFilterResult.Result)
                {
                    this._campaignPageModel.MemberFilters.Add(new Tuple<string, string>(item.Name, item.Guid));
                }
            }

            var tagsResult = await ApolloServiceProxy.Tag.GetListByTo(TagTypes.Campaign.ToString());
            if (tagsResult.IsSuccessStatusCode)
            {
                // Tags are kept only when the tag list loads. Selected tags are built from the
                // campaign's own tags and stay empty when it has none.
                _campaignPageModel.Tags = new ObservableList<MultipleSelectionBoxItem>(tagsResult.Result.Select(x => new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
                if (observableCampaign.Tags.Any())
                {
                    _campaignPageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>(observableCampaign.Tags.Select(x => new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
                }
            }

            // The quota range starts at the campaign begin date and spans ten days: a begin on the
            // 1st gives an end on the 10th.
            _campaignPageModel.QuotaRangeStart = _campaignPageModel.Campaign.BeginDateTime;
            _campaignPageModel.QuotaRangeEnd = _campaignPageModel.Campaign.BeginDateTime.AddDays(9);
            this.DataContext = this._campaignPageModel;
        }

        /// <summary>
        /// The participation codes section is available only for the Code and Receipt | Code point
        /// gaining kinds. Otherwise it is disabled and drawn almost transparent.
        /// </summary>
        private void ParticipationCodeSetIsEnabled(ObservableCampaign campaign)
        {
            // The link is disabled first and enabled again only on an exact match, so any other
            // combination of kinds that contains Code leaves it disabled.
            ParticipationCodesNavigationItem.IsEnabled = false;
            ParticipationCodesNavigationItem.Opacity = 0.1;
            if (campaign.PointGainingKinds == PointGainingKinds.Code ||
                campaign.PointGainingKinds == (PointGainingKinds.Receipt | PointGainingKinds.Code))
            {
                ParticipationCodesNavigationItem.IsEnabled = true;
                ParticipationCodesNavigationItem.Opacity = 1;
            }
        }
    }
}
