/*
 * Drives the campaign part of a member page: it loads the member's campaign points and campaign
 * definitions, and when a campaign is selected it fills gifts, active and revoked coupons, codes,
 * manual gains, point history or a point ranking for it. It also carries out the staff actions on
 * those lists: giving a gift as a printed coupon, reprinting, previewing, revoking, adding manual
 * points or codes, recalculating gains and showing campaign conditions or print history. State is
 * shared through _memberPageModel, which RefreshData takes from DataContext and which every
 * handler then reads, so RefreshData must run before any handler. CampaignPointsLoader fills
 * _campaigns, and the selection handler picks _selectedCampaign from it; giving and printing read
 * both. Most actions end by calling RefreshData or CampaignPointsLoader, so the lists are rebuilt
 * from the service after each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ApolloServiceProxy;
using Apollo.Helpers;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using Apollo.Observables;
using Apollo.User_Controls;
using Models;
using Xceed.Wpf.Toolkit;
using Activeness = ApolloServiceProxy.ActivenessFilter;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public partial class MemberCampaignSection
    {
        /// <summary>
        /// View model shared by every loader and handler. It is taken from DataContext only in
        /// RefreshData and stays null until that first call.
        /// </summary>
        private MemberPageModel _memberPageModel;
        /// <summary>
        /// Server copy of the coupon being revoked. SelectedCouponRevoking sets it from GetByGiftId
        /// and uses it to file the revoke and print the revocation slip.
        /// </summary>
        private ObservableCoupon _selectedCoupon;
        /// <summary>
        /// Campaign definitions loaded next to the points, looked up by Id for underage rules, auto
        /// close and printing. Normally these are the active campaigns; in old-campaigns mode they
        /// are at most ten campaigns that have already ended.
        /// </summary>
        private List<Models.Campaign> _campaigns;
        /// <summary>
        /// Campaign that matches the selected point, set by Selector_OnSelectionChanged. It is null
        /// before the first selection, or when the id is not in _campaigns.
        /// </summary>
        private Models.Campaign _selectedCampaign;

        public MemberCampaignSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Entry point for a full reload. id is a campaign id to reselect after reloading; with
        /// null the first row is chosen. The method rebinds the model, clears the point and gift
        /// grids, builds the support menu for Turkish or English cultures and then hands off to
        /// CampaignPointsLoader.
        /// </summary>
        public async Task RefreshData(int? id = null)
        {
            // A direct cast, so a DataContext of another type throws here instead of leaving the
            // field null.
            _memberPageModel = (MemberPageModel) DataContext;
            ClearGrids();
            // Compares the neutral parent culture, so "tr-TR" and "en-GB" both match through "tr"
            // and "en". The menu holds three categories in the order Gifts, GivenCoupons,
            // ManualGains. TabControlMemberCampaign_SelectionChanged relies on that count and
            // order by index.
            if (State.CurrentCultureInfo.Parent.IetfLanguageTag.Equals("tr") ||
                State.CurrentCultureInfo.Parent.IetfLanguageTag.Equals("en"))
            {
                _memberPageModel.CampaignSectionSupportMenu = new ObservableCollection<SupportCategory>()
                {
                    new SupportCategory(LocalizationService.Globalization.Translate("Gifts"))
                    {
                        // Only the gifts category starts expanded. The tab handler later collapses
                        // all three and opens the one that matches the selected tab.
                        IsExpanded = true,
                        Subjects = new ObservableCollection<Subject>()
                        {
                            new Subject("Support_WhatShouldDoCannotSeeGains_Question"),
                            new Subject("Support_HowDoFixIncorrectReceiptEntryBeforeIssuingCoupon_Question"),
                            new Subject("Support_WhatShouldDoGiveGiftsOrGiveCouponButtonDoesNotAppear_Question"),
                            new Subject("Support_WhatShouldDoGainDoesNotYieldDespiteReceiptProcessing_Question"),
                            new Subject("Support_WhatShouldDoCannotPrintOutCoupon_Question")
                        }
                    },
                    new SupportCategory(LocalizationService.Globalization.Translate("GivenCoupons"))
                    {
                        Subjects = new ObservableCollection<Subject>()
                        {
                            new Subject("Support_WhatShouldDoSeeMyCampaignPointMinus_Question"),
                            new Subject("Support_HowDoFixIncorrectReceiptEntryAfterHaveCoupon_Question"),
                            new Subject("Support_HowDoRevokeCouponAndReceipt_Question"),
                            new Subject("Support_HowDoFixInformationInCouponIsAnError_Question"),
                            new Subject("Support_WhatShouldDoCannotGiveCouponBecauseOfRoll_Question"),
                        }
                    },
                    new SupportCategory(LocalizationService.Globalization.Translate("ManualGains"))
                    {
                        Subjects = new ObservableCollection<Subject>()
                        {
                            new Subject("Support_HowIsManualGainGiven_Question")
                        }
                    },
                };
            }
            else
            {
                // Other cultures get no support menu, so the tab handler finds fewer than three
                // items and does nothing.
                SupportSubjects.Visibility = Visibility.Collapsed;
            }

            await CampaignPointsLoader(id);
        }

        /// <summary>
        /// Loads the member's active coupons for one campaign, keyed by mobile phone and campaign
        /// id. The list view is passed to Function.Waiter along with the call.
        /// </summary>
        private async Task ActiveCouponsLoader(int campaignId)
        {
            var resultCoupon = await Function.Waiter(() => ApolloServiceProxy.Coupon.GetActiveList(
                _memberPageModel.Member.MobilePhone,
                campaignId), GivenCouponsListView);

            if (!resultCoupon.IsSuccessStatusCode)
            {
                // On failure the list is replaced with an empty one, so coupons of the previously
                // shown campaign do not remain.
                _memberPageModel.ActiveCoupons = Enumerable.Empty<ObservableCoupon>().ToList();
                return;
            }

            // Newest coupon first, by CreatedDateTime, before each is wrapped in an
            // ObservableCoupon.
            var coupons = resultCoupon.Result.OrderByDescending(x => x.CreatedDateTime).ToList();

            _memberPageModel.ActiveCoupons =
                coupons.Select(x => new ObservableCoupon(x))
                    .ToList();
        }

        /// <summary>
        /// Same pattern as ActiveCouponsLoader, for the campaign codes given to the member. Those
        /// are stored unwrapped as CampaignCodeView rows, and it is called only for code campaigns.
        /// </summary>
        private async Task UnUsedCampaignCodesLoader(int campaignId)
        {
            var resultCampaignCode = await Function.Waiter(() => ApolloServiceProxy.CampaignCode.GetList(campaignId,
                _memberPageModel.Member.MobilePhone), GivenCouponsListView);

            if (!resultCampaignCode.IsSuccessStatusCode)
            {
                _memberPageModel.MemberCampaignCodes = Enumerable.Empty<CampaignCodeView>().ToList();
                return;
            }

            var campaignCodes = resultCampaignCode.Result.OrderByDescending(x => x.CreatedDateTime).ToList();

            _memberPageModel.MemberCampaignCodes = campaignCodes;
        }

        /// <summary>
        /// Core loader. It fetches the member's campaign points and the campaign list, orders them,
        /// runs automatic lottery coupon giving when that flag is set, then selects a row and loads
        /// its detail lists. campId is the campaign to reselect when nothing is selected yet.
        /// </summary>
        private async Task CampaignPointsLoader(int? campId = null)
        {
            // The tab control stays hidden until the code knows there is at least one campaign
            // point to show. The extra points tab follows the mall sidebar setting.
            TabControlMemberCampaign.Visibility = Visibility.Collapsed;
            ExtraPointsTab.Visibility = State.CurrentMallInfo.MallSidebarSetting.ExtraPoint
                ? Visibility.Visible
                : Visibility.Collapsed;

            var cpResult = await Function.Waiter(() => ApolloServiceProxy.CampaignPoint.GetList(_memberPageModel.Member.MobilePhone,
                _memberPageModel.IsOldCampaignsCheck), CampaignPointsListView);
            // In old-campaigns mode all campaigns are requested, and the ended ones are filtered
            // locally below.
            var campResult = !_memberPageModel.IsOldCampaignsCheck
                ? await Function.Waiter(() => ApolloServiceProxy.Campaign.GetList(Activeness.OnlyActives),
                    CampaignPointsListView)
                : await Function.Waiter(() => ApolloServiceProxy.Campaign.GetList(Activeness.All),
                    CampaignPointsListView);

            // If either request fails, the points grid is emptied. A 404 on the points request
            // gets an information alert about no current campaign. Any other failure gets an error
            // with Retry, which reruns this method with the same campId.
            if (!cpResult.IsSuccessStatusCode || !campResult.IsSuccessStatusCode)
            {
                _memberPageModel.CampaignPoints = Enumerable.Empty<ObservableCampaignPoint>().ToList();
                if (cpResult.StatusCode == HttpStatusCode.NotFound)
                {
                    AlertManager.ShowAlert(303,

                        LocalizationService.Globalization.Translate("Information"),
                        LocalizationService.Globalization.Translate("ActualCampaignNotFound"),
                        LocalizationService.Globalization.Translate("Ok"),
                        ok => { });

                    return;
                }

                AlertManager.ShowAlert(214,
                    LocalizationService.Globalization.Translate("Error"),
                    LocalizationService.Globalization.Translate("CampaignsCanNotBeLoaded"),
                    LocalizationService.Globalization.Translate("Ok"),
                    LocalizationService.Globalization.Translate("Retry"),
                    ok => { },
                    async retry =>
                    {
                        await CampaignPointsLoader(campId);
                    });
                return;
            }

            // In normal mode, points with a VisibilityOrder come first, ascending, then the rest
            // by campaign name. For example, (null,"A"), (2,"B"), (1,"C") becomes C, B, A. In old
            // mode the server's order is kept.
            var campaignPoints = !_memberPageModel.IsOldCampaignsCheck
                ? cpResult.Result
                    .OrderBy(x => x.VisibilityOrder.HasValue ? 0 : 1)
                    .ThenBy(x => x.VisibilityOrder)
                    .ThenBy(x => x.CampaignName).ToList()
                : cpResult.Result.ToList();
            // Old mode keeps campaigns whose EndDateTime is before now, newest BeginDateTime first
            // with ties broken by higher Id, and at most 10 of them.
            _campaigns = !_memberPageModel.IsOldCampaignsCheck
                ? campResult.Result.ToList()
                : campResult.Result.Where(q => q.EndDateTime < DateTime.Now)
                    .OrderByDescending(x => x.BeginDateTime).ThenByDescending(x => x.Id).Take(10).ToList();

            _memberPageModel.CampaignPoints =
                campaignPoints
                    .Select(x => new ObservableCampaignPoint(x))
                    .ToList();

            // Names of lottery campaigns whose largest receivable gift is over 100. They are not
            // given automatically and are listed in one warning after the loop.
            var containsGreaterThen100Campaigns = new List<string>();
            var isAutoCloseSheet = false;
            // Automatic giving: each lottery point with Points above zero is processed. A minor is
            // skipped when the campaign forbids underage members. A gift is given only when
            // exactly one gift is receivable, with a count from 1 to 100.
            if (_memberPageModel.AutoPrintLotteryCoupons)
            {
                var lotteryCampaignPoints = _memberPageModel.CampaignPoints
                    .Where(x => x.Type == (int)CampaignType.Lottery && x.Points > 0).ToList();

                if (lotteryCampaignPoints.Any())
                {
                    foreach (var lotteryCampaign in lotteryCampaignPoints)
                    {
                        if (!_memberPageModel.Member.IsAdult())
                        {
                            // A campaign missing from _campaigns counts as allowed because of the
                            // ?? true.
                            var isAuthorized = _campaigns.FirstOrDefault(x => x.Id == lotteryCampaign.CampaignId)
                                ?.UnderageIsAllowed ?? true;
                            if (!isAuthorized) continue;
                        }

                        // Giving and ReceivableGiftLoader read the selected point from the model,
                        // so each lottery point is made the selected one before its gifts are
                        // loaded.
                        _memberPageModel.SelectedCampaignPoint = lotteryCampaign;
                        // Reads _selectedCampaign as set by the last list selection, not a lookup
                        // of the lottery campaign in this iteration.
                        if (_selectedCampaign?.AutoCloseMemberPageAfterCouponPrint == true) isAutoCloseSheet = true;

                        var receivableGifts =
                            await
                                ReceivableGiftLoader(_memberPageModel.SelectedCampaignPoint
                                    .CampaignId);

                        // ReceivableGiftLoader sorts by Receivable descending, so the first gift
                        // is the largest. With one gift of 5 it is given. With one gift of 150, or
                        // gifts [150, 3], the name is listed. With [50, 3] nothing happens.
                        if (receivableGifts.Any() && receivableGifts.Count == 1
                            && receivableGifts.FirstOrDefault()?.Receivable > 0
                            && receivableGifts.FirstOrDefault()?.Receivable <= 100)
                        {
                            await Giving(receivableGifts.FirstOrDefault());
                        }
                        else if (receivableGifts
                            .FirstOrDefault()
                            ?.Receivable > 100)
                        {
                            containsGreaterThen100Campaigns.Add(_memberPageModel.SelectedCampaignPoint
                                .CampaignName);
                        }
                    }

                    // The flag is cleared before the reload so the nested CampaignPointsLoader
                    // does not give coupons again. While it was set, Giving skipped its own
                    // refreshes, so this is the single refresh for the whole loop.
                    _memberPageModel.AutoPrintLotteryCoupons = false;
                    // This call runs this method again through RefreshData. Afterwards the current
                    // call continues below with its own campaignPoints list.
                    await RefreshData(_memberPageModel.SelectedCampaignPoint.CampaignId);

                    // The over-100 warning takes priority. The sheet is closed only when there is
                    // no warning and a processed campaign had AutoCloseMemberPageAfterCouponPrint.
                    if (containsGreaterThen100Campaigns.Any())
                    {
                        AlertManager.ShowAlert(215,
                            LocalizationService.Globalization.Translate("Warning"),
                            LocalizationService.Globalization.Translate("CouponCountWarningAuto") + "\n\n" +
                            string.Join("\n", containsGreaterThen100Campaigns), LocalizationService.Globalization.Translate("Ok"),
                            ok => { });
                    }
                    else if (isAutoCloseSheet)
                    {
                        NavigationManager.GetActiveScreen()
                            .CloseSheet(NavigationManager.GetActiveSheet());
                    }
                }
            }

            // With no campaign points the tab control stays collapsed and no detail list is
            // loaded.
            if (campaignPoints.Any())
            {
                TabControlMemberCampaign.Visibility = Visibility.Visible;
                if (_memberPageModel.SelectedCampaignPoint == null)
                {
                    // With no selection and no campId, the first row is selected and the method
                    // returns without loading gifts or coupons here.
                    if (!campId.HasValue)
                    {
                        CampaignPointsListView.SelectedIndex = 0;
                        return;
                    }
                    else
                    {
                        // FindIndex gives -1 when campId is not in the list, and Math.Max turns
                        // that into row 0. For example, a campId of 7 with no matching row selects
                        // the first campaign.
                        CampaignPointsListView.SelectedIndex = Math.Max(campaignPoints.FindIndex(x => x.CampaignId == campId), 0);
                    }
                }
            }

            if (_memberPageModel.SelectedCampaignPoint != null)
            {
                var campaignId = _memberPageModel.SelectedCampaignPoint.CampaignId;
                // The index found in campaignPoints is used as the ListView item index. This
                // assumes the view shows the items in the same order as that list.
                CampaignPointsListView.SelectedItem =
                    CampaignPointsListView.Items[campaignPoints.FindIndex(x => x.CampaignId == campaignId)];

                // Point-rank campaigns show only the ranking. Other campaigns load gifts, active
                // and revoked coupons, and codes for code campaigns, and leave the rank tab if it
                // was selected.
                if (!_memberPageModel.IsPointRankCampaign)
                {
                    await ReceivableGiftLoader(campaignId);
                    await ActiveCouponsLoader(campaignId);
                    await RevokedCouponsLoader(campaignId);
                    if (_memberPageModel.IsCodeCampaign)
                    {
                        await UnUsedCampaignCodesLoader(campaignId);
                    }

                    if (Equals(TabControlMemberCampaign.SelectedItem, PointRankTab))
                    {
                        TabControlMemberCampaign.SelectedIndex = 0;
                    }
                }
                else
                {
                    await PointRankLoader(campaignId);
                }
            }
        }

        /// <summary>
        /// Loads the campaign ranking for the member into PointRankList and derives YourRank and
        /// NeedPointsToFirst from it. The list is replaced with an empty collection first, so a
        /// failed request leaves it empty.
        /// </summary>
        private async Task PointRankLoader(int campaignId)
        {
            _memberPageModel.PointRankList = new ObservableCollection<ObservablePointRank>();
            var rankList = await Function.Waiter(() => Report.GetCampaignPoints(
                    campaignId,
                    null,
                    null,
                    30,
                    _memberPageModel.Member.MobilePhone),
                PointRankListView);
            if (rankList.IsSuccessStatusCode)
            {
                // Builds the rows as the first result, then a blank ReportMemberPoints, then the
                // remaining results. For example, [r1, r2, r3] becomes [r1, blank, r2, r3].
                var rankRows = new List<ReportMemberPoints>(rankList.Result.Take(1)) {new ReportMemberPoints()};
                foreach (var x in rankList.Result.Skip(1))
                {
                    rankRows.Add(x);
                }

                var pointRanks =
                    rankRows.Select(x => new ObservablePointRank(x, _memberPageModel.Member.MobilePhone));

                _memberPageModel.PointRankList = new ObservableCollection<ObservablePointRank>(pointRanks);
                // The row flagged IsSelf gives the member's rank. The flag is set by
                // ObservablePointRank from the mobile phone, and "-" is used when no row matches.
                _memberPageModel.YourRank = _memberPageModel.PointRankList.FirstOrDefault(x => x.IsSelf)?.Ranking ?? "-";

                if (_memberPageModel.YourRank != "1")
                {
                    int result;
                    // Points needed to lead: the first row's TotalPoints minus the member's own
                    // TotalPoints, plus one. The member's value is parsed from a string and
                    // becomes 0 if missing or not numeric. For example, a leader at 500 and self
                    // at "320" give 181. A null leader total makes the difference 0, giving 1.
                    _memberPageModel.NeedPointsToFirst =
                        (int) (rankRows.FirstOrDefault()?.TotalPoints -
                               (int.TryParse(_memberPageModel.PointRankList.FirstOrDefault(x => x.IsSelf)?.TotalPoints,
                                   out result)
                                   ? result
                                   : 0) ?? 0) + 1;
                }
                else
                {
                    _memberPageModel.NeedPointsToFirst = 0;
                }
            }

            // The rank tab is selected even when the ranking request failed.
            PointRankTab.IsSelected = true;
        }

        /// <summary>
        /// Clears only points and gifts. Coupon, code and revoked lists are cleared per selection
        /// in Selector_OnSelectionChanged.
        /// </summary>
        private void ClearGrids()
        {
            _memberPageModel.CampaignPoints = Enumerable.Empty<ObservableCampaignPoint>().ToList();
            _memberPageModel.ReceivableGifts = Enumerable.Empty<ObservableReceivableGift>().ToList();
        }

        /// <summary>
        /// Click handler for giving one receivable gift. The gift travels in the button's
        /// CommandParameter. Old-campaign mode and a minor on a campaign that forbids minors stop
        /// it. An inactive member only gets a warning, and the flow continues.
        /// </summary>
        private async void OnGetGift(object sender, RoutedEventArgs e)
        {
            if (_memberPageModel.IsOldCampaignsCheck)
            {
                AlertManager.ShowAlert(216,
                    LocalizationService.Globalization.Translate("Warning"),
                    LocalizationService.Globalization.Translate("NoGiftsOrCouponsCanBeGivenFromOldCampaigns"),
                    LocalizationService.Globalization.Translate("Ok"), p => { });

                return;
            }

            if (!_memberPageModel.Member.IsActive)
            {
                AlertManager.ShowAlert(217,
                    LocalizationService.Globalization.Translate("Warning"),
                    LocalizationService.Globalization.Translate("CouponErrorUserIsPasive"),
                    LocalizationService.Globalization.Translate("Ok"), p => { });
            }

            // Reads _selectedCampaign, which Selector_OnSelectionChanged must have set for the
            // current row.
            if (!_memberPageModel.Member.IsAdult() && !_selectedCampaign.UnderageIsAllowed)
            {
                AlertManager.ShowAlert(218,
                    LocalizationService.Globalization.Translate("Error"),
                    LocalizationService.Globalization.Translate("UnderageIsNotAllowed"),
                    LocalizationService.Globalization.Translate("Ok"), p => { });

                return;
            }

            var button = sender as Button;
            if (button == null) return;
            // The gift list is disabled so the same gift is not clicked twice while giving runs.
            // Giving, or the Cancel action below, turns it back on.
            ReceivableGiftsListView.IsEnabled = false;
            var receivableGift = (ObservableReceivableGift) button.CommandParameter;

            // A lottery gift with more than 100 receivable coupons needs confirmation first.
            // Cancel re-enables the list and closes the alert; Yes gives the gift and then closes
            // it.
            if (_memberPageModel.SelectedCampaignPoint?.Type == (int)CampaignType.Lottery &&
                receivableGift.Receivable > 100)
            {
                AlertManager.ShowAlert(219,
                    LocalizationService.Globalization.Translate("ConfirmationRequired"),
                    LocalizationService.Globalization.Translate("CouponCountWarning"),
                    LocalizationService.Globalization.Translate("Cancel"),
                    LocalizationService.Globalization.Translate("Yes"),
                    a =>
                    {
                        ReceivableGiftsListView.IsEnabled = true;
                        a.Close();
                    },
                    async x =>
                    {
                        await Giving(receivableGift);
                        x.Close();
                    });
            }
            else
            {
                await Giving(receivableGift);
            }
        }

        /// <summary>
        /// Issues one coupon for a gift through GiveGift. On success it records a print, prints
        /// when the gift needs print confirmation, and then closes the sheet or refreshes. It
        /// returns at once when no campaign point is selected.
        /// </summary>
        private async Task Giving(ObservableReceivableGift receivableGift)
        {
            var selectedCampaignPoint = _memberPageModel?.SelectedCampaignPoint;
            if (selectedCampaignPoint == null) return;
            try
            {
                var cpResult = await ApolloServiceProxy.Coupon.GiveGift(receivableGift.GiftId, _memberPageModel.Member.MobilePhone);
                // Only 400 and 500 get their own alerts. The 400 alert shows the server's error
                // text. Any other failure is handled silently by the IsSuccessStatusCode check
                // below.
                switch (cpResult.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        AlertManager.ShowAlert(220,
                            LocalizationService.Globalization.Translate("Error"),
                            cpResult.ResponseErrorMessage + Environment.NewLine + Environment.NewLine +
                            LocalizationService.Globalization.Translate("TryAgainLater"),
                            LocalizationService.Globalization.Translate("Ok"), p => { });
                        break;

                    case HttpStatusCode.InternalServerError:
                        AlertManager.ShowAlert(220,
                            LocalizationService.Globalization.Translate("Error"),
                            LocalizationService.Globalization.Translate("AnErrorOccurred") + Environment.NewLine +
                            Environment.NewLine + LocalizationService.Globalization.Translate("TryAgainLater"),
                            LocalizationService.Globalization.Translate("Ok"), p => { });
                        break;
                }

                if (cpResult.IsSuccessStatusCode == false)
                {
                    // During automatic lottery giving the refresh is skipped, because
                    // CampaignPointsLoader reloads once after its loop.
                    if (!_memberPageModel.AutoPrintLotteryCoupons)
                    {
                        await RefreshData(selectedCampaignPoint.CampaignId);
                    }

                    ReceivableGiftsListView.IsEnabled = true;
                    return;
                }

                var coupon = new ObservableCoupon(cpResult.Result);
                // A print record is created for every new coupon, before the printing check and
                // whether or not the coupon is actually printed.
                await ApolloServiceProxy.CouponPrint.Create(new Models.CouponPrint()
                {
                    CouponNumber = coupon.CouponNumber,
                    GiftId = coupon.GiftId
                });
                var campaign = _campaigns?.FirstOrDefault(x => x.Id == selectedCampaignPoint.CampaignId);
                // The gift is fetched again only to read CouponPrintingConfirmation, which decides
                // both printing and auto close.
                var giftResult = await ApolloServiceProxy.Gift.Get(receivableGift.GiftId);
                if (giftResult.Result.CouponPrintingConfirmation)
                {
                    await CouponPrintHelper.CouponPrint(coupon, _memberPageModel.Member,
                        selectedCampaignPoint, new ObservableCampaign(campaign));
                }


                // The sheet closes only in a manual give on a campaign flagged
                // AutoCloseMemberPageAfterCouponPrint, after a printed coupon. The list is
                // re-enabled before returning because the normal end of the method is skipped.
                if (!_memberPageModel.AutoPrintLotteryCoupons
                    && _selectedCampaign.AutoCloseMemberPageAfterCouponPrint
                    && giftResult.Result.CouponPrintingConfirmation)
                {
                    NavigationManager.GetActiveScreen()
                        .CloseSheet(NavigationManager.GetActiveSheet());
                    ReceivableGiftsListView.IsEnabled = true;
                    return;
                }

                if (!_memberPageModel.AutoPrintLotteryCoupons)
                {
                    await RefreshData(selectedCampaignPoint.CampaignId);
                }
            }
            catch (Exception exception)
            {
                // Context for the error report: user token, member, gift, selected point and
                // active screen, all serialized with ToJson.
                var extraData = new Dictionary<string, object>
                {
                    {"CurrentUserTokenInfo", State.CurrentUserTokenInfo.ToJson()},
                    {"ApolloMember", _memberPageModel.Member.ToJson()},
                    {"ReceivableGift", receivableGift.ToJson()},
                    {"SelectedCampaignPoint", selectedCampaignPoint.ToJson()},
                    {"ActiveScreen", NavigationManager.GetActiveScreen().ScreenName},
                };
                // The returned task is not awaited, so the handler goes on without waiting for the
                // report to be sent.
                RavenClientProxy.Sentry.CaptureExceptionAsync(exception, extraData, State.CurrentMallInfo.Code);
                return;
            }

            ReceivableGiftsListView.IsEnabled = true;
        }

        /// <summary>
        /// Reprints an existing coupon. CommandParameter holds the coupon number and Tag the gift
        /// id, both cast directly to int. It writes a new print record and then prints from a
        /// coupon built with only campaign id and number.
        /// </summary>
        private async void OnPrintAgainCoupon(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null) return;
            var couponNumber = (int) button.CommandParameter;
            var giftId = (int) button.Tag;

            // The selected point is read before the try so the catch block can report it. Nothing
            // is printed when it is null.
            var selectedCampaignPoint = _memberPageModel.SelectedCampaignPoint;
            try
            {
                if (selectedCampaignPoint != null)
                {
                    await ApolloServiceProxy.CouponPrint.Create(new Models.CouponPrint()
                    {
                        CouponNumber = couponNumber,
                        GiftId = giftId
                    });

                    var observableCoupon = new ObservableCoupon(new Models.Coupon
                    {
                        CampaignId = selectedCampaignPoint.CampaignId,
                        CouponNumber = couponNumber
                    });
                    var campaign = _campaigns?.FirstOrDefault(x => x.Id == selectedCampaignPoint.CampaignId);
                    await CouponPrintHelper.CouponPrint(observableCoupon, _memberPageModel.Member,
                        selectedCampaignPoint, new ObservableCampaign(campaign));
                }
            }
            catch (Exception exception)
            {
                var extraData = new Dictionary<string, object>
                {
                    {"CurrentUserTokenInfo", State.CurrentUserTokenInfo.ToJson()},
                    {"ApolloMember", _memberPageModel.Member.ToJson()},
                    {"GiftId", giftId},
                    {"SelectedCampaignPoint", selectedCampaignPoint.ToJson()},
                    {"ActiveScreen", NavigationManager.GetActiveScreen().ScreenName},
                };
                RavenClientProxy.Sentry.CaptureExceptionAsync(exception, extraData, State.CurrentMallInfo.Code);
            }
        }

        /// <summary>
        /// Opens the revoke dialog for the coupon bound to the button. The dialog shows the serial,
        /// an SMS notice when it applies, and a required description box. Confirming passes the
        /// typed description to SelectedCouponRevoking.
        /// </summary>
        private async void OnRevokeCoupon(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button button)) return;
            var coupon = (ObservableCoupon) button.DataContext;
            var sp = new StackPanel();
            var textBoxDescription = new TextBox()
            {
                AcceptsReturn = true,
                Height = 100
            };
            // A custom serial number is shown as it is. Otherwise the serial comes from
            // Lottery.FormatLotteryNumber using the coupon number and count.
            var serialNumber = string.IsNullOrWhiteSpace(coupon.CustomSerialNumber)
                ? Lottery.FormatLotteryNumber(coupon.CouponNumber, coupon.CouponCount)
                : coupon.CustomSerialNumber;
            sp.Children.Add(new TextBlock
            {
                Text = serialNumber + " " + LocalizationService.Globalization.Translate("xCouponWillBeCanceled") + " \n"
            });

            var templateResult = await ApolloServiceProxy.SmsTriggerTemplate.GetList(true);
            if (templateResult.IsSuccessStatusCode && templateResult.Result != null)
            {
                // The notice is added only when a revoking-coupon SMS template contains the
                // description placeholder, written as "@[" plus the RevokingDescription enum name
                // plus "]". A failed template request simply leaves the notice out.
                if (templateResult.Result.Any(x =>
                    x.TriggerTypeId == (int) SmsTriggerType.RevokingACoupon &&
                    x.TemplateContent.Contains(string.Format("@[{0}]", TriggerPlaceholder.RevokingDescription))))
                {
                    sp.Children.Add(new Label
                        {Content = LocalizationService.Globalization.Translate("SmsSendingAlertForDescription")});
                }
            }

            sp.Children.Add(textBoxDescription);

            AlertManager.ShowAlert(221,
                LocalizationService.Globalization.Translate("CouponWillBeCanceled"),
                sp,
                LocalizationService.Globalization.Translate("Cancel"),
                LocalizationService.Globalization.Translate("TheCouponRevoke"),
                ok => { },
                p =>
                {
                    SelectedCouponRevoking(coupon.CouponNumber, coupon.GiftId, textBoxDescription.Text);
                });
        }

        /// <summary>
        /// Loads the gifts the member can receive for one campaign and also returns them.
        /// CampaignPointsLoader uses the return value for automatic giving. The list is emptied
        /// first so old gifts do not show while loading.
        /// </summary>
        private async Task<IList<ObservableReceivableGift>> ReceivableGiftLoader(int campaignId)
        {
            _memberPageModel.ReceivableGifts = new List<ObservableReceivableGift>();

            var receivableGifts = await Function.Waiter(() =>
                ApolloServiceProxy.ReceivableGift.GetList(campaignId, _memberPageModel.Member.MobilePhone), ReceivableGiftsListView);

            // Sorted by Receivable, largest first. The automatic lottery logic reads only the
            // first entry, so it depends on this order. A failed request yields an empty list.
            _memberPageModel.ReceivableGifts = receivableGifts.IsSuccessStatusCode
                ? receivableGifts.Result
                    .Select(x => new ObservableReceivableGift(x))
                    .OrderByDescending(x => x.Receivable).ToList()
                : Enumerable.Empty<ObservableReceivableGift>().ToList();


            return _memberPageModel.ReceivableGifts;
        }

        /// <summary>
        /// Loads the manual point entries for the member and campaign, newest first. A failed
        /// request empties the list.
        /// </summary>
        private async Task ManualGainsLoader(int campaignId)
        {
            var manualGainsResult =
                await Function.Waiter(() => ApolloServiceProxy.ManualGain.Get(_memberPageModel.Member.MobilePhone, campaignId),
                    ManualGainsListView);

            if (!manualGainsResult.IsSuccessStatusCode)
            {
                _memberPageModel.ManualGains = Enumerable.Empty<ObservableManualGain>().ToList();
                return;
            }

            var manualGains = manualGainsResult.Result
                .Select(x => new ObservableManualGain(x))
                .OrderByDescending(x => x.CreatedDateTime).ToList();


            _memberPageModel.ManualGains = manualGains;
        }

        /// <summary>
        /// Loads the grouped point history only when its tab is visible.
        /// Selector_OnSelectionChanged makes it visible only in Omega view for monthly-member-point
        /// campaigns. Otherwise the list stays as the empty one set here.
        /// </summary>
        private async Task PointHistoryLoader(int campaignId)
        {
            _memberPageModel.PointHistoryPeriodGroupList = new List<PointHistoryPeriodGroup>();

            if (_memberPageModel.PointHistoryTabViewVisibility != Visibility.Visible) return;

            var historyResult =
                await Function.Waiter(
                    () => ApolloServiceProxy.CampaignPoint.GetPointHistory(campaignId, _memberPageModel.Member.MobilePhone),
                    PointHistoryItemControl);

            // A failed or null result returns early and leaves the empty list just assigned.
            if (!historyResult.IsSuccessStatusCode || historyResult.Result == null) return;

            _memberPageModel.PointHistoryPeriodGroupList = historyResult.Result.ToList();
        }

        /// <summary>
        /// Loads revoked coupons for the member and campaign, newest first. A failure gives an
        /// empty list.
        /// </summary>
        private async Task RevokedCouponsLoader(int campaignId)
        {
            var resultCoupon = await Function.Waiter(() => ApolloServiceProxy.Coupon.GetRevokedList(
                _memberPageModel.Member.MobilePhone,
                campaignId), RevokedCouponsListView);

            if (!resultCoupon.IsSuccessStatusCode)
            {
                _memberPageModel.RevokedCoupons = Enumerable.Empty<ObservableRevokedCoupon>().ToList();
                return;
            }

            var revokedCouponsList = resultCoupon.Result.Select(x => new ObservableRevokedCoupon(x))
                .OrderByDescending(x => x.CreatedDateTime).ToList();

            _memberPageModel.RevokedCoupons =
                revokedCouponsList;
        }

        /// <summary>
        /// Files the revocation once the dialog is confirmed. It is async void because it is
        /// started from an alert callback. A blank description stops it with a warning, and the
        /// coupon is re-read by number and gift id before revoking.
        /// </summary>
        private async void SelectedCouponRevoking(int couponNumber, int giftId, string desc)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(desc))
                {
                    AlertManager.ShowAlert(211,
                        LocalizationService.Globalization.Translate("Warning"),
                        LocalizationService.Globalization.Translate("EnterDescription"),
                        LocalizationService.Globalization.Translate("Ok"),
                        p => { });
                    return;
                }

                var couponResult = await ApolloServiceProxy.Coupon.GetByGiftId(couponNumber, giftId);

                // If the coupon cannot be re-read the method ends silently, before the list is
                // disabled.
                if (!couponResult.IsSuccessStatusCode) return;
                GivenCouponsListView.IsEnabled = false;
                _selectedCoupon = new ObservableCoupon(couponResult.Result);

                var ret = await ApolloServiceProxy.CouponRevoke.Create(new Models.CouponRevoke()
                {
                    Coupon = _selectedCoupon.Entity,
                    Description = desc
                });
                // On a failed revoke the user sees an error and the data is reloaded. The throw
                // then sends control into the catch block so the status code is reported with
                // context.
                if (!ret.IsSuccessStatusCode)
                {
                    AlertManager.ShowAlert(-1,
                        LocalizationService.Globalization.Translate("Error"),
                        LocalizationService.Globalization.Translate("AnErrorOccurred"),
                        LocalizationService.Globalization.Translate("Ok"), p => { });
                    await RefreshData();
                    throw new Exception($"Kupon iptal ederken oluşan hata. Response: {ret.StatusCode}");
                }

                // The revocation gets its own print record. The slip is then printed with the last
                // argument set to true, unlike the print in Giving.
                await ApolloServiceProxy.CouponPrint.Create(new Models.CouponPrint()
                {
                    CouponNumber = _selectedCoupon.CouponNumber,
                    GiftId = _selectedCoupon.GiftId
                });

                var selectedCampaignPoint = _memberPageModel.SelectedCampaignPoint;
                var campaign = _campaigns?.FirstOrDefault(x => x.Id == selectedCampaignPoint.CampaignId);
                await CouponPrintHelper.CouponPrint(_selectedCoupon, _memberPageModel.Member,
                    selectedCampaignPoint, new ObservableCampaign(campaign), true);
                // Reloads everything and reselects the campaign of the revoked coupon.
                await RefreshData(selectedCampaignPoint.CampaignId);
            }
            catch (Exception exception)
            {
                var extraData = new Dictionary<string, object>
                {
                    {"CurrentUserTokenInfo", State.CurrentUserTokenInfo.ToJson()},
                    {"ApolloMember", _memberPageModel.Member.ToJson()},
                    {"CouponNumber", couponNumber},
                    {"GiftId", giftId},
                    {"Description", desc},
                    {"ActiveScreen", NavigationManager.GetActiveScreen().ScreenName},
                };
                RavenClientProxy.Sentry.CaptureExceptionAsync(exception, extraData, State.CurrentMallInfo.Code);
                return;
            }

            GivenCouponsListView.IsEnabled = true;
        }

        /// <summary>
        /// Runs when the campaign row changes. It rebuilds the per-campaign state: permission
        /// flags, point history visibility, extra points, column widths, gifts and coupons or
        /// ranking, and manual gains. The points list is disabled for the whole run and re-enabled
        /// in finally, including after the early returns.
        /// </summary>
        private async void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                CampaignPointsListView.IsEnabled = false;
                // The previous campaign's lists are cleared and the history tab hidden first, so
                // stale rows never show under the new campaign.
                _memberPageModel.ReceivableGifts = new List<ObservableReceivableGift>();
                _memberPageModel.ActiveCoupons = new List<ObservableCoupon>();
                _memberPageModel.MemberCampaignCodes = new List<CampaignCodeView>();
                _memberPageModel.RevokedCoupons = new List<ObservableRevokedCoupon>();
                _memberPageModel.PointHistoryTabViewVisibility = Visibility.Collapsed;

                if (!(sender is ListView listView)) return;
                if (listView.SelectedItems.Count < 1) return;

                // The campaign comes from the model's SelectedCampaignPoint, not from the list's
                // selected item.
                var selectedPoint = _memberPageModel.SelectedCampaignPoint;
                if (selectedPoint == null) return;
                var campaignId = selectedPoint.CampaignId;

                // Both flags default to allowed, so an unknown campaign or missing _campaigns does
                // not block the member.
                _memberPageModel.UnderageIsAllowed = _memberPageModel.MallPersonalIsAllowed = true;
                if (_campaigns == null) return;
                _selectedCampaign = _campaigns.FirstOrDefault(x => x.Id == campaignId);
                if (_selectedCampaign != null)
                {
                    // Underage is allowed for adults or when the campaign permits it. Mall staff
                    // are allowed when the member is not staff (a null flag counts as not staff)
                    // or when the campaign permits it.
                    _memberPageModel.UnderageIsAllowed =
                        _memberPageModel.Member.IsAdult() || _selectedCampaign.UnderageIsAllowed;
                    _memberPageModel.MallPersonalIsAllowed = !_memberPageModel.Member.IsMallPersonnel.GetValueOrDefault() ||
                                                             _selectedCampaign.IsMallPersonelAllowed;
                    _memberPageModel.PointHistoryTabViewVisibility =
                        _memberPageModel.IsOmegaView && _selectedCampaign.PointCalculationType ==
                        (int) PointCalculationType.MonthlyMemberPoint
                            ? Visibility.Visible
                            : Visibility.Collapsed;
                }
                else
                {
                    // A point whose campaign is not in _campaigns gets an error with Retry. Retry
                    // reloads the points and reselects this campaign.
                    AlertManager.ShowAlert(214,
                        LocalizationService.Globalization.Translate("Error"),
                        LocalizationService.Globalization.Translate("CampaignsCanNotBeLoaded"),
                        LocalizationService.Globalization.Translate("Close"),
                        LocalizationService.Globalization.Translate("Retry"),
                        close => { },
                        async retry => { await CampaignPointsLoader(campaignId); });
                    return;
                }

                // Both optional columns start hidden at width 0 and are widened to 160 below only
                // when they apply.
                _memberPageModel.GiftAvailableCountGridViewColumnWidth = 0;
                _memberPageModel.CustomSerialNumberGridViewColumnWidth = 0;
                // The extra points result is used without a status check. A null list gives a
                // total of 0. Revoked entries are excluded. For example, 10, 5 and a revoked 7
                // total 15, and DefaultIfEmpty makes an empty list sum to 0.
                var extrasResult = await ApolloServiceProxy.Campaign.GetExtraPointsData(campaignId,
                    _memberPageModel.Member.MobilePhone);
                _memberPageModel.ExtraPointsDataList = extrasResult.Result;
                _memberPageModel.ExtraPointsDataTotal = _memberPageModel.ExtraPointsDataList
                    ?.Where(x => !x.IsRevoked)
                    .Select(x => x.Points)
                    .DefaultIfEmpty()
                    .Sum() ?? 0;

                // The remaining gift stock column applies only to Gift and Points campaigns that
                // enable it.
                if (_selectedCampaign?.Type == (int)CampaignType.Gift || _selectedCampaign?.Type == (int)CampaignType.Points)
                {
                    _memberPageModel.GiftAvailableCountGridViewColumnWidth = _selectedCampaign.ShowRemainingGiftStockOnMemberCampaignDetails ? 160 : 0;
                }

                if (!_memberPageModel.IsPointRankCampaign)
                {
                    await ReceivableGiftLoader(campaignId);
                    await ActiveCouponsLoader(campaignId);
                    await RevokedCouponsLoader(campaignId);
                    // The custom serial column is shown when any revoked coupon of this campaign
                    // has a custom serial number.
                    if (_memberPageModel.RevokedCoupons != null && _memberPageModel.RevokedCoupons.Any(q => !string.IsNullOrEmpty(q.CustomSerialNumber)))
                    {
                        _memberPageModel.CustomSerialNumberGridViewColumnWidth = 160;
                    }

                    if (_memberPageModel.IsCodeCampaign)
                    {
                        await UnUsedCampaignCodesLoader(campaignId);
                    }

                    if (Equals(TabControlMemberCampaign.SelectedItem, PointRankTab))
                    {
                        TabControlMemberCampaign.SelectedIndex = 0;
                    }
                }
                else
                {
                    await PointRankLoader(campaignId);
                }

                // Manual gains are hidden for lottery campaigns unless the user is an
                // Administrator, and for campaigns that gain points by Code or by Receipt.
                // Otherwise they are shown and loaded.
                if ((selectedPoint.Type == (int)CampaignType.Lottery && State.CurrentUserTokenInfo.Level != UserLevel.Administrator) ||
                    selectedPoint.PointGainingKinds == (int) PointGainingKinds.Code ||
                    selectedPoint.PointGainingKinds == (int) PointGainingKinds.Receipt)
                {
                    ManuelGainsTab.Visibility = Visibility.Collapsed;
                    GiveManuelGainsButton.Visibility = Visibility.Collapsed;
                    ManualGainsListView.Visibility = Visibility.Collapsed;
                }
                else
                {
                    ManuelGainsTab.Visibility = Visibility.Visible;
                    GiveManuelGainsButton.Visibility = Visibility.Visible;
                    ManualGainsListView.Visibility = Visibility.Visible;
                    await ManualGainsLoader(campaignId);
                }

                // If the manual gains tab is hidden, the first tab is selected so that the hidden
                // tab does not stay active.
                if (ManuelGainsTab.Visibility == Visibility.Collapsed)
                {
                    TabControlMemberCampaign.SelectedIndex = 0;
                }

                // Runs last because it depends on the PointHistoryTabViewVisibility value set
                // above.
                await PointHistoryLoader(campaignId);
            }
            finally
            {
                CampaignPointsListView.IsEnabled = true;
            }
        }

        /// <summary>
        /// Opens the clicked TextBlock's context menu on left click, placed at that TextBlock. It
        /// does nothing when the TextBlock has no menu.
        /// </summary>
        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var cm = ((TextBlock) sender).ContextMenu;
            if (cm == null) return;
            cm.PlacementTarget = (UIElement) sender;
            cm.IsOpen = true;
        }

        /// <summary>
        /// Starts gain recalculation from a campaign row's menu. It is allowed only for
        /// Administrators and only when the model has no unsaved changes. The menu item's
        /// DataContext is the campaign point, whose campaign is fetched and passed to
        /// RecalculateGains.
        /// </summary>
        private async void OnReCalculateGains(object sender, RoutedEventArgs e)
        {
            if (_memberPageModel.IsChanged || State.CurrentUserTokenInfo.Level != UserLevel.Administrator) return;

            var campaignId = ((ObservableCampaignPoint) ((MenuItem) sender).DataContext)?.CampaignId;
            if (!campaignId.HasValue) return;
            var campResult = await ApolloServiceProxy.Campaign.GetById(campaignId.Value);
            RecalculateGains(new ObservableCampaign(campResult.Result), _memberPageModel.Member.MobilePhone);
        }

        /// <summary>
        /// Re-reads DataContext on each access and gives null for another type, unlike
        /// _memberPageModel, which is fixed at RefreshData.
        /// </summary>
        private MemberPageModel Context
        {
            get { return DataContext as MemberPageModel; }
        }

        /// <summary>
        /// Opens the manual points dialog for the selected campaign, falling back to the first
        /// campaign point. Lottery campaigns are limited to Administrators. The dialog is bound to
        /// MemberManuelGainModel, whose Description is cleared first.
        /// </summary>
        private void OnGiveManualGainClick(object sender, RoutedEventArgs e)
        {
            if (_memberPageModel.SelectedCampaignPoint == null)
            {
                _memberPageModel.SelectedCampaignPoint = _memberPageModel.CampaignPoints[0];
            }

            if (_memberPageModel.SelectedCampaignPoint == null) return;
            if (_memberPageModel.SelectedCampaignPoint.Type == (int)CampaignType.Lottery && State.CurrentUserTokenInfo.Level != UserLevel.Administrator)
                return;

            Context.MemberManuelGainModel.Description = string.Empty;
            var stackPanel = new StackPanel
            {
                Margin = new Thickness(0),
                Orientation = Orientation.Vertical,
                DataContext = Context.MemberManuelGainModel
            };

            stackPanel.Children.Add(new Label
            {
                Content = LocalizationService.Globalization.Translate("Information") + ": " +
                          LocalizationService.Globalization.Translate("NegativePointInformation") + ". " +
                          LocalizationService.Globalization.Translate("Eg") + ": \"-10\"",
                Opacity = .2
            });

            stackPanel.Children.Add(new Label());

            var pointMaterialBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("Point")
            };
            pointMaterialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding
            {
                Path = new PropertyPath("Points")
            });
            stackPanel.Children.Add(pointMaterialBox);
            var astPoint = new TextBox
            {
                MaxLength = 9
            };
            pointMaterialBox.Content = astPoint;
            // Two-way binding pushes Points to the model on every keystroke. TargetNullValue shows
            // a null Points as empty text.
            astPoint.SetBinding(TextBox.TextProperty, new Binding("Points")
            {
                Mode = BindingMode.TwoWay,
                ConverterCulture =
                    System.Globalization.CultureInfo
                        .CurrentCulture,
                TargetNullValue = "",
                UpdateSourceTrigger =
                    UpdateSourceTrigger
                        .PropertyChanged
            });
            // Keeps only digits and a minus sign at the very start. The index refers to the
            // already filtered sequence. For example, " -1a2-3" trims to "-1a2-3", filters to
            // "-12-3", and keeps "-123". The caret is moved to the end because replacing Text
            // resets it.
            astPoint.TextChanged += (s, args) =>
            {
                if (!(s is TextBox textBox)) return;
                textBox.Text = new string(textBox.Text
                    .Trim()
                    .Where(c => char.IsDigit(c) || c == '-')
                    .Where((c, i) =>
                    {
                        if (c != '-') return true;
                        return i == 0;
                    })
                    .ToArray());
                textBox.CaretIndex = textBox.Text.Length;
                e.Handled = true;
            };

            var descriptionMaterialBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("Description")
            };
            descriptionMaterialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding
            {
                Path = new PropertyPath("Description")
            });
            stackPanel.Children.Add(descriptionMaterialBox);
            var astDescription = new AutoSelectTextBox()
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
                AcceptsReturn = true,
                Height = 68,
                MaxLength = 150
            };
            descriptionMaterialBox.Content = astDescription;
            astDescription.SetBinding(TextBox.TextProperty, new Binding("Description")
            {
                Mode = BindingMode.TwoWay,
                ConverterCulture =
                    System.Globalization.CultureInfo
                        .CurrentCulture,
                UpdateSourceTrigger =
                    UpdateSourceTrigger
                        .PropertyChanged
            });

            AlertManager.ShowAlert(222,
                LocalizationService.Globalization.Translate("GiveManualGains") + " ( " +
                _memberPageModel.SelectedCampaignPoint.CampaignName + " )",
                stackPanel,
                new[] { new AlertAction(LocalizationService.Globalization.Translate("Close"),
                    p => { },
                    true),
                new AlertAction(
                    LocalizationService.Globalization.Translate("GiveManualGains"),
                    async p =>
                    {
                        // A lone "-" passes the input filter but is not a number, so it is
                        // rejected before PointControl.
                        if (astPoint.Text == "-")
                        {
                            AlertManager.ShowAlert(170,
                                LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate(
                                    "MissingOrIncorrectData"),
                                LocalizationService.Globalization.Translate("Close"),
                                s => { });
                            return;
                        }

                        // On true, the entered points are cleared, the dialog is closed and the
                        // points are reloaded for the selected campaign.
                        if (await PointControl(p))
                        {
                            Context.MemberManuelGainModel.Points = null;
                            p.Close();
                            await CampaignPointsLoader(_memberPageModel.SelectedCampaignPoint.CampaignId);
                        }
                    }, false) });
        }

        /// <summary>
        /// Opens the dialog for giving a campaign code by hand, defaulting to the first campaign
        /// point. The code is read from the text box itself when the dialog is confirmed.
        /// </summary>
        private void OnGiveManualCodeClick(object sender, RoutedEventArgs e)
        {
            if (_memberPageModel.SelectedCampaignPoint == null)
            {
                _memberPageModel.SelectedCampaignPoint = _memberPageModel.CampaignPoints[0];
            }

            // Codes can be given only on campaigns that earn by code, or by receipt and code.
            if (!_memberPageModel.IsCodeCampaign)
            {
                return;
            }

            var stackPanel = new StackPanel
            {
                Margin = new Thickness(0),
                Orientation = Orientation.Vertical
            };

            stackPanel.Children.Add(new Label());

            var codeMaterialBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("Code")
            };
            stackPanel.Children.Add(codeMaterialBox);
            var astCode = new TextBox
            {
                MaxLength = 9
            };
            codeMaterialBox.Content = astCode;
            astCode.SetBinding(TextBox.TextProperty, new Binding("_Code")
            {
                Mode = BindingMode.TwoWay,
                ConverterCulture = System.Globalization.CultureInfo.CurrentCulture,
                TargetNullValue = "",
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            AlertManager.ShowAlert(223, LocalizationService.Globalization.Translate("GiveManualCode") + " ( " +
                                      _memberPageModel.SelectedCampaignPoint.CampaignName + " )",
                stackPanel,
                new[] { new AlertAction(LocalizationService.Globalization.Translate("Close"),
                    p => { },
                    true),
                new AlertAction(LocalizationService.Globalization.Translate("GiveManualCode"),
                    async p =>
                    {
                        var result = await ApolloServiceProxy.Member.SetCampaignCodeToMember(Context.Member.MobilePhone,
                            Context.SelectedCampaignPoint.CampaignId,
                            new Models.CampaignCode() {Code = astCode.Text});

                        // 200 closes the dialog and reloads. 409, 404 and 400 show a warning and
                        // leave the dialog open for another try. Any other status does nothing.
                        switch (result.StatusCode)
                        {
                            case HttpStatusCode.OK:
                                p.Close();
                                await CampaignPointsLoader(_memberPageModel.SelectedCampaignPoint.CampaignId);
                                break;
                            case HttpStatusCode.Conflict:
                                AlertManager.ShowAlert(224,
                                    LocalizationService.Globalization.Translate("Warning"),
                                    LocalizationService.Globalization.Translate("ConflictError"),
                                    LocalizationService.Globalization.Translate("Close"),
                                    s => { });
                                break;
                            case HttpStatusCode.NotFound:
                                AlertManager.ShowAlert(225,
                                    LocalizationService.Globalization.Translate("Warning"),
                                    LocalizationService.Globalization.Translate("InvalidCode"),
                                    LocalizationService.Globalization.Translate("Close"),
                                    s => { });
                                break;
                            case HttpStatusCode.BadRequest:
                                AlertManager.ShowAlert(-1,
                                    LocalizationService.Globalization.Translate("Warning"),
                                    LocalizationService.Globalization.Translate("AnErrorOccurred"),
                                    LocalizationService.Globalization.Translate("Close"),
                                    s => { });
                                break;
                        }
                    }, false) });
        }

        /// <summary>
        /// Saves a manual gain and reports success. Amounts of 100 or more need extra confirmation.
        /// For example, 150 asks first, while 40, -10 or null are saved directly. Any exception is
        /// reported to Sentry and the method returns false.
        /// </summary>
        private async Task<bool> PointControl(AlertControl alertControl)
        {
            const int controlPoint = 100;

            var result = false;
            bool setValue;


            try
            {
                if (_memberPageModel.SelectedCampaignPoint == null)
                {
                    AlertManager.ShowAlert(226,
                        LocalizationService.Globalization.Translate("Warning"),
                        LocalizationService.Globalization.Translate("CampaignsCanNotBeLoaded") + " " +
                        LocalizationService.Globalization.Translate("TryAgainLater"),
                        LocalizationService.Globalization.Translate("Ok"),
                        p => { });

                    // The throw sends control to the catch block, which reports it and returns
                    // false to the caller.
                    throw new Exception("_memberPageModel.SelectedCampaignPoint is null");
                }

                var points = Context.MemberManuelGainModel.Points;

                // For large amounts the method returns false right after showing the confirmation,
                // so the caller does not close or reload. The Give action then closes the manual
                // gain dialog, saves, shows success and reloads by itself.
                if (points >= controlPoint)
                {
                    AlertManager.ShowAlert(227,
                        LocalizationService.Globalization.Translate("Warning"),
                        LocalizationService.Globalization.Translate("PointWarning") + "\r\n" +
                        LocalizationService.Globalization.Translate("GiveAnyway"),
                        LocalizationService.Globalization.Translate("Cancel"),
                        LocalizationService.Globalization.Translate("Give"),
                        a =>
                        {
                            result = false;
                        },
                        async x =>
                        {
                            alertControl.Close();
                            result = await Context.MemberManuelGainModel.GiveManualGain();
                            if (result)
                            AlertManager.ShowAlert(228,
                                LocalizationService.Globalization.Translate("Successfully"),
                                LocalizationService.Globalization.Translate("SavingIsSuccessful"),
                                LocalizationService.Globalization.Translate("Ok"),
                                y => { });
                            await CampaignPointsLoader(_memberPageModel.SelectedCampaignPoint.CampaignId);
                            x.Close();
                        });
                    return result;
                }

                // Below the threshold the gain is saved at once. The result goes back to the
                // caller, which closes the dialog and reloads on true.
                setValue = await Context.MemberManuelGainModel.GiveManualGain();
                result = setValue;
                if (setValue)
                AlertManager.ShowAlert(228,
                    LocalizationService.Globalization.Translate("Successfully"),
                    LocalizationService.Globalization.Translate("SavingIsSuccessful"),
                    LocalizationService.Globalization.Translate("Ok"),
                    y => { });
                return result;
            }
            catch (Exception ex)
            {
                var extraData = new Dictionary<string, object>
                {
                    {"CurrentUserTokenInfo", State.CurrentUserTokenInfo.ToJson()},
                    {"ApolloMember", _memberPageModel.Member.ToJson()},
                    {"MemberManuelGainModel", Context.MemberManuelGainModel.ToJson()},
                    {"ActiveScreen", NavigationManager.GetActiveScreen().ScreenName},
                };
                RavenClientProxy.Sentry.CaptureExceptionAsync(ex, extraData, State.CurrentMallInfo.Code);
                return false;
            }
        }

        /// <summary>
        /// Shows a coupon preview from the menu item's CommandParameter, cast to int as the coupon
        /// number. Unlike a reprint, it creates no print record.
        /// </summary>
        private async void OnCouponPreview(object sender, RoutedEventArgs e)
        {
            var button = sender as MenuItem;
            if (button == null) return;

            var serialNumber = (int) button.CommandParameter;
            var selectedCampaignPoint = _memberPageModel.SelectedCampaignPoint;

            if (selectedCampaignPoint != null)
            {
                var observableCoupon = new ObservableCoupon(new Models.Coupon
                {
                    CampaignId = selectedCampaignPoint.CampaignId,
                    CouponNumber = serialNumber
                });
                var campaign = _campaigns?.FirstOrDefault(x => x.Id == selectedCampaignPoint.CampaignId);
                await CouponPrintHelper.CouponPreview(observableCoupon, _memberPageModel.Member,
                    selectedCampaignPoint, new ObservableCampaign(campaign));
            }
        }

        /// <summary>
        /// Shows who printed a coupon and when, newest first, in a two-column list. The coupon
        /// number comes from CommandParameter and the gift id from Tag. A failed request shows
        /// nothing.
        /// </summary>
        private async void OnPrintHistory(object sender, RoutedEventArgs e)
        {
            var button = sender as MenuItem;
            if (button == null) return;

            var couponNumber = (int) button.CommandParameter;
            var giftId = (int) button.Tag;
            var couponPrintListResult = await ApolloServiceProxy.CouponPrint.GetList(couponNumber, giftId);
            if (couponPrintListResult.IsSuccessStatusCode)
            {
                var stackPanel = new StackPanel();

                var gridView = new GridView();
                var listView = new ListView
                {
                    ItemsSource = couponPrintListResult.Result.OrderByDescending(x => x.CreatedDateTime),
                    View = gridView
                };

                var createdByColumn = new GridViewColumn
                {
                    Header = LocalizationService.Globalization.Translate("PrintedBy"),
                    DisplayMemberBinding = new Binding
                    {
                        Path = new PropertyPath("CreatedBy")
                    },
                    Width = 100
                };

                var createdDateTimeColumn = new GridViewColumn
                {
                    Header = LocalizationService.Globalization.Translate("PrintDateTime"),
                    DisplayMemberBinding = new Binding
                    {
                        Path = new PropertyPath("CreatedDateTime")
                    },
                    Width = 150
                };
                gridView.Columns.Add(createdByColumn);
                gridView.Columns.Add(createdDateTimeColumn);

                stackPanel.Children.Add(listView);

                AlertManager.ShowAlert(229,
                    LocalizationService.Globalization.Translate("PrintHistory"),
                    stackPanel,
                    LocalizationService.Globalization.Translate("Close"),
                    a =>
                    {
                    });
            }
        }

        /// <summary>
        /// Shows the recalculation dialog for one campaign. mobilePhone limits the request to a
        /// member, or null when called through the overload below. action runs after a job is
        /// started and its message is closed.
        /// </summary>
        internal void RecalculateGains(ObservableCampaign campaign, string mobilePhone, Action action = null)
        {
            var stackPanel = new StackPanel();

            DateTimePicker startDatePicker, endDatePicker;
            ComboBox allReceiptReCalculate;
            CheckBox extraPointsReCalculate;

            stackPanel.Children.Add(new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("StartDate"),
                Content = startDatePicker = new DateTimePicker
                {
                    AllowSpin = false,
                    TimePickerVisibility = Visibility.Visible,
                    TimePickerAllowSpin = false,
                    TextAlignment = TextAlignment.Left,
                    AutoCloseCalendar = true,
                    ShowButtonSpinner = false,
                    FormatString =
                        State.CurrentCultureInfo.DateTimeFormat.ShortDatePattern + " HH:mm",
                    Format = DateTimeFormat.Custom
                }
            });
            // Only the end date is limited to the campaign's begin and end. The start picker has
            // no bounds.
            stackPanel.Children.Add(new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("EndDate"),
                Content = endDatePicker = new DateTimePicker
                {
                    Minimum = campaign.BeginDateTime,
                    Maximum = campaign.EndDateTime,
                    Format = DateTimeFormat.Custom,
                    ShowButtonSpinner = false,
                    AutoCloseCalendar = true,
                    AllowSpin = false,
                    TextAlignment = TextAlignment.Left,
                    FormatString = State.CurrentCultureInfo.DateTimeFormat.ShortDatePattern + " HH:mm",
                    TimePickerAllowSpin = false
                }
            });
            // Index 0 is Yes. The request sends true for all-receipt recalculation exactly when
            // index 0 is selected.
            stackPanel.Children.Add(new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("AllReceiptReCalculate"),
                Content = allReceiptReCalculate = new ComboBox()
                {
                    Items =
                    {
                        new ComboBoxItem() {Content = LocalizationService.Globalization.Translate("Yes")},
                        new ComboBoxItem() {Content = LocalizationService.Globalization.Translate("No")}
                    },
                    SelectedIndex = 0
                }
            });

            stackPanel.Children.Add(new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("ExtraPointsReCalculate"),
                Content = extraPointsReCalculate = new CheckBox
                {
                }
            });

            // Ticking extra points locks both dates to the full campaign range. Unticking clears
            // them and makes them editable again.
            extraPointsReCalculate.Click += (sender, args) =>
            {
                var isChecked = (sender as CheckBox)?.IsChecked;
                if (isChecked.GetValueOrDefault())
                {
                    startDatePicker.IsEnabled = endDatePicker.IsEnabled = false;
                    startDatePicker.Value = campaign.BeginDateTime;
                    endDatePicker.Value = campaign.EndDateTime;
                }
                else
                {
                    startDatePicker.IsEnabled = endDatePicker.IsEnabled = true;
                    startDatePicker.Value = endDatePicker.Value = null;
                }
            };


            // Declared outside the callback so the catch block can include them in its report.
            // They keep default values unless Calculate has set them.
            DateTime startDate = default, endDate = default;

            try
            {
                AlertManager.ShowAlert(230,
                    LocalizationService.Globalization.Translate("ReCalculateGains"),
                    stackPanel,
                    LocalizationService.Globalization.Translate("Cancel"),
                    LocalizationService.Globalization.Translate("Calculate"),
                    a => { },
                    async a =>
                    {
                        // Empty pickers fall back to the campaign's own begin and end.
                        startDate = startDatePicker.Value ?? campaign.BeginDateTime;
                        endDate = endDatePicker.Value ?? campaign.EndDateTime;

                        var rcgResult = await ApolloServiceProxy.ReceiptCampaignGain.ReCalculate(campaign.Id,
                            mobilePhone,
                            startDate,
                            endDate,
                            allReceiptReCalculate.SelectedIndex == 0,
                            extraPointsReCalculate.IsChecked.GetValueOrDefault());
                        // 202 means a job was queued, and its id is shown. 406 means the campaign
                        // cannot be recalculated. 208 means a recalculation is already running.
                        // Any other status shows a generic failure.
                        if (rcgResult.StatusCode == HttpStatusCode.Accepted)
                        {
                            AlertManager.ShowAlert(231,
                                LocalizationService.Globalization.Translate("JobId") + ": #" + rcgResult.Result,
                                LocalizationService.Globalization.Translate("RecalculateIsStarted"),
                                LocalizationService.Globalization.Translate("Close"),
                                async s =>
                                {
                                    // With no phone there is no member page to refresh, so only
                                    // action runs.
                                    if (!string.IsNullOrEmpty(mobilePhone))
                                    {
                                        await RefreshData(campaign.Id);
                                    }

                                    action?.Invoke();
                                });
                        }
                        else if (rcgResult.StatusCode == HttpStatusCode.NotAcceptable)
                        {
                            AlertManager.ShowAlert(0,
                                LocalizationService.Globalization.Translate("Error"),
                                LocalizationService.Globalization.Translate(
                                    "TheCampaignDoesNotSupportForRecalculate"),
                                LocalizationService.Globalization.Translate("Close"),
                                s => { });
                        }
                        else if (rcgResult.StatusCode == HttpStatusCode.AlreadyReported)
                        {
                            AlertManager.ShowAlert(119,
                                LocalizationService.Globalization.Translate("Information"),
                                LocalizationService.Globalization.Translate("ProgressAlreadyExists"),
                                LocalizationService.Globalization.Translate("Close"),
                                p => { });
                        }
                        else
                        {
                            AlertManager.ShowAlert(138,
                                LocalizationService.Globalization.Translate("Error"),
                                LocalizationService.Globalization.Translate("UnableToProcess"),
                                LocalizationService.Globalization.Translate("Close"),
                                s => { });
                        }
                    });
            }
            catch (Exception exception)
            {
                var extraData = new Dictionary<string, object>
                {
                    ["CurrentUserTokenInfo"] = State.CurrentUserTokenInfo.ToJson(),
                    ["ApolloMember"] = _memberPageModel.Member.ToJson(),
                    ["CampaignId"] = campaign.Id,
                    ["MobilePhone"] = mobilePhone,
                    ["StartDate"] = startDate,
                    ["EndDate"] = endDate,
                    ["AllReceiptReCalculate.SelectedIndex"] = allReceiptReCalculate.SelectedIndex,
                    ["MobilePhone"] = mobilePhone,
                    ["ActiveScreen"] = NavigationManager.GetActiveScreen().ScreenName,
                };
                RavenClientProxy.Sentry.CaptureException(exception, extraData, State.CurrentMallInfo.Code);
            }
        }

        /// <summary>
        /// Overload without a member, so the recalculation covers the whole campaign and no member
        /// data is refreshed afterwards.
        /// </summary>
        internal void RecalculateGains(ObservableCampaign campaign, Action action)
        {
            RecalculateGains(campaign, null, action);
        }

        /// <summary>
        /// Toggling old campaigns has the model run GetCampaignsPoint, then reloads without a
        /// campaign id, so the first row is chosen.
        /// </summary>
        private async void GetOldCampaignsCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            _memberPageModel.GetCampaignsPoint(_memberPageModel.IsOldCampaignsCheck);
            await CampaignPointsLoader();
        }

        /// <summary>
        /// Prints the points slip for the campaign in the clicked row, after first making that row
        /// the model's selected point.
        /// </summary>
        private void PointPrintOnClick(object sender, RoutedEventArgs e)
        {
            var mi = (MenuItem) sender;
            var campaignId = ((ObservableCampaignPoint) mi.DataContext).CampaignId;

            _memberPageModel.SelectedCampaignPoint =
                _memberPageModel.CampaignPoints.FirstOrDefault(x => x.CampaignId == campaignId);
            PointPrinterHelper.Print(_memberPageModel.Member, _memberPageModel.SelectedCampaignPoint!);
        }

        /// <summary>
        /// Shows a campaign's conditions in a dialog: dates, remaining days, localized type names
        /// and the allowance flags, all read-only. A second tab with the coupon terms is added only
        /// when terms exist.
        /// </summary>
        private async void CampaignConditionsOnClick(object sender, RoutedEventArgs e)
        {
            var mi = (MenuItem) sender;
            var campaignId = ((ObservableCampaignPoint) mi.DataContext).CampaignId;
            var campResult = await ApolloServiceProxy.Campaign.GetById(campaignId);
            var campaign = campResult.Result;

            var items = new CustomModelContentItem[]
            {
                new CustomModelContentItem(
                    "BeginDateTime",
                    CustomModelContentItemType.Label,
                    campaign.BeginDateTime.ToShortDateString(),
                    null,
                    (int) ContentItemIntent.Readonly),
                new CustomModelContentItem(
                    "EndDateTime",
                    CustomModelContentItemType.Label,
                    campaign.EndDateTime.ToShortDateString(),
                    null,
                    (int) ContentItemIntent.Readonly),
                new CustomModelContentItem(
                    "RemainingDays",
                    CustomModelContentItemType.Label,
                    campaign.EndDateTime.Subtract(DateTime.Today).Days,
                    null,
                    (int) ContentItemIntent.Readonly),
                new CustomModelContentItem(
                    "Type",
                    CustomModelContentItemType.Label,
                    LocalizationService.Globalization.Translate(((CampaignType) campaign.Type).ToString()),
                    null,
                    (int) ContentItemIntent.Readonly),
                new CustomModelContentItem(
                    "PointCalculationType",
                    CustomModelContentItemType.Label,
                    LocalizationService.Globalization.Translate(((PointCalculationType) campaign.PointCalculationType)
                        .ToString()),
                    null,
                    (int) ContentItemIntent.Readonly),
                new CustomModelContentItem(
                    "GainType",
                    CustomModelContentItemType.Label,
                    LocalizationService.Globalization.Translate(((PointGainType) campaign.GainType).ToString()),
                    null,
                    (int) ContentItemIntent.Readonly),
                new CustomModelContentItem(
                    "IsMallPersonelAllowed",
                    CustomModelContentItemType.Label,
                    LocalizationService.Globalization.Translate(campaign.IsMallPersonelAllowed ? "Yes" : "No"),
                    null,
                    (int) ContentItemIntent.Readonly),
                new CustomModelContentItem(
                    "UnderageIsAllowed",
                    CustomModelContentItemType.Label,
                    LocalizationService.Globalization.Translate(campaign.UnderageIsAllowed ? "Yes" : "No"),
                    null,
                    (int) ContentItemIntent.Readonly)
            };

            var infoStackPanel = CustomModalContentFactory<object>.Create(null!, items);

            var pageTabView = new PageTabView();
            pageTabView.Tabs.Add(new PageTabViewItem
            {
                Title = LocalizationService.Globalization.Translate("CampaignConditions"),
                Content = infoStackPanel
            });

            if (!string.IsNullOrEmpty(campaign.Terms))
            {
                var termStackPanel = new FlowDocumentScrollViewer
                {
                    Document = new FlowDocument(new Paragraph(new Run(campaign.Terms))),
                    MaxHeight = 400
                };

                pageTabView.Tabs.Add(new PageTabViewItem
                {
                    Title = LocalizationService.Globalization.Translate("CouponTerms"),
                    Content = termStackPanel
                });
            }


            AlertManager.ShowAlert(0,
                campaign.Name,
                pageTabView,
                LocalizationService.Globalization.Translate("Close"),
                close => { });
        }

        /// <summary>
        /// Keeps the support menu in step with the tabs: all three categories are collapsed, then
        /// the one matching the selected tab is expanded. The indices 0, 1 and 2 follow the order
        /// built in RefreshData; any other tab leaves all three collapsed.
        /// </summary>
        private void TabControlMemberCampaign_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is TabControl tabs)) return;
            // Without exactly three items, as in cultures where RefreshData built no menu, the
            // indices below would not match, so the method returns.
            if (SupportTreeView.Items.Count != 3) return;
            foreach (SupportCategory item in SupportTreeView.Items)
            {
                item.IsExpanded = false;

            }

            if (Equals(tabs.SelectedItem, GiftsTab))
            {
                var giftsItem = SupportTreeView.Items[0] as SupportCategory;
                if (giftsItem != null)
                    giftsItem.IsExpanded = true;
            }
            else if (Equals(tabs.SelectedItem, GivenCouponsTab))
            {
                var givenCouponsItem = SupportTreeView.Items[1] as SupportCategory;
                if (givenCouponsItem != null)
                    givenCouponsItem.IsExpanded = true;
            }
            else if (Equals(tabs.SelectedItem, ManuelGainsTab))
            {
                var manuelGainsItem = SupportTreeView.Items[2] as SupportCategory;
                if (manuelGainsItem != null)
                    manuelGainsItem.IsExpanded = true;
            }
        }

        /// <summary>
        /// Shows a point history entry's description as a numbered read-only list. The entry comes
        /// from the TextBlock's Tag. The number prefix keeps dictionary keys unique even for
        /// repeated lines; for example, "a\nb" becomes "1. a" and "2. b".
        /// </summary>
        private void PointHistoryDetailButton_OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBlock tb)
            {
                Dictionary<string, object> list = (tb.Tag as PointHistory).Description.Split('\n')
                    .Select((x, i) => new { x, i })
                    .ToDictionary(x => $"{x.i + 1}. {x.x}", s => (object)s);

                var items = new CustomModelContentItem[]
                {
                    new CustomModelContentItem(
                        "Description",
                        CustomModelContentItemType.ListBox,
                        null,
                        list,
                        (int) ContentItemIntent.Readonly),
                };

                var stackPanel = CustomModalContentFactory<PointHistory>.Create(new PointHistory(), items);
                AlertManager.ShowAlert(0,
                    LocalizationService.Globalization.Translate("Information"),
                    stackPanel,
                    LocalizationService.Globalization.Translate("Ok"),
                    ok => { });
            }
        }
    }
}
