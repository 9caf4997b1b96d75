/*
 * Shows a member's active receipts with filters and 50-row paging, lets the operator revoke
 * selected receipts and add scanned images to a receipt. RefreshData takes the parent page model
 * from DataContext and loads the lookup lists (users, shops, receipt tags) only when they are
 * missing. It then fetches the member's active receipt total and calls GetPagedData. GetPagedData
 * fetches the filtered count and first page, then wires Next/Previous commands that refetch pages
 * with the same filters. The revoke and image handlers use _parentModel, so they rely on
 * RefreshData having run first; both call RefreshData again after saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Apollo.Helpers;
using Apollo.Observables;
using Apollo.User_Controls;
using Models;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public partial class MemberActiveReceiptsSection : UserControl
	{
		/// <summary>
		/// Cached from DataContext by RefreshData; GetPagedData returns early while it is null.
		/// </summary>
		private MemberPageModel _parentModel;
		/// <summary>
		/// Offset and page size sent with every list request; GetPagedData resets them to 0 and 50,
		/// and the paging commands update _skip from the collection.
		/// </summary>
		private int _skip;
		private int _take;
		/// <summary>
		/// Count of receipts matching the current filters, passed to ObservablePagedCollection
		/// along with the first page.
		/// </summary>
		private int _filteredReceiptTotalCount;

        public MemberActiveReceiptsSection()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Does nothing unless the mall's receipt section flag is set; being async void, callers
		/// cannot await it, and later handlers fire it without waiting.
		/// </summary>
		public async void RefreshData(string mobilePhone)
		{
			if (State.CurrentMallInfo.InformationReceiptSectionIsVisible)
			{
				_parentModel = (MemberPageModel)DataContext;

				//set filter params
				var model = _parentModel.MemberActiveReceiptsModel;
				// An empty creator filter is shown as the translated "PleaseChoose" text;
				// GetPagedData maps that exact text back to null so it does not filter.
				if (string.IsNullOrWhiteSpace(model.CreatedBy))
					model.CreatedBy = LocalizationService.Globalization.Translate("PleaseChoose");

				// The user list is loaded once per model, with a placeholder user first so the
				// combo has a "no choice" entry.
				if (model.Users == null)
				{
					var users = new List<ObservableUser>
					{
						new ObservableUser(new User {Username = LocalizationService.Globalization.Translate("PleaseChoose")})
					};
					var response = await ApolloServiceProxy.User.GetList();
					users.AddRange(response.Result.Select(x => new ObservableUser(x)));
					model.Users = new ObservableCollection<ObservableUser>(users);
				}

				// Shops reload if either list is missing; AllShops keeps inactive shops for the
				// page totals, while Shops keeps only active ones for the filter. On a failed
				// response both lists stay as they were.
				if (_parentModel.Shops == null || _parentModel.AllShops == null)
				{
					var shopResponse = await ApolloServiceProxy.Shop.GetList();
					if (shopResponse.IsSuccessStatusCode)
					{
						_parentModel.AllShops = shopResponse.Result.Select(x => new ObservableShop(x)).ToList();
						_parentModel.Shops = shopResponse.Result.Where(x => x.IsActive).Select(x => new ObservableShop(x)).ToList();
					}
				}

				if (_parentModel.Shops != null)
				{
					// Filter items are rebuilt from board names on each refresh, but an existing
					// SelectedShops collection is kept, so earlier selections survive.
					model.Shops = new ObservableCollection<MultipleSelectionBoxItem>(_parentModel.Shops.Select(x => new MultipleSelectionBoxItem(x.BoardName)));
					model.SelectedShops = model.SelectedShops ?? new ObservableCollection<MultipleSelectionBoxItem>();
				}

				// The tag list always begins with a placeholder entry; if there are no receipt
				// tags, that entry is all the combo gets.
				var tags = new List<Tag> {new Tag {Id = Guid.Empty, Name = LocalizationService.Globalization.Translate("PleaseChoose")}};
				// Tags are fetched once; a failed response leaves ReceiptTags null, so the next
				// refresh tries again.
				if (_parentModel.ReceiptTags == null)
				{
                    var resp = await ApolloServiceProxy.Tag.GetListByTo(TagTypes.Receipt.ToString());
                    if (resp.IsSuccessStatusCode)
						_parentModel.ReceiptTags = new ObservableList<Tag>(resp.Result);
				}
				if (_parentModel.ReceiptTags != null && _parentModel.ReceiptTags.Any())
				{
					tags = new List<Tag>
					{
						new Tag {Id = Guid.Empty, Name = LocalizationService.Globalization.Translate("PleaseChoose")}
					};
					tags.AddRange(_parentModel.ReceiptTags.ToList());
					// Defaults the selection to the placeholder's Id so the combo shows it when
					// nothing was picked yet.
					if (!model.SelectedTag.HasValue)
						model.SelectedTag = Guid.Empty;
				}

				model.Tags = tags;

				// The unfiltered total of all the member's active receipts, kept apart from the
				// per-page total set in GetPagedData.
				var totalResponse = await ApolloServiceProxy.Receipt.GetActiveReceiptTotalAmountWithMobilePhone(_parentModel.Member.MobilePhone);
				_parentModel.ActiveReceiptsTotal = totalResponse.Result;

				// Runs last so the filter lookups are in place before the first page is requested.
				await GetPagedData();
			}
		}

		private async Task GetPagedData()
		{
			var model = _parentModel?.MemberActiveReceiptsModel;
			if (model == null) return;

			// Turns the placeholder text back into null so the server gets no creator filter.
			var modelCreatedBy = model.CreatedBy == LocalizationService.Globalization.Translate("PleaseChoose") ? null : model.CreatedBy;

			// The count uses exactly the same filter arguments as the list request below, so page
			// count and page contents agree.
			var totalResponse = await ApolloServiceProxy.Receipt.GetFilteredActiveReceiptCountWithMobilePhone(_parentModel.Member.MobilePhone, model.SelectedTag, model.SelectedShops?.Select(x => x.Value).ToList(), modelCreatedBy, model.ReceiptNumber, model.MinAmount, model.MaxAmount, model.StartDate, model.EndDate);
			_filteredReceiptTotalCount = totalResponse.Result;

			// A new search always restarts at the first page.
			_skip = 0;
			_take = 50;
			var response = await Function.Waiter(() => ApolloServiceProxy.Receipt.GetFilteredActiveReceiptListWithMobilePhone(_parentModel.Member.MobilePhone, _skip, _take, model.SelectedTag, model.SelectedShops?.Select(x => x.Value).ToList(), modelCreatedBy, model.ReceiptNumber, model.MinAmount, model.MaxAmount, model.StartDate, model.EndDate), ActiveReceiptsListView);
			// A null result becomes an empty page instead of failing.
			var receipts = response.Result?.Select(x => new Selectable<ObservableReceipt>(new ObservableReceipt(x))) ?? new List<Selectable<ObservableReceipt>>();

			// The page size 50 here must match _take, or the page count and the rows returned per
			// request would disagree.
			_parentModel.FilteredActiveReceipts = new ObservablePagedCollection<Selectable<ObservableReceipt>>(receipts, _filteredReceiptTotalCount, 50);

			// The page total only counts receipts whose shop board name matches a shop in AllShops
			// with the Normal transaction type; other receipts on the page add nothing.
			// DefaultIfEmpty(0) makes an empty page sum to 0 rather than fail.
			_parentModel.CurrentPageActiveReceiptsTotal = _parentModel.FilteredActiveReceipts.CurrentPageElements?.Where(x => _parentModel.AllShops?.Any(shop => shop.TransactionTypeEnum == TransactionType.Normal && shop.BoardName == x.Value.ShopBoardName) == true).Select(x => x.Value.Amount).DefaultIfEmpty(0).Sum() ?? 0;

			// Filter fields are read from model when a page is requested, while the creator uses
			// modelCreatedBy as resolved when GetPagedData ran.
			_parentModel.FilteredActiveReceipts.Next = new RelayCommand<IPagedCollection>(async y =>
			{
				// The paged collection supplies the offset of the page being moved to.
				_skip = y.Skip;

				// Deselects the rows of the page being left before it is replaced.
				foreach (var kayit in _parentModel.FilteredActiveReceipts.CurrentPageElements)
					kayit.IsSelected = false;

				var responseNext = await Function.Waiter(() => ApolloServiceProxy.Receipt.GetFilteredActiveReceiptListWithMobilePhone(_parentModel.Member.MobilePhone, _skip, _take, model.SelectedTag, model.SelectedShops?.Select(x => x.Value).ToList(), modelCreatedBy, model.ReceiptNumber, model.MinAmount, model.MaxAmount, model.StartDate, model.EndDate), ActiveReceiptsListView);
				var receiptsNext = responseNext.Result?.Select(x => new Selectable<ObservableReceipt>(new ObservableReceipt(x))) ?? new List<Selectable<ObservableReceipt>>();
				var receiptCollectionNext = new ObservableCollection<Selectable<ObservableReceipt>>(receiptsNext);

				// Only the items are swapped; the same paged collection is kept, so its Next and
				// Previous commands stay attached.
				_parentModel.FilteredActiveReceipts.CurrentPageElements = receiptCollectionNext;
				// Example: a page with a 100 receipt from a Normal shop and a 40 receipt from a
				// shop of another type gives a page total of 100.
				_parentModel.CurrentPageActiveReceiptsTotal = receiptCollectionNext.Where(x => _parentModel.AllShops?.Any(shop => shop.TransactionTypeEnum == TransactionType.Normal && shop.BoardName == x.Value.ShopBoardName) == true).Select(x => x.Value.Amount).DefaultIfEmpty(0).Sum();
				// Assigns the same collection back so the property setter runs again after its
				// items changed.
				_parentModel.FilteredActiveReceipts = _parentModel.FilteredActiveReceipts;
			});
			// Mirrors Next, moving to the offset the collection gives for the earlier page.
			_parentModel.FilteredActiveReceipts.Previous = new RelayCommand<IPagedCollection>(async y =>
			{
				_skip = y.Skip;

				foreach (var kayit in _parentModel.FilteredActiveReceipts.CurrentPageElements)
					kayit.IsSelected = false;

				var responsePrevious = await Function.Waiter(() => ApolloServiceProxy.Receipt.GetFilteredActiveReceiptListWithMobilePhone(_parentModel.Member.MobilePhone, _skip, _take, model.SelectedTag, model.SelectedShops?.Select(x => x.Value).ToList(), modelCreatedBy, model.ReceiptNumber, model.MinAmount, model.MaxAmount, model.StartDate, model.EndDate), ActiveReceiptsListView);
				var receiptsPrevious = responsePrevious.Result?.Select(x => new Selectable<ObservableReceipt>(new ObservableReceipt(x))) ?? new List<Selectable<ObservableReceipt>>();
				var receiptCollectionPrevious = new ObservableCollection<Selectable<ObservableReceipt>>(receiptsPrevious);

				_parentModel.FilteredActiveReceipts.CurrentPageElements = receiptCollectionPrevious;
				_parentModel.CurrentPageActiveReceiptsTotal = receiptCollectionPrevious.Where(x => _parentModel.AllShops?.Any(shop => shop.TransactionTypeEnum == TransactionType.Normal && shop.BoardName == x.Value.ShopBoardName) == true).Select(x => x.Value.Amount).DefaultIfEmpty(0).Sum();
				_parentModel.FilteredActiveReceipts = _parentModel.FilteredActiveReceipts;
			});
		}

		//filter params / search button
		private async void SearchButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			// Reruns the count and first page with the current filters; lookup lists are not
			// reloaded.
			await GetPagedData();
		}

		/// <summary>
		/// Builds a confirmation dialog with a reason text box; the reason is passed on to
		/// SelectedReceiptRevoking only when the operator continues.
		/// </summary>
		private async void OnRevokeClick(object sender, RoutedEventArgs e)
		{
			var sp = new StackPanel();

			var textBox = new TextBox
			{
				AcceptsReturn = true,
				Height = 100
			};

			sp.Children.Add(new TextBlock { Text = LocalizationService.Globalization.Translate("ReasonForRevoke") + " \n" });

			#region SMS Notification Info
			var smsTriggerTemplatesResponse = await ApolloServiceProxy.SmsTriggerTemplate.GetList(true);

			if (smsTriggerTemplatesResponse.IsSuccessStatusCode && smsTriggerTemplatesResponse.Result != null)
			{
				// The SMS warning label is added only when a receipt-revoking template includes
				// the coupon action explanation placeholder.
				if (smsTriggerTemplatesResponse.Result.Any(x => x.TriggerTypeId == (int)SmsTriggerType.RevokingAReceipt && x.TemplateContent.Contains($"@[{TriggerPlaceholder.CouponActionExplanation}]")))
				{
					sp.Children.Add(new Label
					{
						Content = LocalizationService.Globalization.Translate("SmsSendingAlertForDescription")
					});
				}
			} 
			#endregion

			sp.Children.Add(textBox);

			// The message shows how many rows are selected on the current page, or 0 when the page
			// has no items.
			AlertManager.ShowAlert(210,
				$"{(((MemberPageModel)DataContext).FilteredActiveReceipts.CurrentPageElements?.Count(r => r.IsSelected == true) ?? 0)} {LocalizationService.Globalization.Translate("xReceiptWillBeCanceled")}", details: sp, negativeActionName: LocalizationService.Globalization.Translate("Cancel"), positiveActionName: LocalizationService.Globalization.Translate("ContinueToCancel"), negativeAction: n => { }, positiveAction: p => SelectedReceiptRevoking(textBox.Text),
				autoCloseAfterPositiveAction: true, autoCloseAfterNegativeAction: true,
				footerContent: new SupportInformationMessage("DontForgetToRevokeTheCoupon"));
		}

		private async void SelectedReceiptRevoking(string description)
		{
			// A blank reason shows a warning and revokes nothing.
			if (string.IsNullOrWhiteSpace(description))
			{
				AlertManager.ShowAlert(211, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("EnterDescription"), LocalizationService.Globalization.Translate("Ok"), p => { }, true);

				return;
			}

			// Only rows selected on the current page are revoked.
			List<Receipt> selectedActiveReceipts = ((MemberPageModel)DataContext).FilteredActiveReceipts.CurrentPageElements?
				.Where(r => r.IsSelected == true)
				.Select(x => x.Value.Entity)
				.ToList();

			try
			{
				// After a successful revoke, each lottery campaign point with negative points is
				// checked. For each one whose campaign has PromptForCouponVoid set, a separate
				// Yes/No alert offers to withdraw its coupons.
				var apiResult = await ApolloServiceProxy.Receipt.Revoke(description, selectedActiveReceipts);
				if (apiResult.IsSuccessStatusCode)
				{
					var campaignPointResponse = await ApolloServiceProxy.CampaignPoint.GetList(_parentModel.Member.MobilePhone, false);
					if (campaignPointResponse.IsSuccessStatusCode)
					{
						var lotteryCampaignPoints = campaignPointResponse.Result.Where(x => x.Type == (int)CampaignType.Lottery && x.Points < 0);

						foreach (var lotteryCampaignPoint in lotteryCampaignPoints)
						{
							var campaignResponse = await ApolloServiceProxy.Campaign.GetById(lotteryCampaignPoint.CampaignId);
							if (campaignResponse.IsSuccessStatusCode && campaignResponse.Result.PromptForCouponVoid)
							{
								AlertManager.ShowAlert(212,
									$"{LocalizationService.Globalization.Translate("Warning")} ({lotteryCampaignPoint.CampaignName})",
									$"{LocalizationService.Globalization.Translate("AutoCouponCancelingMsg").Replace("XX", $"{Math.Abs(lotteryCampaignPoint.Points)}")}",
									LocalizationService.Globalization.Translate("No"),
									LocalizationService.Globalization.Translate("Yes"),
									_ => { },
									yes => CouponRevoking(lotteryCampaignPoint, description, new ObservableCampaign(campaignResponse.Result)),
									true,
									true
								);
							}
						}
					}
				}
				else
				{
					AlertManager.ShowAlert(213, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("UnableToProcess"), LocalizationService.Globalization.Translate("Ok"), p => { }, true);
				}

				// Runs after both success and failure without being awaited; an exception above
				// skips it.
				RefreshData(_parentModel.Member.MobilePhone);
			}
			catch (Exception e)
			{
				// Sends the user token info, active screen and the receipts sent for revoking to
				// Sentry; the exception is not rethrown and no alert is shown.
				var dict = new Dictionary<string, object>
				{
					{ "CurrentUserTokenInfo", JsonHelper.ToJson(State.CurrentUserTokenInfo) },
					{ "ActiveScreen", NavigationManager.GetActiveScreen().ScreenName },
					{ "SelectedActiveReceipts", JsonHelper.ToJson(selectedActiveReceipts) }
				};
				RavenClientProxy.Sentry.CaptureExceptionAsync(e, dict, State.CurrentMallInfo.Code);
			}

		}

		/// <summary>
		/// Withdraws the member's coupons for the campaign with the revoke reason. For each
		/// returned coupon it saves a CouponPrint record first, then prints it, flagging whether
		/// the coupon has a CouponRevokeId.
		/// </summary>
		private async void CouponRevoking(CampaignPoint campaignPoint, string description, ObservableCampaign campaign)
		{
			var result = await ApolloServiceProxy.Coupon.Withdraw(_parentModel.Member.MobilePhone, campaignPoint.CampaignId, description);

			if (result.IsSuccessStatusCode)
			{
				foreach (var coupon in result.Result.Select(x => new ObservableCoupon(x)))
				{
					await ApolloServiceProxy.CouponPrint.Create(new CouponPrint
					{
						CouponNumber = coupon.CouponNumber,
						GiftId = coupon.GiftId
					});
					await CouponPrintHelper.CouponPrint(coupon, _parentModel.Member, new ObservableCampaignPoint(campaignPoint), campaign, coupon.CouponRevokeId.HasValue);
				}
			}
		}

		/// <summary>
		/// Loads the receipt whose Id is the button's CommandParameter and shows its amount, number
		/// and existing images. New images gathered in the dialog are saved only when it is closed.
		/// </summary>
		private async void ImageDetail_OnClick(object sender, RoutedEventArgs e)
		{
			var result = await ApolloServiceProxy.Receipt.Get(((Button) sender).CommandParameter.ToString());
			if (!result.IsSuccessStatusCode)
			{
				AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Warning"), $"{LocalizationService.Globalization.Translate("AnErrorOccurred")} {LocalizationService.Globalization.Translate("TryAgainLater")}", LocalizationService.Globalization.Translate("Ok"), p => { }, true);
				return;
			}

			var receipt = result.Result;
			var sp = new StackPanel();
			var innerSp = new StackPanel { Orientation = Orientation.Horizontal };
			sp.Children.Add(innerSp);
			var amountMaterialBox = new MaterialBox
			{
				Header = LocalizationService.Globalization.Translate("Amount"),
				Content = new Label { Content = receipt.Amount }
			};
			innerSp.Children.Add(amountMaterialBox);
			var numberMaterialBox = new MaterialBox
			{
				Header = LocalizationService.Globalization.Translate("Number"),
				Content = new Label { Content = receipt.Number }
			};
			innerSp.Children.Add(numberMaterialBox);

			var imageSp = new StackPanel();
			sp.Children.Add(imageSp);

			var images = new List<ReceiptImage>();
			var labelMsg = new Label { Content = LocalizationService.Globalization.Translate("PleaseScan") };
			var imageWrapper = new UniformGrid { Columns = 4, HorizontalAlignment = HorizontalAlignment.Left };
			var imageMb = new MaterialBox
			{
				Header = LocalizationService.Globalization.Translate("ReceiptImages"),
				Content =
					new StackPanel
					{
						Children =
						{
							labelMsg,
							imageWrapper
						}
					},
			};
			imageSp.Children.Add(imageMb);
			// Existing images get no browse or delete buttons, so they cannot be changed here.
			foreach (var m in receipt.Images)
				imageWrapper.Children.Add(new ImageSelector { VisualId = m.VisualId, BrowseButtonIsVisible = false, DeleteButtonIsVisible = false });

			// imageSelector always refers to the trailing empty selector; scanned files are
			// uploaded into whichever selector it holds.
			var imageSelector = new ImageSelector { Margin = new Thickness(0, 15, 0, 10) };
			imageSelector.NewVisualLoaded += ImageSelector_NewVisualLoaded;
			imageSelector.VisualRemoved += ImageSelector_VisualRemoved;
			imageWrapper.Children.Add(imageSelector);

			// When the trailing selector receives a visual, it becomes a removable thumbnail and
			// its Id is recorded. A fresh empty selector is then appended and becomes the new
			// target.
			void ImageSelector_NewVisualLoaded(object s, EventArgs ea)
			{
				var selector = (ImageSelector) s;
				// Ignores selectors without a VisualId, so no image is recorded and no new
				// selector is added.
				if (selector?.VisualId == null) return;

				selector.DeleteButtonIsVisible = true;
				selector.BrowseButtonIsVisible = false;
				selector.BrowseButton.IsEnabled = false;
				selector.BrowseButton.Content = "";
				images.Add(new ReceiptImage
				{
					VisualId = selector.VisualId.Value,
					ReceiptId = receipt.Id
				});
				labelMsg.Visibility = images.Any() ? Visibility.Collapsed : Visibility.Visible;

				imageSelector = new ImageSelector { Margin = new Thickness(0, 15, 0, 10) };
				imageSelector.NewVisualLoaded += ImageSelector_NewVisualLoaded;
				imageSelector.VisualRemoved += ImageSelector_VisualRemoved;
				imageWrapper.Children.Add(imageSelector);
			}

			// Drops the record matching the removed Id and removes the thumbnail; the scan prompt
			// reappears once no new images remain.
			void ImageSelector_VisualRemoved(object s, EventArgs ea)
			{
				var args = ea as VisualIdChangedArgs;
				images.Remove(images?.FirstOrDefault(x => x.VisualId == args.OldId));
				labelMsg.Visibility = images.Any() ? Visibility.Collapsed : Visibility.Visible;
				imageWrapper.Children.Remove((ImageSelector) s);
			}

			// Only one scanner manager is kept on the parent model; any previous one is disposed
			// first, and errors during disposal are ignored.
			if (_parentModel.ActiveScanSnapManager != null)
			{
				try
				{
					_parentModel.ActiveScanSnapManager.Dispose();
				}
				catch { }
				_parentModel.ActiveScanSnapManager = null;
			}
			_parentModel.ActiveScanSnapManager = new ScanSnapManager();
			// Each scanned path, with line breaks stripped, is uploaded on the UI thread. The
			// lambda reads imageSelector when it runs, so each upload goes to the selector
			// trailing at that moment.
			_parentModel.ActiveScanSnapManager.ImageScanned += async (s, ea) =>
			{
				foreach (var path in ea.ImagePaths)
					await Application.Current.Dispatcher.Invoke(async () =>
					{
						await imageSelector.Upload(path.Replace(Environment.NewLine, string.Empty));
					});
			};

			// On close the scanner is disposed and the new images are saved in one Create call
			// before the section refreshes; with no new images nothing is saved.
			AlertManager.ShowAlert(0, $"{LocalizationService.Globalization.Translate("ReceiptImages")} - {receipt.ShopBoardName}", sp, LocalizationService.Globalization.Translate("Close"), async p =>
			{
				if (_parentModel.ActiveScanSnapManager != null)
				{
					try
					{
						_parentModel.ActiveScanSnapManager.Dispose();
					}
					catch { }
					_parentModel.ActiveScanSnapManager = null;
				}
				if (images.Any())
				{
					var apiResult = await ApolloServiceProxy.ReceiptImage.Create(images);
					RefreshData(_parentModel.Member.MobilePhone);
				}
			}, true);
		}
	}
}
