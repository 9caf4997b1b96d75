/*
 * Holds the state behind a member search (search text, results, chosen member, live report data
 * and two support-menu collections) and opens the chosen member's sheet. Setting the search text
 * also sets SearchStringLength, so two notifications fire: SearchStringLength's first, then
 * MemberSearchString's. OpenSelectedItemInNewTab reuses a sheet already open for the member's
 * mobile phone number or builds a new one, then makes it active on the current screen.
 */
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Search
{
    public class MemberSearchModel : Observable, IListableModel
    {
        private string _memberSearchString;
        private List<ObservableMember> _searchResults;
        private int _searchStringLength;
        private LiveDataModel _liveDataModel;
        private ObservableCollection<SupportCategory> _campaignSectionSupportMenu;
        private ObservableCollection<SupportCategory> _campaignSectionSupportDocMenu;

        public string MemberSearchString
        {
            get { return _memberSearchString; }
            // SearchStringLength tracks the length of the search text, not the number of results.
            // Assigning null throws here.
            set { _memberSearchString = value; SearchStringLength = _memberSearchString.Length; OnPropertyChanged(); }
        }
        public List<ObservableMember> SearchResults
        {
            get { return _searchResults; }
            set { _searchResults = value; OnPropertyChanged(); }
        }

        public int SearchStringLength
        {
            get { return _searchStringLength; }
            set { _searchStringLength = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Plain auto-property: setting it raises no change notification, and
        /// OpenSelectedItemInNewTab does nothing while it is null.
        /// </summary>
        public ObservableMember SelectedMember { get; set; }

        public LiveDataModel LiveDataModel
        {
            get { return _liveDataModel; }
            set { _liveDataModel = value; OnPropertyChanged(); }
        }

        public ObservableCollection<SupportCategory> CampaignSectionSupportMenu
        {
            get { return _campaignSectionSupportMenu; }
            set { _campaignSectionSupportMenu = value; OnPropertyChanged(); }
        }


        public ObservableCollection<SupportCategory> CampaignSectionSupportDocMenu
        {
            get { return _campaignSectionSupportDocMenu; }
            set { _campaignSectionSupportDocMenu = value; OnPropertyChanged(); }
        }

        public void OpenSelectedItemInNewTab()
        {
            if (SelectedMember == null) return;

            // Empties the list in place; List<T> has no change events and the property is not
            // reassigned, so no notification is raised.
            SearchResults?.Clear();

            // The section is passed only to a newly built sheet below; a reused sheet is not given
            // it.
            Member.MemberSheetSection section = State.CurrentMallInfo.ForRegisteredMemberFirstOpenTheNewReceiptScreen ? Member.MemberSheetSection.NewReceipt : Member.MemberSheetSection.BasicInfo;

            // Sheets are looked up by the member's MobilePhone, and the null check treats null as
            // no sheet open.
            var memberSheet = NavigationManager.GetSheet(SelectedMember.MobilePhone);
            if (memberSheet == null)
            {
                memberSheet = new Member.MemberSheet(SelectedMember, section);
            }

            NavigationManager.GetActiveScreen().SetActiveSheet(memberSheet);
        }

    }
}
