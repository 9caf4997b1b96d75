/*
 * Code-behind for the section that splits shops into included and not-included lists for a point
 * quota. Double-clicks run the section model's move commands on the current selection, and the
 * include button flips one of two inclusion flags depending on the transaction type. RefreshData
 * loads all shops and the quota's included shops from the service proxy and splits them by board
 * name. It then wires a handler that stamps the quota's update time whenever the section reports
 * changed collections. Every handler assumes DataContext is a PointQuotaPageModel.
 */
using Apollo.NavigationBases;
using Apollo.Observables;
using ApolloServiceProxy;
using Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Apollo.Windows.Main.Screens.PointQuota.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for PointQuotaIncludedShopsSection.xaml
    /// </summary>
    public partial class PointQuotaIncludedShopsSection : Sheet
    {
        public PointQuotaIncludedShopsSection()
        {
            InitializeComponent();
        }
        private void OnDblClickMoveToLeft(object sender, MouseButtonEventArgs e)
        {
            // If DataContext is not a PointQuotaPageModel, the "as" cast yields null and the
            // member access throws.
            var model = (DataContext as PointQuotaPageModel).PointQuotaIncludedShopsSectionModel;
            // Moves the item selected in the right-hand list to the left by passing SelectedRight
            // as the command parameter.
            model.MoveSelectedToLeft.Execute(model.SelectedRight);
        }

        private void OnDblClickMoveToRight(object sender, MouseButtonEventArgs e)
        {
            var model = (DataContext as PointQuotaPageModel).PointQuotaIncludedShopsSectionModel;
            model.MoveSelectedToRight.Execute(model.SelectedLeft);
        }
        private void OnAreSelectedShopsIncludedToPointQuotaClick(object sender, RoutedEventArgs e)
        {
            var model = (DataContext as PointQuotaPageModel);
            // TransactionType.All toggles the shop inclusion flag; any other transaction type
            // toggles the QR-code inclusion flag instead.
            if (model.PointQuotaIncludedShopsSectionModel.TransactionType == TransactionType.All)
                model.PointQuota.AreSelectedShopsIncluded = !model.PointQuota.AreSelectedShopsIncluded;
            else
                model.PointQuota.AreSelectedQrCodesIncluded = !model.PointQuota.AreSelectedQrCodesIncluded;

        }

        public async Task RefreshData(TransactionType transactionType)
        {
            var context = (PointQuotaPageModel)DataContext;
            // Clears both sides before any request is made. The chained assignment makes both
            // properties share one empty collection, and the same holds for the two lists on the
            // next line.
            context.PointQuotaIncludedShopsSectionModel.NotIncludingShops = context.PointQuotaIncludedShopsSectionModel.IncludingShops = new System.Collections.ObjectModel.ObservableCollection<ObservableShop>();
            context.PointQuotaIncludedShopsSectionModel.UpToDateNotIncludedShops = context.PointQuotaIncludedShopsSectionModel.UpToDateIncludedShops = new System.Collections.Generic.List<ObservableShop>();
            // Requests shops of every activeness, passing the transaction type as its integer
            // value.
            var resultShops = await Function.Waiter(() => ApolloServiceProxy.Shop.GetList(ActivenessFilter.All, (int)transactionType), NotIncludingShopsListView);
            // When the shop request fails, the method returns here and leaves both sides empty.
            if (!resultShops.IsSuccessStatusCode) return;
            var shops = resultShops.Result ?? new System.Collections.Generic.List<Models.Shop>();
            // A failed included-shop call leaves the lists empty too; a null result is treated as
            // nothing included.
            var resultIncludedShops = await Function.Waiter(() => ApolloServiceProxy.PointQuotaIncludedShop.GetList(context.PointQuota.Id));
            if (!resultIncludedShops.IsSuccessStatusCode) return;
            var pointQuotaIncludedShops = resultIncludedShops.Result ?? new System.Collections.Generic.List<Models.PointQuotaIncludedShop>();
            var allShops = shops.Select(x => new ObservableShop(x)).ToList();
            // A shop counts as included when some included-shop record has a ShopBoardName equal
            // to the shop's BoardName. For example, shops A, B and C with records for B give
            // included [B].
            var includedShops = allShops.Where(x => pointQuotaIncludedShops.Any(y => x.BoardName == y.ShopBoardName)).ToList();
            // Board names are also used to take the complement, so in the example above the
            // not-included side is [A, C].
            var notIncludedShopsModel = allShops.Where(x => includedShops.All(y => x.BoardName != y.BoardName)).ToList();
            // The observable collections are built as separate collections, so moves made in the
            // view leave the UpToDate lists as they were at load time.
            context.PointQuotaIncludedShopsSectionModel.NotIncludingShops = new System.Collections.ObjectModel.ObservableCollection<ObservableShop>(notIncludedShopsModel);
            context.PointQuotaIncludedShopsSectionModel.UpToDateNotIncludedShops = notIncludedShopsModel;
            context.PointQuotaIncludedShopsSectionModel.IncludingShops = new System.Collections.ObjectModel.ObservableCollection<ObservableShop>(includedShops);
            context.PointQuotaIncludedShopsSectionModel.UpToDateIncludedShops = includedShops;
            context.PointQuotaIncludedShopsSectionModel.PropertyChanged -= (s, e) =>
            {
                if (e.PropertyName == "IsCollectionChanged" && context.PointQuotaIncludedShopsSectionModel.IsCollectionChanged)
                {
                    context.PointQuota.UpdatedDateTime = DateTime.Now;
                }
            };
            // Whenever the section raises IsCollectionChanged while that flag is true, the quota's
            // UpdatedDateTime is set to the current local time.
            context.PointQuotaIncludedShopsSectionModel.PropertyChanged += (s, e) =>
              {
                  if (e.PropertyName == "IsCollectionChanged" && context.PointQuotaIncludedShopsSectionModel.IsCollectionChanged)
                  {
                      context.PointQuota.UpdatedDateTime = DateTime.Now;
                  }
              };
        }
    }
}
