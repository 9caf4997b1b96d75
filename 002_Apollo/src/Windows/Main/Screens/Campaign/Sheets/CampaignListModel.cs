/*
 * Holds the campaign list's view state and opens the selected campaign in a sheet. It fetches the
 * campaign fresh by id, reuses any open sheet with the same generated sheet id or else creates
 * one, and makes that sheet active on the current screen.
 */
using System;
using Apollo.NavigationBases;
using Apollo.Observables;
using Models;
using ApolloServiceProxy;
using System.Windows.Data;
using System.Windows;


namespace Apollo.Windows.Main.Screens.Campaign.Sheets
{
    public class CampaignListModel : Observable, IListableModel
    {

        #region Members

        private ListCollectionView _campaignListResults;
        /// <summary>
        /// The setter raises a change notification, so bound lists refresh when the whole view is
        /// replaced.
        /// </summary>
        public ListCollectionView CampaignListResults { get => _campaignListResults; set { _campaignListResults = value; OnPropertyChanged("CampaignListResults"); } }
        public ObservableCampaign SelectedCampaign { get; set; }
        /// <summary>
        /// Detail actions show only for content-management users; every other level collapses them.
        /// </summary>
        public Visibility DetailActionsVisibility => State.CurrentUserTokenInfo.Level == UserLevel.ContentManagement ? Visibility.Visible : Visibility.Collapsed;


        #endregion


        public async void OpenSelectedItemInNewTab()
        {
            if (SelectedCampaign == null) return;

            var result = await ApolloServiceProxy.Campaign.GetById(SelectedCampaign.Id);

            Sheet selectedSheet = NavigationManager.GetSheet(CampaignSheet.GenerateSheetId(new ObservableCampaign(result.Result )))
                ?? new CampaignSheet(new ObservableCampaign(result.Result));

            NavigationManager.GetActiveScreen().SetActiveSheet(selectedSheet);
        }



    }

}
