/*
 * Code-behind for the campaign's included-shops sheet, which reads its CampaignPageModel from
 * DataContext. The double-click handlers pass the model's current selection to its move commands.
 * The toggle handler flips either the shops flag or the QR-code flag, depending on the section's
 * TransactionType. RefreshData loads the active shops of the given transaction type and the
 * campaign's included-shop entries. It splits the shops into the two lists by board name and
 * watches IsCollectionChanged so that it can stamp the campaign's UpdatedDateTime.
 */
using System;
using System.Collections;  
using System.Collections.Generic;  
using System.Collections.ObjectModel;  
using System.ComponentModel;  
using System.Diagnostics.CodeAnalysis;  
using System.Linq;  
using System.Threading.Tasks;  
using System.Windows;  
using System.Windows.Controls;  
using System.Windows.Input;  
using Apollo.Helpers;  
using Apollo.NavigationBases;  
using Apollo.Observables;  
using ApolloServiceProxy;  
using Models;  
using Function = Apollo.Function;  
using Shop = Models.Shop;
using CampaignIncludedShop = Models.CampaignIncludedShop;

namespace Apollo.Windows.Main.Screens.Campaign.Sheets.Sections  
{  
    public partial class CampaignIncludedShopsSection : Sheet  
    {  
        public CampaignIncludedShopsSection()  
        {  
            InitializeComponent();   
        }  

        /// <summary>
        /// A double-click on the right list sends SelectedRight back to the left list; the command
        /// does nothing when nothing is selected.
        /// </summary>
        private void OnDblClickMoveToLeft(object sender, MouseButtonEventArgs e)  
        {  
            var model = ((CampaignPageModel) DataContext).CampaignIncludedShopsSectionModel;  
            model.MoveSelectedToLeft.Execute(model.SelectedRight);  
        }

        /// <summary>
        /// Mirror of the handler above: SelectedLeft moves from the left list to the right one.
        /// </summary>
        private void OnDblClickMoveToRight(object sender, MouseButtonEventArgs e)  
        {  
            var model = ((CampaignPageModel) DataContext).CampaignIncludedShopsSectionModel;  
            model.MoveSelectedToRight.Execute(model.SelectedLeft);  
        }

        /// <summary>
        /// Normal transactions flip the shops flag and every other type flips the QR-code flag; the
        /// section's titles and colours are not recomputed here.
        /// </summary>
        private void OnAreSelectedShopsIncludedToCampaignClick(object sender, RoutedEventArgs e)  
        {  
            CampaignPageModel context = (CampaignPageModel) DataContext;  
            if (context.CampaignIncludedShopsSectionModel.TransactionType == TransactionType.Normal)  
                context.Campaign.AreSelectedShopsIncluded = !context.Campaign.AreSelectedShopsIncluded;  
            else  
                context.Campaign.AreSelectedQrCodesIncluded = !context.Campaign.AreSelectedQrCodesIncluded;  
        }  

        [SuppressMessage("ReSharper", "ConvertIfStatementToSwitchStatement")]  
        public async Task RefreshData(TransactionType transactionType)  
        {  
            var context = (CampaignPageModel) DataContext;  
            // Both lists are reset before any request, so an early return after a failed call
            // leaves empty lists rather than data from the previous load.
            context.CampaignIncludedShopsSectionModel.NotIncludingShops =   
                context.CampaignIncludedShopsSectionModel.IncludingShops =  
                    new ObservableCollection<ObservableShop>();  
            context.CampaignIncludedShopsSectionModel.UpToDateNotIncludedShops =   
                context.CampaignIncludedShopsSectionModel.UpToDateIncludedShops =  
                    new List<ObservableShop>();  
  
            // The transaction type is sent to the shop list call as its integer value; a failed
            // status ends the refresh with both lists still empty.
            ApiResult<IEnumerable<Shop>> shopsResult = await Function.Waiter(() => ApolloServiceProxy.Shop.GetList(ActivenessFilter.OnlyActives, (int) transactionType), NotIncludingQuotaGiftsListView);  
            if (!shopsResult.IsSuccessStatusCode)  
                return;  

            // A successful call with a null result is treated as no shops.
            IEnumerable<Shop> shops = shopsResult.Result ?? new List<Shop>();  

            // If the campaign lookup fails, both lists stay empty too. An empty one counts as no
            // included shops, so every shop lands on the left.
            ApiResult<IEnumerable<CampaignIncludedShop>> campaignIncludedShopsResult = await Function.Waiter(() => ApolloServiceProxy.CampaignIncludedShop.GetList(context.Campaign.Id), IncludingQuotaGiftsListView);  
            if (!campaignIncludedShopsResult.IsSuccessStatusCode)  
                return;  
            IEnumerable<CampaignIncludedShop> campaignIncludedShops = campaignIncludedShopsResult.Result ?? new List<CampaignIncludedShop>();  

            List<ObservableShop> allShops =  
                shops.Select(x => new ObservableShop(x)).ToList();  
            // Shops match included entries by board name. Example: shops A, B, C and one entry
            // with ShopBoardName B give an included list [B] and a not-included list [A, C].
            // Entries naming a shop that was not returned are dropped.
            List<ObservableShop> includedShops =   
                allShops.Where(x => campaignIncludedShops.Any(y => x.BoardName == y.ShopBoardName)).ToList();  
            List<ObservableShop> notIncludedShops =  
                allShops.Where(x => includedShops.All(y => x.BoardName != y.BoardName)).ToList();  
            // Copies IsActive from the allShops entry that has the same board name; when board
            // names repeat, the last match wins.
            for (int i = 0; i < includedShops.Count; i++)  
            {  
                for (int k = 0; k < allShops.Count; k++)  
                {  
                    if (allShops[k].BoardName == includedShops[i].BoardName)  
                    {  
                        includedShops[i].IsActive = allShops[k].IsActive;  
                    }  
                }  
            }  
            // The ObservableCollection constructor copies the list, so moves in the UI change the
            // displayed collections while the UpToDate lists keep the loaded split.
            context.CampaignIncludedShopsSectionModel.NotIncludingShops = new ObservableCollection<ObservableShop>(notIncludedShops);  
            context.CampaignIncludedShopsSectionModel.UpToDateNotIncludedShops = notIncludedShops;  
            context.CampaignIncludedShopsSectionModel.IncludingShops = new ObservableCollection<ObservableShop>(includedShops);  
            context.CampaignIncludedShopsSectionModel.UpToDateIncludedShops = includedShops;  

            context.CampaignIncludedShopsSectionModel.PropertyChanged -= Changed;  
            context.CampaignIncludedShopsSectionModel.PropertyChanged += Changed;  

            // Stamps the campaign with local time whenever IsCollectionChanged is raised while its
            // value is true.
            void Changed(object s, PropertyChangedEventArgs e)  
            {  
                if (e.PropertyName == "IsCollectionChanged" && context.CampaignIncludedShopsSectionModel.IsCollectionChanged)  
                    context.Campaign.UpdatedDateTime = DateTime.Now;  
            }  
        }  
    }  
}  
