/*
 * View model for the editor of one quota gift, with gifts not yet included on the left and
 * included gifts on the right. Four commands move gifts between the two collections, either one at
 * a time or as a list. Each change to the included collection marks the gifts as changed, and the
 * campaign field stays editable only while no gift is included. OnSave creates the quota and then
 * syncs its gifts under the id the server returns. OnUpdate sends the quota only if it changed and
 * then runs the same gift sync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using Models;

namespace Apollo.Windows.Main.Screens.GiftQuota.Sheets
{
	/// <summary>
	/// Kampanya hediye ekranının viewmodel'ı
	/// </summary>
	public class GiftQuotaPageModel : Observable, ISavableModel<ObservableQuotaGift>
	{
		private ObservableQuotaGift _quotaGift;
		private bool _campaignFieldHasEditable;
		private IList<ObservableCampaign> _campaigns;
		private ObservableCollection<ObservableGift> _notIncludingQuotaGifts;
		private ObservableCollection<ObservableGift> _includingQuotaGifts;
		private ObservableGift _selectedLeftGift;
		private ObservableGift _selectedRightGift;
		private bool _isCollectionChanged;
		private List<Tuple<string, string>> _memberFilters;
		private string _includedGiftLeftTitle;
		private string _includedGiftRightTitle;

		public GiftQuotaPageModel()
		{
			// Moves one gift by removing it from one side and adding it to the other; a null gift
			// disables the command.
			MoveSelectedGiftToRight = new RelayCommand<ObservableGift>(gift =>
			{
				NotIncludingQuotaGifts.Remove(gift);
				IncludingQuotaGifts.Add(gift);
			}, gift => gift is not null);

			MoveSelectedGiftToLeft = new RelayCommand<ObservableGift>(gift =>
			{
				IncludingQuotaGifts.Remove(gift);
				NotIncludingQuotaGifts.Add(gift);
			}, gift => gift is not null);

			// Adds every gift in the passed list to the included side and then clears that list;
			// NotIncludingQuotaGifts is not changed directly here.
			MoveToRight = new RelayCommand<IList<ObservableGift>>(gifts =>
			{
				foreach (var gift in gifts)
				{
					IncludingQuotaGifts.Add(gift);
				}

				gifts.Clear();
			}, list => list != null && list.Any());

			MoveToLeft = new RelayCommand<IList<ObservableGift>>(gifts =>
			{
				foreach (var gift in gifts)
				{
					NotIncludingQuotaGifts.Add(gift);
				}

				gifts.Clear();
			}, list => list != null && list.Any());
		}

		public ObservableQuotaGift QuotaGift
		{
			get => _quotaGift;
			set
			{
				_quotaGift = value;
				OnPropertyChanged(nameof(QuotaGift));
			}
		}

		public bool CampaignFieldHasEditable
		{
			get => _campaignFieldHasEditable;
			set
			{
				_campaignFieldHasEditable = value;
				OnPropertyChanged(nameof(CampaignFieldHasEditable));
			}
		}

		public IList<ObservableCampaign> Campaigns
		{
			get => _campaigns;
			set
			{
				_campaigns = value;
				OnPropertyChanged(nameof(Campaigns));
			}
		}

		/// <summary>
		/// Seçim için gift collection'ı.
		/// </summary>
		public ObservableCollection<ObservableGift> NotIncludingQuotaGifts
		{
			get => _notIncludingQuotaGifts;
			set
			{
				_notIncludingQuotaGifts = value;
				OnPropertyChanged(nameof(NotIncludingQuotaGifts));
			}
		}

		/// <summary>
		/// Filtre sonucu çekilen ve seçilebilir gift collection'ı.
		/// </summary>
		public ObservableCollection<ObservableGift> IncludingQuotaGifts
		{
			get => _includingQuotaGifts;
			set
			{
				_includingQuotaGifts = value;

				// The handler is attached to each collection assigned here, and assigning it does
				// not set the flag by itself; later edits do. Moving the last gift back to the
				// left makes the campaign field editable again.
				_includingQuotaGifts.CollectionChanged += (_, args) =>
				{
					IsCollectionChanged = true;
					CampaignFieldHasEditable = !IncludingQuotaGifts.Any();
				};

				OnPropertyChanged(nameof(IncludingQuotaGifts));
			}
		}

		public ObservableGift SelectedLeftGift
		{
			get => _selectedLeftGift;
			set
			{
				_selectedLeftGift = value;
				OnPropertyChanged(nameof(SelectedLeftGift));
			}
		}

		public ObservableGift SelectedRightGift
		{
			get => _selectedRightGift;
			set
			{
				_selectedRightGift = value;
				OnPropertyChanged(nameof(SelectedRightGift));
			}
		}

		public ICommand MoveSelectedGiftToRight { get; set; }
		public ICommand MoveSelectedGiftToLeft { get; set; }
		public ICommand MoveToRight { get; set; }
		public ICommand MoveToLeft { get; set; }

		public bool IsCollectionChanged
		{
			get => _isCollectionChanged;
			set
			{
				_isCollectionChanged = value;
				OnPropertyChanged(nameof(IsCollectionChanged));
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

		public string IncludedGiftRightTitle
		{
			get => _includedGiftRightTitle;
			set
			{
				_includedGiftRightTitle = value;
				OnPropertyChanged(nameof(IncludedGiftRightTitle));
			}
		}

		public string IncludedGiftLeftTitle
		{
			get => _includedGiftLeftTitle;
			set
			{
				_includedGiftLeftTitle = value;
				OnPropertyChanged(nameof(IncludedGiftLeftTitle));
			}
		}

		public async Task<ObservableQuotaGift> OnSave()
		{
			var ret = await ApolloServiceProxy.QuotaGift.Create(_quotaGift.Entity);
			// Only BadRequest shows an error alert; other failure codes show nothing and return
			// null below.
			if (ret.StatusCode == System.Net.HttpStatusCode.BadRequest)
			{
				AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Warning"),
					LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
					LocalizationService.Globalization.Translate("TryAgainLater"),
					LocalizationService.Globalization.Translate("Ok"),
					ok => { });
			}

			if (ret.IsSuccessStatusCode)
			{
				// The reminder alert is shown before the gifts are saved.
				AlertManager.ShowAlert(AlertIdentifiers.ChangesSavedButNotAttachedGifts,
					LocalizationService.Globalization.Translate("Information"),
					LocalizationService.Globalization.Translate("DoNotForgetToAddGiftsStores") ?? "",
					LocalizationService.Globalization.Translate("Ok"), ok => { ok.Close(); });

				// Uses the id returned by Create.
				await OnQuotaGiftsSave(ret.Result.Id);

				return new ObservableQuotaGift(ret.Result);
			}

			return null;
		}

		public async Task<bool> OnUpdate()
		{
			// True if either the quota update or the gift sync succeeded; false when nothing
			// changed or both failed.
			bool result = false;
			if (QuotaGift.IsChanged)
			{
				var ret = await ApolloServiceProxy.QuotaGift.Update(_quotaGift.Entity);
				if (ret.IsSuccessStatusCode)
				{
					// Changes are accepted only after success, so a failed update stays IsChanged
					// and is sent again next time.
					QuotaGift.AcceptChanges();
					result = true;
				}
			}

			if (await OnQuotaGiftsSave(_quotaGift.Id))
			{
				result = true;
			}

			return result;
		}

		private async Task<bool> OnQuotaGiftsSave(int id)
		{
			// Returns false when the gifts were not touched, so this step adds nothing to
			// OnUpdate's result.
			if (!IsCollectionChanged)
			{
				return false;
			}

			// Sends the whole included set, one entry per gift: three included gifts give three
			// entries, each with QuotaGiftId set to id.
			var giftQuotaGifts =
				IncludingQuotaGifts.Select(x => new Models.GiftQuotaGift
					{
						GiftId = x.Id,
						QuotaGiftId = id
					})
					.AsEnumerable();
			var ret = await ApolloServiceProxy.GiftQuotaGift.Update(id, giftQuotaGifts);

			// The flag is cleared only on success, so a failed sync is tried again on the next
			// save.
			IsCollectionChanged = !ret.IsSuccessStatusCode;

			return ret.IsSuccessStatusCode;
		}
	}
}
