/*
 * Holds the state behind the gift quota list: the campaign collection, two paged quota lists kept
 * apart as per-member and global, three search filters and a skip offset for each list. Setting
 * any search filter resets both skip offsets to zero before raising its change notification, so
 * whatever reacts to that notification sees paging already restarted. The collection properties
 * notify only when they are replaced, while the selections and offsets are plain properties that
 * raise nothing. Opening the selected quota reuses a sheet already created under its generated id.
 */
using System;
using System.Collections.ObjectModel;
using Apollo.NavigationBases;
using LocalizationService;
using Apollo.Observables;

namespace Apollo.Windows.Main.Screens.GiftQuota.Sheets
{
    public class GiftQuotaListModel : Models.Observable, IListableModel
    {
        private ObservableCollection<ObservableCampaign> _campaigns;
        private ObservablePagedCollection<ObservableQuotaGift> _perMemberQuotaList;
        private ObservablePagedCollection<ObservableQuotaGift> _perGlobalQuotaList;
        private string _searchQuotaNameText;
        private string _searchGiftNameText;
        private DateTime? _searchDateValue;

        public ObservableCampaign SelectedCampaign { get; set; }
        public ObservableQuotaGift SelectedQuota { get; set; }
        public ObservablePagedCollection<ObservableQuotaGift> PerMemberQuotaList
        {
            get { return _perMemberQuotaList; }
            set
            {
                _perMemberQuotaList = value;
                OnPropertyChanged(nameof(PerMemberQuotaList));
            }
        }

        public ObservablePagedCollection<ObservableQuotaGift> PerGlobalQuotaList
        {
            get { return _perGlobalQuotaList; }
            set
            {
                _perGlobalQuotaList = value;
                OnPropertyChanged(nameof(PerGlobalQuotaList));
            }
        }

        public ObservableCollection<ObservableCampaign> Campaigns
        {
            get { return _campaigns; }
            set
            {
                _campaigns = value; 
                OnPropertyChanged(nameof(Campaigns));
            }
        }
        public string SearchQuotaNameText
        {
            get { return _searchQuotaNameText; }
            set
            {
                _searchQuotaNameText = value;
                // Both offsets go back to zero whichever list is on display, and assigning them
                // raises no notification of its own.
                PerMemberSkip = PerGlobalSkip = 0;
                OnPropertyChanged(nameof(SearchQuotaNameText));
            }
        }
        public string SearchGiftNameText
        {
            get { return _searchGiftNameText; }
            set
            {
                _searchGiftNameText = value;
                PerMemberSkip = PerGlobalSkip = 0;
                OnPropertyChanged(nameof(SearchGiftNameText));
            }
        }
        public DateTime? SearchDateValue
        {
            get { return _searchDateValue; }
            set
            {
                _searchDateValue = value;
                PerMemberSkip = PerGlobalSkip = 0;
                OnPropertyChanged(nameof(SearchDateValue));
            }
        }
        /// <summary>
        /// Fixed page size of 15, get-only and never assigned elsewhere in the class.
        /// </summary>
        public int RecordCountOfPage { get; } = 15;
        public int PerMemberSkip { get; set; }
        public int PerGlobalSkip { get; set; }

        public void OpenSelectedItemInNewTab()
        {
            if (SelectedQuota == null) return;
            // Looking up the generated id first means opening the same quota twice activates the
            // existing sheet instead of building a second one; only a miss constructs a new sheet
            // from the quota and the campaign list.
            Sheet sheet = NavigationManager.GetSheet(GiftQuotaSheet.GenerateSheetId(SelectedQuota)) ??
                                  new GiftQuotaSheet(SelectedQuota, Campaigns);
            NavigationManager.GetActiveScreen().SetActiveSheet(sheet);
        }
    }
}
