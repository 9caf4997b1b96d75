/*
 * Lists the gift quotas of one chosen campaign in two paged lists, one per member and one global,
 * and opens sheets to add or edit them. Each screen focus loads the campaigns: the first load
 * builds the model, picks the first campaign and subscribes to the search fields so that any
 * filter change reloads both lists, while later loads only add campaigns whose Id is new. Every
 * reload reads a count, then a page, for each scope. The page commands fetch other pages with the
 * same filters and store the new offset in the model. Deleting from the context menu asks for
 * confirmation first, then drops the row from the current pages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Gifts.Sheets;
using ApolloServiceProxy;
using Models;

namespace Apollo.Windows.Main.Screens.GiftQuota.Sheets
{
	/// <summary>
	/// GiftQuotaListSheet.xaml etkileşim mantığı
	/// </summary>
	public partial class GiftQuotaListSheet : ISavable
	{
		/// <summary>
		/// Built on the first campaign load and kept for the life of the sheet; until then it is
		/// null, so the event handlers that use it assume campaigns have already been loaded.
		/// </summary>
		private GiftQuotaListModel _giftQuotaListModel;

		public GiftQuotaListSheet()
		{
			SheetName = LocalizationService.Globalization.Translate("List").ToUpper();
			SheetId = Constants.GiftQuotaListTabIdentifier;
			IsClosable = false;

			InitializeComponent();
		}

		public override void OnFocusScreen(bool isFirstActivation)
		{
			// Runs on every screen focus; after the first time it only merges in new campaigns.
			LoadCampaigns();
		}

		public override async void OnFocusSheet()
		{
			// Skips the reload when no campaigns have loaded yet or none is selected.
			if (_giftQuotaListModel?.SelectedCampaign == null)
			{
				return;
			}

			await GetQuotaGifts(_giftQuotaListModel.SelectedCampaign!.Id);
		}

		private async void LoadCampaigns()
		{
			// On the first call the model is still null, so this clears the DataContext until the
			// model is built below.
			DataContext = _giftQuotaListModel;

			var campaignsApiResult = await ApolloServiceProxy.Campaign.GetList(ActivenessFilter.All);
			// Active campaigns come first, then those inside their time interval, then by name; a
			// failed call gives an empty list.
			var campaigns = new ObservableCollection<ObservableCampaign>(campaignsApiResult.IsSuccessStatusCode
				? campaignsApiResult.Result.Select(x => new ObservableCampaign(x)).OrderByDescending(x => x.IsActive)
					.ThenByDescending(x => x.InTimeInterval).ThenBy(x => x.Name).ToList()
				: Enumerable.Empty<ObservableCampaign>().ToList());

			if (_giftQuotaListModel != null)
			{
				// Adds only campaigns whose Id is not already listed; existing entries are not
				// refreshed and campaigns gone from the server stay.
				campaigns.ExceptBy(_giftQuotaListModel.Campaigns, x => x.Id).ToList()
					.ForEach(x => _giftQuotaListModel.Campaigns.Add(x));
			}
			else
			{
				_giftQuotaListModel = new GiftQuotaListModel
				{
					Campaigns = campaigns
				};
				// Null when the service returned no campaigns; the refresh handler below then
				// skips the reload until a campaign is selected.
				_giftQuotaListModel.SelectedCampaign = _giftQuotaListModel.Campaigns.FirstOrDefault();

				DataContext = _giftQuotaListModel;

				// This branch runs only when the model is created, so the handler is attached
				// once.
				_giftQuotaListModel.PropertyChanged += async (sender, args) =>
				{
					if (args.PropertyName.Equals("SearchGiftNameText") ||
					    args.PropertyName.Equals("SearchQuotaNameText") ||
					    args.PropertyName.Equals("SearchDateValue"))
					{
						if (_giftQuotaListModel.SelectedCampaign != null)
						{
							await GetQuotaGifts(_giftQuotaListModel.SelectedCampaign.Id);
						}
					}
				};
			}
		}

		/// <summary>
		/// Var olan tab'i aç. Eğer yoksa yeni tab aç.
		/// </summary>
		public void ShowNewGiftQuotaTab()
		{
			if (_giftQuotaListModel?.Campaigns?.FirstOrDefault() == null)
			{
				return;
			}

			// Falls back to the first campaign's Id when none is selected; tab index 0 maps to
			// PerMember and any other index to PerGlobal.
			NavigationManager.SetActiveSheet<GiftQuotaSheet>(
				new GiftQuotaSheet(_giftQuotaListModel.Campaigns,
					_giftQuotaListModel.SelectedCampaign?.Id ??
					_giftQuotaListModel.Campaigns.FirstOrDefault()!.Id,
					ScopeTabControl.SelectedIndex == 0 ? ScopeType.PerMember : ScopeType.PerGlobal));
		}

		private void GridSearchResultsOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			_giftQuotaListModel.OpenSelectedItemInNewTab();
		}

		/// <summary>
		/// Parent sheet adres çubuğundaki buton için eklendi.
		/// </summary>
		public void OnSaveClick()
		{
			ShowNewGiftQuotaTab();
		}

		public string IconText
		{
			get => PublicBase.ActionButtonTextAddNew;
			set { }
		}

		private async void CampaignSelector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (sender is not ComboBox campaignSelector)
			{
				return;
			}

			var selectedCampaign = (ObservableCampaign)campaignSelector.SelectedItem;

			// Reloads both scopes for the campaign now picked in the combo box.
			await GetQuotaGifts(selectedCampaign.Id);
		}

		/// <summary>
		/// Kampanyaya bağlı GiftQuota listelerini doldurur.
		/// </summary>
		private async Task GetQuotaGifts(int selectedCampaignId)
		{
			// The per-member list is loaded first, then the global one; each is replaced by a new
			// paged collection carrying fresh page commands.
			_giftQuotaListModel.PerMemberQuotaList = await GetPagedList(selectedCampaignId, ScopeType.PerMember);
			_giftQuotaListModel.PerGlobalQuotaList = await GetPagedList(selectedCampaignId, ScopeType.PerGlobal);
		}

		/// <summary>
		/// Sayfalandırılmış veriyi arayüz üzerinde görüntülemek için oluşturur sınıf.
		/// </summary>
		private async Task<ObservablePagedCollection<ObservableQuotaGift>> GetPagedList(int selectedCampaignId,
			ScopeType scope)
		{
			// The count uses the same filters as the page request and becomes the total used for
			// paging.
			var countResult = await ApolloServiceProxy.QuotaGift.GetCount(selectedCampaignId, (int)scope,
				_giftQuotaListModel.SearchGiftNameText, _giftQuotaListModel.SearchQuotaNameText,
				_giftQuotaListModel.SearchDateValue);

			if (countResult.IsSuccessStatusCode)
			{
				var totalCount = countResult.Result;
				// The scope chooses which stored skip is sent and which list view is passed to
				// Function.Waiter, so a filter change reloads the page the user was on.
				var listResult = scope == ScopeType.PerMember
					? await Function.Waiter(() => ApolloServiceProxy.QuotaGift.GetPagedList(selectedCampaignId, (int)scope,
						_giftQuotaListModel.SearchGiftNameText, _giftQuotaListModel.SearchQuotaNameText,
						_giftQuotaListModel.SearchDateValue, _giftQuotaListModel.PerMemberSkip,
						_giftQuotaListModel.RecordCountOfPage), PerMemberQuotasListView)
					: await Function.Waiter(() => ApolloServiceProxy.QuotaGift.GetPagedList(selectedCampaignId, (int)scope,
						_giftQuotaListModel.SearchGiftNameText, _giftQuotaListModel.SearchQuotaNameText,
						_giftQuotaListModel.SearchDateValue, _giftQuotaListModel.PerGlobalSkip,
						_giftQuotaListModel.RecordCountOfPage), PerGlobalQuotasListView);
				if (listResult.IsSuccessStatusCode)
				{
					return new ObservablePagedCollection<ObservableQuotaGift>(listResult.Result.Select(x =>
							new ObservableQuotaGift(x)).ToList(),
						totalCount, _giftQuotaListModel.RecordCountOfPage)
					{
						// Next and Previous are identical commands; the page they show depends
						// only on the Skip of the collection passed in.
						Next = NextOrPrevious(selectedCampaignId, scope), Previous = NextOrPrevious(selectedCampaignId, scope)
					};
				}
			}

			// Returned when either call fails, built with a fixed size of 20 rather than
			// RecordCountOfPage.
			return new ObservablePagedCollection<ObservableQuotaGift>(20);
		}

		/// <summary>
		/// Sayfa geçişinde liste değiştirmek için oluşturur metot.
		/// </summary>
		private RelayCommand<IPagedCollection> NextOrPrevious(int selectedCampaignId, ScopeType scope)
		{
			// The parameter y is the paged collection, and its Skip picks the page: with
			// RecordCountOfPage 20, a Skip of 40 asks for the third page.
			return new(async y =>
			{
				var result = await Function.Waiter(() => ApolloServiceProxy.QuotaGift.GetPagedList(selectedCampaignId, (int)scope,
					_giftQuotaListModel.SearchGiftNameText, _giftQuotaListModel.SearchQuotaNameText,
					_giftQuotaListModel.SearchDateValue, y.Skip,
					_giftQuotaListModel.RecordCountOfPage),
					scope == ScopeType.PerMember ? PerMemberQuotasListView : PerGlobalQuotasListView);

				// On failure the shown page and the stored skip stay as they were.
				if (!result.IsSuccessStatusCode)
				{
					return;
				}

				var items = new ObservableCollection<ObservableQuotaGift>(result.Result.Select(x =>
					new ObservableQuotaGift(x)));

				switch (scope)
				{
					case ScopeType.PerMember:
						_giftQuotaListModel.PerMemberSkip = y.Skip;
						// Only the page elements change; the total count is not read again.
						_giftQuotaListModel.PerMemberQuotaList.CurrentPageElements = items;
						break;
					case ScopeType.PerGlobal:
						_giftQuotaListModel.PerGlobalSkip = y.Skip;
						_giftQuotaListModel.PerGlobalQuotaList.CurrentPageElements = items;
						break;
				}
			});
		}

		private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var contextMenu = ((TextBlock)sender).ContextMenu;
			if (contextMenu == null)
			{
				return;
			}

			// Opens the text block's own context menu on a left click, anchored to that block.
			contextMenu.PlacementTarget = (UIElement)sender;
			contextMenu.IsOpen = true;
		}

		private void OnEditClick(object sender, RoutedEventArgs e)
		{
			var menu = (MenuItem)sender;
			// Takes the row from the menu item's DataContext, so the edit opens that row whatever
			// the grid selection is.
			_giftQuotaListModel.SelectedQuota = (ObservableQuotaGift)menu.DataContext;
			_giftQuotaListModel.OpenSelectedItemInNewTab();
		}

		private void OnDeleteClick(object sender, RoutedEventArgs e)
		{
			var menu = (MenuItem)sender;
			var quotaGift = (ObservableQuotaGift)menu.DataContext;

			void OnCancel(AlertControl _)
			{
				// not needed
			}

			// The delete runs in the second callback, wired to the button labelled "Delete"; the
			// first, tied to "Cancel", does nothing.
			async void OnDelete(AlertControl _)
			{
				// Runs only when the Delete button is pressed, as the alert's second callback.
				var result = await ApolloServiceProxy.QuotaGift.Delete(quotaGift.Id);
				if (!result.IsSuccessStatusCode)
				{
					return;
				}

				// The item sits in only one scope, so one of these two removals finds nothing; the
				// total counts are not changed.
				_giftQuotaListModel.PerGlobalQuotaList.CurrentPageElements?.Remove(quotaGift);
				_giftQuotaListModel.PerMemberQuotaList.CurrentPageElements?.Remove(quotaGift);
			}

			AlertManager.ShowAlert(AlertIdentifiers.DeleteCampaignGift,
				LocalizationService.Globalization.Translate("Warning"),
				LocalizationService.Globalization.Translate("AreYouSureDelete"),
				LocalizationService.Globalization.Translate("Cancel"),
				LocalizationService.Globalization.Translate("Delete"),
				OnCancel,
				OnDelete);
		}
	}
}
