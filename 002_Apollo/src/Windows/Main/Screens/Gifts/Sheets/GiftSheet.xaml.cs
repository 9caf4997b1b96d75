/*
 * Shows a sheet for creating or editing one gift. It fills a GiftPageModel taken from the
 * DataContext with member filters, campaigns, stock movements, the gift itself and its tags. It
 * then subscribes handlers that react to gift edits by switching visibility, locks and flags.
 * Moving between detail pages goes through SetNavigation. SetNavigation first lets
 * CheckIsChangeData intercept with a save, discard or cancel alert when the active page has
 * unsaved changes. The constructor disables the secondary links, shows the Information page and
 * queues the load on the dispatcher. Links are enabled only after the load succeeds, and only for
 * an already saved gift.
 */
#region Using Directives

using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Gifts.Sheets.Sections;
using ApolloServiceProxy;
using Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

#endregion

namespace Apollo.Windows.Main.Screens.Gifts.Sheets;

public partial class GiftSheet : Sheet, ISavable, IParentSheet
{
    #region Private Properties

    /// <summary>
    /// Set from the DataContext in ViewModelInitializer and null until then. CheckIsChangeData and
    /// Save can run earlier, so they return early on null.
    /// </summary>
    private GiftPageModel _giftPageModel;

    #endregion

    #region Public Properties

    /// <summary>
    /// The page currently shown. It starts as null, so the first SetNavigation call from the
    /// constructor passes the same-item check. CheckIsChangeData uses it so that only the shown
    /// page's changes prompt an alert.
    /// </summary>
    public TreeViewItem ActiveTreeViewItem { get; set; }

    #endregion

    #region Constructor

    /// <summary>
    /// The private constructor sets SheetId from the unsaved gift's Id; this body then replaces it
    /// with the new-gift identifier. The initialization queued by the private constructor runs
    /// later on the dispatcher, so it already sees this identifier and treats the sheet as new.
    /// </summary>
    public GiftSheet(int campaignId) : this(CreateNewGift(campaignId))
    {
        SheetId = Constants.GiftNewTabIdentifier;
        SheetName = LocalizationService.Globalization.Translate("NewGift");
    }

    /// <summary>
    /// An existing gift's tab is titled with the gift's name and identified by its Id.
    /// </summary>
    public GiftSheet(ObservableGift gift) : this(gift, gift.Name)
    {
    }

    /// <summary>
    /// Returns the gift Id as text, for example 42 gives "42". A null gift gives null.
    /// </summary>
    public static string GenerateSheetId(ObservableGift observableGift)
    {
        return observableGift?.Id.ToString();
    }

    private GiftSheet(ObservableGift gift, string sheetName)
    {
        SheetName = sheetName;
        SheetId = GenerateSheetId(gift);

        // Must run before the navigation items and pages named below are touched.
        InitializeComponent();

        // Secondary pages stay disabled until the gift is loaded, because they read the gift and
        // its stock data.
        ChangeNavigationLinksActiveness(false);

        SetNavigation(InformationNavigationItem);

        // The load is deferred so the constructor returns at once. The async lambda runs as a
        // fire-and-forget action once the dispatcher reaches it.
        Dispatcher.BeginInvoke(new Action(async () =>
        {
            await InitializeSheet(gift);
        }), Array.Empty<object>());
    }

    #endregion

    #region Interface Members

    /// <summary>
    /// Always reports the save caption. Assignments are ignored.
    /// </summary>
    public string IconText
    {
        get => PublicBase.ActionButtonTextSave;
        set { }
    }

    /// <summary>
    /// The success animation runs only when validation and the server call both succeed.
    /// </summary>
    public void OnSaveClick()
    {
        Save(() =>
        {
            App.GetMainWindow().ShowSaveSuccessAnimation();
        });
    }

    #endregion

    #region Private Members

    /// <summary>
    /// The empty tag list keeps the Gift.Tags.Any() call in ViewModelInitializer from seeing null.
    /// Points start at 1, matching the minimum that CheckGiftType enforces.
    /// </summary>
    private static ObservableGift CreateNewGift(int campaignId)
    {
        return new ObservableGift(new Models.Gift()
        {
            IsActive = true,
            CampaignId = campaignId,
            Tags = new List<Models.Tag>(),
            CreatedDateTime = DateTime.Now,
            Points = 1
        });
    }

    /// <summary>
    /// ViewModelInitializer returns early after showing a Retry alert when a load fails. The check
    /// below then skips listener setup and link enabling, leaving the Retry path to call this
    /// method again.
    /// </summary>
    private async Task InitializeSheet(ObservableGift gift)
    {
        await ViewModelInitializer(gift);

        if (_giftPageModel?.Gift is null || _giftPageModel.SelectedTags is null)
        {
            return;
        }

        // Subscribed only after the gift is loaded, because the handlers capture the gift object
        // present at this moment.
        SetEventListeners();

        // A new gift keeps its secondary links disabled, since stock, serial numbers, hours and
        // images need a saved Id.
        ChangeNavigationLinksActiveness(SheetId != Constants.GiftNewTabIdentifier);
    }

    /// <summary>
    /// Returns true when it has shown the alert, and the caller must then stop. The alert's Save
    /// and Discard actions call SetNavigation again themselves. Only the shown page counts: with
    /// the Images page active and one image changed, only isImagesChange is true. A dirty gift on
    /// the Information page is ignored while Images is active.
    /// </summary>
    public bool CheckIsChangeData(TreeViewItem treeViewItem)
    {
        if (_giftPageModel == null)
        {
            return false;
        }

        // Validation errors count as a change, so a gift with errors also triggers the prompt on
        // the Information page.
        var isInfoChange = _giftPageModel?.Gift is { } &&
                            Equals(ActiveTreeViewItem, InformationNavigationItem) &&
                            (_giftPageModel.Gift.HasErrors || _giftPageModel.Gift.IsChanged == true);

        var isGiftHourlyActiveChanged =
            Equals(ActiveTreeViewItem, HourlyActiveNavigationItem) && _giftPageModel.GiftHourlyActiveModelIsChanged;

        var isImagesChange = Equals(ActiveTreeViewItem, ImagesNavigationItem) &&
                              _giftPageModel.GiftImages != null && _giftPageModel.GiftImages.Any(x => x.IsChanged);

        if (!isInfoChange && !isGiftHourlyActiveChanged && !isImagesChange)
        {
            return false;
        }

        // Save moves on only if saving succeeds, Discard reverts and moves on, and Cancel leaves
        // the current page shown.
        AlertManager.ShowAlert(162,LocalizationService.Globalization.Translate("HaveUnsavedChanges"),
            LocalizationService.Globalization.Translate("SaveChanges"),
            new AlertAction[]
            {
                new AlertAction(LocalizationService.Globalization.Translate("Save"),
                    p =>
                    {
                        // Save is fire-and-forget, so navigation must happen inside its success
                        // callback rather than after this call.
                        Save(() =>
                        {
                            App.GetMainWindow().ShowSaveSuccessAnimation();
                            SetNavigation(treeViewItem);
                        });
                    }, true),
                new AlertAction(LocalizationService.Globalization.Translate("DiscardChanges"),
                    p =>
                    {
                        // Discard skips images when GiftImages is null. IsChanged is cleared after each
                        // revert so the item is not flagged as dirty again.
                        if (_giftPageModel.GiftImages != null)
                        {
                            foreach (var giftImage in _giftPageModel.GiftImages)
                            {
                                giftImage.RevertChanges();
                                giftImage.IsChanged = false;
                            }
                        }

                        // The flags are cleared so the check that SetNavigation repeats just below
                        // does not raise the same prompt again.
                        _giftPageModel.Gift.IsChanged = false;
                        _giftPageModel.Gift.RevertChanges();
                        _giftPageModel.GiftHourlyActiveModelIsChanged = false;
                        // Re-enters SetNavigation, which runs CheckIsChangeData once more before
                        // switching pages.
                        SetNavigation(treeViewItem);
                    }, true),
                new (LocalizationService.Globalization.Translate("Cancel"), p => { }, true)
            });

        return true;
    }

    /// <summary>
    /// Reads the tree's selected item; a selection that is not a TreeViewItem becomes null, and
    /// SetNavigation ignores null.
    /// </summary>
    private void MouseLeftButtonUpNavigation(object sender, RoutedEventArgs e)
    {
        if (sender is not TreeView view)
        {
            return;
        }

        var treeViewItem = view.SelectedItem as TreeViewItem;
        SetNavigation(treeViewItem);
    }

    /// <summary>
    /// Three exclusive outcomes: a market-price warning, a validation alert, or an actual save.
    /// Example: a Standard gift whose TroyGainType is MarketPrice and whose Points are 0 gets the
    /// warning and nothing is sent.
    /// </summary>
    private async void Save(Action successAction)
    {
        if (_giftPageModel == null)
        {
            return;
        }

        if (_giftPageModel.Gift.Type != (int)GiftType.Troy
            && _giftPageModel.Gift.TroyGainType == (int)GiftTroyGainType.MarketPrice
            && _giftPageModel?.Gift.Points == 0)
        {
            AlertManager.ShowAlert(
                0,
                LocalizationService.Globalization.Translate("Warning"),
                LocalizationService.Globalization.Translate("PleaseSelectTheGiftsWillBeFree") ?? "",
                LocalizationService.Globalization.Translate("Ok"),
                p => { p.Close(); },
                true);
        }
        else if (_giftPageModel.Gift != null && _giftPageModel.Gift.HasErrors)
        {
            // After the alert, the user is sent to the Information page where the invalid fields
            // are edited.
            AlertManager.ShowAlert(151,
                LocalizationService.Globalization.Translate("Warning"),
                LocalizationService.Globalization.Translate("MissingOrIncorrectData")
                + "\r\n" + LocalizationService.Globalization.Translate("FieldValidError"),
                LocalizationService.Globalization.Translate("Ok"),
                (p) => { },
                true);
            SetNavigation(InformationNavigationItem);
        }
        else
        {
            // The callback runs only when SaveInner reports success, so the caller's animation or
            // navigation never follows a failed save.
            if (await SaveInner())
            {
                successAction?.Invoke();
            }
        }
    }

    /// <summary>
    /// The loading overlay is hidden in finally, so every return and any exception removes it. A
    /// new gift is created through OnSave, while an existing one goes through OnUpdate. True means
    /// the server accepted the data.
    /// </summary>
    private async Task<bool> SaveInner()
    {
        App.GetMainWindow().ShowLoading();
        try
        {
            if (SheetId == Constants.GiftNewTabIdentifier)
            {
                // A null result means creation failed; the new-gift tab stays open with its data.
                var gift = await _giftPageModel.OnSave();
                if (gift == null)
                {
                    return false;
                }

                // The new-gift tab is closed and replaced by a sheet built from the saved gift.
                // That sheet's identifier comes from the saved gift's Id and it reloads from the
                // server.
                NavigationManager.GetActiveScreen().CloseSheet(Constants.GiftNewTabIdentifier);
                NavigationManager.SetActiveSheet(new GiftSheet(gift));
            }
            else
            {
                var result = await _giftPageModel.OnUpdate();

                // The error alert appears only while the sheet holds unsaved changes. A failed
                // update without pending changes returns false silently.
                if (!result && IsDataDirty)
                {
                    AlertManager.ShowAlert(
                        -1,
                        LocalizationService.Globalization.Translate("Warning"),
                        LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                        LocalizationService.Globalization.Translate("TryAgainLater"),
                        LocalizationService.Globalization.Translate("Ok"),
                        (p) => { },
                        true);

                    return false;
                }

                if (!result)
                {
                    return false;
                }
            }
        }
        finally
        {
            App.GetMainWindow().HideLoading();
        }

        return true;
    }

    /// <summary>
    /// GiftStockAdded is reached through the type, so every sheet's handler receives it and filters
    /// by its own gift Id. All handlers keep the gift object captured here even if the model's Gift
    /// is replaced later.
    /// </summary>
    public void SetEventListeners()
    {
        var gift = _giftPageModel.Gift;
        GiftPageModel.GiftStockAdded += async void (giftId) =>
        {
            if (giftId == gift.Id)
            {
                await RefreshData(gift);
            }
        };
        // Any add or remove in the selected tags marks the gift changed. That in turn flows into
        // IsDataDirty through the IsChanged branch below.
        _giftPageModel.SelectedTags.CollectionChanged += (s, e) => gift.IsChanged = true;
        gift.PropertyChanged += async (s, e) =>
        {
            if (e.PropertyName == nameof(ObservableGift.IsChanged))
            {
                // Keeps the sheet's dirty flag in step with the gift, which SaveInner reads when
                // an update fails.
                IsDataDirty = gift.IsChanged;
            }
            else if (e.PropertyName == nameof(ObservableGift.Name))
            {
                // A new-gift tab keeps its translated "NewGift" title while the name is typed.
                if (SheetId != Constants.GiftNewTabIdentifier)
                {
                    await Dispatcher.BeginInvoke(() =>
                    {
                        SheetName = gift.Name?.ToUpper() ?? "";
                    });
                }
            }
            else if (e.PropertyName == nameof(ObservableGift.CampaignId))
            {
                // The campaign is looked up among the loaded active campaigns. An unknown Id gives
                // a null type, so every type test below is false and the related controls
                // collapse.
                var campaign = _giftPageModel.Campaigns?.FirstOrDefault(x => x.Id == gift.CampaignId);
                var campaignType = campaign?.Type;

                if (campaignType == (int)CampaignType.Points)
                {
                    // A Points campaign may hold only one active gift. If the server lists any,
                    // the choice is rejected and CampaignId is set to 0. A failed request counts
                    // as zero gifts and allows the choice.
                    var giftsResult = await ApolloServiceProxy.Gift.GetListWithStock(campaign.Id, ActivenessFilter.OnlyActives);
                    if ((giftsResult.IsSuccessStatusCode ? giftsResult.Result.Count() : 0) > 0)
                    {
                        AlertManager.ShowAlert(190,
                            LocalizationService.Globalization.Translate("Error"),
                            LocalizationService.Globalization.Translate("OnlyOneGift"),
                            LocalizationService.Globalization.Translate("Ok"),
                            x => { },
                            true);

                        gift.CampaignId = 0;
                    }
                }

                // The point-related section is visible for PointTransactionImpact and Points
                // campaigns.
                _giftPageModel.IsPointCampaignVisibility = campaignType == (int)CampaignType.PointTransactionImpact
                                                           || campaignType == (int)CampaignType.Points
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                var isPointOrFillUp = campaignType == (int)CampaignType.Points
                             || campaignType == (int)CampaignType.FillUp;

                // The gift type selector is offered only for Points or FillUp campaigns that do
                // not give the coupon after the transaction.
                _giftPageModel.GiftTypeIsVisible = isPointOrFillUp && campaign != null &&
                                                   !campaign.IsTheCouponGivingAfterTransactionEnabled
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                // For Point or FillUp campaigns, users who are not Administrator get a locked form.
                _giftPageModel.LockForInfoUser = isPointOrFillUp &&
                                                  State.CurrentUserTokenInfo.Level != UserLevel.Administrator;

                // Troy is kept only under Points or FillUp campaigns; under any other campaign the
                // type falls back to Standard.
                if (!isPointOrFillUp && _giftPageModel.Gift.Type == (int)GiftType.Troy)
                {
                    _giftPageModel.Gift.Type = (int)GiftType.Standard;
                }

                // Recomputes the type-dependent controls after the campaign-driven changes above.
                CheckGiftType();
            }
            else if (e.PropertyName == nameof(ObservableGift.Type))
            {
                CheckGiftType();
            }
            else if (e.PropertyName == nameof(_giftPageModel.Gift.ExpirationType))
            {
                ExpirationVisibility();
            }
        };
    }

    /// <summary>
    /// Resets to the non-Troy layout, then applies Troy overrides. Points of zero or less become 1:
    /// 0 becomes 1, while 5 stays 5. A Troy gift is always forced to 1.
    /// </summary>
    private void CheckGiftType()
    {
        InformationPage.ExpirationSettings.Visibility = Visibility.Visible;
        _giftPageModel.TroyGiftGainTypeIsVisible = Visibility.Collapsed;
        _giftPageModel.Gift.Points = _giftPageModel.Gift.Points > decimal.Zero ? _giftPageModel.Gift.Points : 1;

        if (_giftPageModel.Gift.Type == (int)GiftType.Troy)
        {
            InformationPage.ExpirationSettings.Visibility = Visibility.Collapsed;
            _giftPageModel.TroyGiftGainTypeIsVisible = Visibility.Visible;
            _giftPageModel.Gift.Points = 1;

            // With MarketPrice the MBPoints field is shown and the gain-type flag is false; any
            // other gain type hides it and sets the flag to true.
            if (_giftPageModel.Gift.TroyGainType == (int)GiftTroyGainType.MarketPrice)
            {
                InformationPage.MBPoints.Visibility = Visibility.Visible;
                _giftPageModel.TroyGiftGainTypeText =
                    LocalizationService.Globalization.Translate("SendMarketPriceToCard");
                _giftPageModel.TroyGiftGainType = false;
            }
            else
            {
                InformationPage.MBPoints.Visibility = Visibility.Collapsed;
                _giftPageModel.TroyGiftGainTypeText = LocalizationService.Globalization.Translate("SendAllPointsToCard");
                _giftPageModel.TroyGiftGainType = true;
            }
        }
    }

    /// <summary>
    /// All three controls are hidden first, then only those that apply to the expiration type are
    /// shown. Any type except None offers the automatic revoke option.
    /// </summary>
    private void ExpirationVisibility()
    {
        _giftPageModel.ExpirationDaysVisibility = Visibility.Collapsed;
        _giftPageModel.ExpirationDatePickerVisibility = Visibility.Collapsed;
        _giftPageModel.AutomaticRevokeUnapprovedCouponOnExpireVisibility = Visibility.Collapsed;

        if (_giftPageModel.Gift.ExpirationType != (int)ExpirationType.None)
        {
            _giftPageModel.AutomaticRevokeUnapprovedCouponOnExpireVisibility = Visibility.Visible;
        }

        // Example: ExactDay ends with the date picker and the revoke option visible, and the days
        // field collapsed.
        if (_giftPageModel.Gift.ExpirationType == (int)ExpirationType.RalativeDay)
        {
            _giftPageModel.ExpirationDaysVisibility = Visibility.Visible;
        }

        if (_giftPageModel.Gift.ExpirationType == (int)ExpirationType.ExactDay)
        {
            _giftPageModel.ExpirationDatePickerVisibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Ignores null and the page already shown. It may hand control to the unsaved-changes alert,
    /// which navigates later. Otherwise it shows the matching page through ToVisible and records
    /// the returned item as active. The serial-number and hourly pages open only once the gift is
    /// loaded; the serial count is awaited before that page appears.
    /// </summary>
    public async void SetNavigation(TreeViewItem treeViewItem)
    {
        if (treeViewItem is null || treeViewItem.Equals(ActiveTreeViewItem))
        {
            return;
        }
        
        if (CheckIsChangeData(treeViewItem))
        {
            return;
        }

        if (treeViewItem.Equals(InformationNavigationItem))
        {
            ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, treeViewItem);
        }
        else if (treeViewItem.Equals(GiftStockMovementsNavigationItem))
        {
            ActiveTreeViewItem = ToVisible(DetailsPane, GiftStockMovementsPage, treeViewItem);
        }
        else if (treeViewItem.Equals(CustomSerialNumberNavigationItem))
        {
            if (_giftPageModel?.Gift is not null)
            {
                await _giftPageModel.GetSerialNumbersCount();
                ActiveTreeViewItem = ToVisible(DetailsPane, CustomSerialNumberPage, treeViewItem);
            }
        }
        else if (treeViewItem.Equals(HourlyActiveNavigationItem))
        {
            if (_giftPageModel?.Gift is not null)
            {
                GiftHourlyActivePage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, GiftHourlyActivePage, treeViewItem);
            }
        }
        else if (treeViewItem.Equals(ImagesNavigationItem))
        {
            ImagesPage.RefreshData();
            ActiveTreeViewItem = ToVisible(DetailsPane, ImagesPage, treeViewItem);
        }
    }

    /// <summary>
    /// Loads in a fixed order: member filters, campaigns, then stock movements and the server copy
    /// for a saved gift, then tags. Failures of campaigns, stock movements or the gift show a
    /// Cancel or Retry alert and stop here. Cancel closes the sheet, and Retry reruns
    /// InitializeSheet from the start. A member-filter failure is silent and leaves the filters
    /// unchanged.
    /// </summary>
    public async Task ViewModelInitializer(ObservableGift gift)
    {
        _giftPageModel = (GiftPageModel)DataContext;
        _giftPageModel.TroyGiftGainTypeIsVisible = Visibility.Collapsed;

        var memberFilterResult = await ApolloServiceProxy.MemberFilter.GetList();
        if (memberFilterResult.IsSuccessStatusCode)
        {
            // The first entry is a "PleaseChoose" placeholder with a null value.
            _giftPageModel.MemberFilters = new List<Tuple<string, string>> { new(LocalizationService.Globalization.Translate("PleaseChoose"), null) };
            foreach (var valueName in memberFilterResult.Result)
            {
                _giftPageModel.MemberFilters.Add(new Tuple<string, string>(valueName.Name, valueName.Guid));
            }
        }

        var campaignsResult = await ApolloServiceProxy.Campaign.GetList(ActivenessFilter.OnlyActives);

        if (!campaignsResult.IsSuccessStatusCode)
        {
            AlertManager.ShowAlert(191,
                LocalizationService.Globalization.Translate("AnErrorOccurred"),
                LocalizationService.Globalization.Translate("CampaignsCanNotBeLoaded"),
                LocalizationService.Globalization.Translate("Cancel"),
                LocalizationService.Globalization.Translate("Retry"),
                a =>
                {
                    NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                    a.Close();
                },
                a =>
                {
                    a.Close();
                    _ = InitializeSheet(gift);
                },
                true,
                true);

            return;
        }

        // Ordered active first, then those within their time interval, then by name. A null result
        // leaves Campaigns null, which later lookups handle with ?.
        _giftPageModel.Campaigns = campaignsResult.Result
                                                  ?.Select(x => new ObservableCampaign(x))
                                                  .OrderByDescending(x => x.IsActive)
                                                  .ThenByDescending(x => x.InTimeInterval)
                                                  .ThenBy(x => x.Name).ToList();

        _giftPageModel.IsNewGift = SheetId == Constants.GiftNewTabIdentifier;

        if (!_giftPageModel.IsNewGift)
        {
            var result = await Function.Waiter(() => ApolloServiceProxy.GiftStockMovement.GetListByGiftId(gift.Id),
                                               GiftStockMovementsPage.GridGiftStockMovements);

            if (!result.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(192,
                    LocalizationService.Globalization.Translate("AnErrorOccurred"),
                    LocalizationService.Globalization.Translate("StockMovementsCantBeLoaded"),
                    LocalizationService.Globalization.Translate("Cancel"),
                    LocalizationService.Globalization.Translate("Retry"),
                    a =>
                    {
                        NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                        a.Close();
                    },
                    a =>
                    {
                        a.Close();
                        _ = InitializeSheet(gift);
                    },
                    true,
                    true);

                return;
            }

            _giftPageModel.GiftStockMovements = new ObservableCollection<ObservableGiftStockMovement>(result.Result
                                                                                                            ?.Select(x => new ObservableGiftStockMovement(x))
                                                                                                            .OrderByDescending(x => x.CreatedDateTime)
                                                                                                            .ToList());
            ((GiftPageModel)DataContext).GiftStockMovements = _giftPageModel.GiftStockMovements;

            var giftResult = await ApolloServiceProxy.Gift.Get(gift.Id);

            if (!giftResult.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(193,
                    LocalizationService.Globalization.Translate("AnErrorOccurred"),
                    LocalizationService.Globalization.Translate("GiftCanNotBeLoaded"),
                    LocalizationService.Globalization.Translate("Cancel"),
                    LocalizationService.Globalization.Translate("Retry"),
                    a =>
                    {
                        NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                        a.Close();
                    },
                    a =>
                    {
                        a.Close();
                        _ = InitializeSheet(gift);
                    },
                    true,
                    true);

                return;
            }

            // For a saved gift, the server copy replaces the passed one. The activation and
            // campaign checks below still read the passed gift.
            _giftPageModel.Gift = new ObservableGift(giftResult.Result);
        }
        else
        {
            _giftPageModel.GiftStockMovements = new ObservableCollection<ObservableGiftStockMovement>();
            _giftPageModel.Gift = gift;
        }

        // The activation radio state and which of its two sections is enabled follow the gift's
        // activation type.
        if (gift.ActivationType == (int)GiftActivationType.Manual)
        {
            _giftPageModel.ManualActivationTypeChecked = true;
            _giftPageModel.IsManualActivationEnabled = true;
            _giftPageModel.IsAutomaticActivationEnabled = false;
        }
        else
        {
            _giftPageModel.AutomaticActivationTypeChecked = true;
            _giftPageModel.IsManualActivationEnabled = false;
            _giftPageModel.IsAutomaticActivationEnabled = true;
        }

        // Both lists are reset before the request, so a failed tag load leaves empty lists rather
        // than null, which InitializeSheet checks.
        _giftPageModel.Tags = new ObservableList<MultipleSelectionBoxItem>();

        _giftPageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>();
        
        var tagsResult = await ApolloServiceProxy.Tag.GetListByTo(TagTypes.Gift.ToString());

        if (tagsResult.IsSuccessStatusCode)
        {
            _giftPageModel.Tags =
                new ObservableList<MultipleSelectionBoxItem>(tagsResult.Result.Select(x => new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));

            if (_giftPageModel.Gift.Tags.Any())
            {
                // Selected tags are rebuilt from the gift's own tags as new items carrying the
                // same Id, name and color.
                _giftPageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>(_giftPageModel.Gift.Tags.Select(x => new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
            }
        }

        var campaign = _giftPageModel.Campaigns?.FirstOrDefault(x => x.Id == gift.CampaignId);
        var campaignType = campaign?.Type;

        var isPointOrFillUp = campaignType == (int)CampaignType.Points || campaignType == (int)CampaignType.FillUp;

        // Users below Administrator get a locked form for Points or FillUp campaigns, as in the
        // campaign-change handler.
        _giftPageModel.LockForInfoUser = isPointOrFillUp &&
                                          State.CurrentUserTokenInfo.Level != UserLevel.Administrator;

        _giftPageModel.GiftTypeIsVisible = isPointOrFillUp && campaign is { IsTheCouponGivingAfterTransactionEnabled: false }
            ? Visibility.Visible
            : Visibility.Collapsed;

        InformationPage.ExpirationSettings.Visibility = Visibility.Visible;

        if (_giftPageModel.Gift.Type == (int)GiftType.Troy)
        {
            InformationPage.ExpirationSettings.Visibility = Visibility.Collapsed;
        }

        // Runs before CheckGiftType, which sets the final expiration-settings visibility and point
        // defaults for the gift type.
        ExpirationVisibility();

        CheckGiftType();
    }

    /// <summary>
    /// Called when stock is added for this gift. The grid is emptied first, so a failed reload
    /// leaves it empty rather than stale.
    /// </summary>
    public async Task RefreshData(ObservableGift gift)
    {
        ClearGrids();

        await GiftStockMovementsLoader(gift);
    }

    private void ClearGrids()
    {
        ((GiftPageModel)DataContext).GiftStockMovements = new ObservableCollection<ObservableGiftStockMovement>();
    }

    private async Task GiftStockMovementsLoader(ObservableGift gift)
    {
        // A failed request returns without an alert, keeping the empty collection set by
        // ClearGrids.
        var result = await Function.Waiter(() => ApolloServiceProxy.GiftStockMovement.GetListByGiftId(gift.Id),
                                           GiftStockMovementsPage.GridGiftStockMovements);
        if (!result.IsSuccessStatusCode)
        {
            return;
        }

        _giftPageModel.GiftStockMovements = new ObservableCollection<ObservableGiftStockMovement>(result.Result
                                                                                                        ?.Select(x => new ObservableGiftStockMovement(x))
                                                                                                        .OrderByDescending(x => x.CreatedDateTime)
                                                                                                        .ToList());
        ((GiftPageModel)DataContext).GiftStockMovements = _giftPageModel.GiftStockMovements;
    }

    /// <summary>
    /// Toggles the four secondary items together; the Information item is never disabled here.
    /// </summary>
    public void ChangeNavigationLinksActiveness(bool isActive)
    {
        SetControlStatus(GiftStockMovementsNavigationItem, isActive);
        SetControlStatus(CustomSerialNumberNavigationItem, isActive);
        SetControlStatus(HourlyActiveNavigationItem, isActive);
        SetControlStatus(ImagesNavigationItem, isActive);
    }

    #endregion
}
