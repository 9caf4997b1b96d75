/*
 * Code-behind for a two-list shop picker on the multiplier page, whose view model it reaches by
 * casting the DataContext to MultiplierPageModel. RefreshData loads the active shops for a
 * transaction type and the shops already included in the multiplier, splits them into included and
 * excluded lists, and attaches a handler that stamps the multiplier's update time. Double-clicks
 * pass the current selection to the view model's move commands, and a click handler flips an
 * inclusion flag.
 */
using Apollo.NavigationBases;
using Apollo.User_Controls;
using ApolloServiceProxy;
using System;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Models;

using Apollo.Observables;

using static LocalizationService.Globalization;


using static Apollo.Function;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Apollo.Windows.Main.Screens.Multiplier.Sheets.Sections
{
    public partial class MultiplierIncludedShopsSection : Sheet
    {
        public MultiplierIncludedShopsSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Double-clicking passes the right-hand selection to the move-to-left command; the handler
        /// below does the same in the other direction.
        /// </summary>
        private void OnDblClickMoveToLeft(object sender , MouseButtonEventArgs e)
        {
            var vm = (DataContext as MultiplierPageModel).MultiplierIncludedShopsSectionModel;
            vm.MoveSelectedToLeft.Execute(vm.SelectedRight);
        }
        private void OnDblClickMoveToRight(object sender , MouseButtonEventArgs e)
        {
            var vm = (DataContext as MultiplierPageModel).MultiplierIncludedShopsSectionModel;
            vm.MoveSelectedToRight.Execute(vm.SelectedLeft);
        }

        private void OnAreSelectedShopsIncludedToMultiplierClick(object sender , System.Windows.RoutedEventArgs e)
        {
            var context = (MultiplierPageModel) DataContext;

            // Normal transactions flip the shop inclusion flag, and every other transaction type
            // flips the QR code flag, so one control serves both modes.
            if(context.MultiplierIncludedShopsSectionModel.TransactionType is TransactionType.Normal)
                context.Multiplier.AreSelectedShopsIncluded = !context.Multiplier.AreSelectedShopsIncluded;

            else 
                context.Multiplier.AreSelectedQrCodesIncluded = !context.Multiplier.AreSelectedQrCodesIncluded;
        }

        public async Task RefreshData(TransactionType transactionType)
        {
            var context = (MultiplierPageModel)DataContext;
            // Both lists start out as one shared empty collection, so if a request below fails,
            // the section shows nothing instead of the shops from the previous load.
            context.MultiplierIncludedShopsSectionModel.NotIncludingShops = context.MultiplierIncludedShopsSectionModel.IncludingShops = new ();
            context.MultiplierIncludedShopsSectionModel.UpToDateNotIncludedShops = context.MultiplierIncludedShopsSectionModel.UpToDateIncludedShops = new ();

            // تمام فروشگاه ها
            var allShopsResult = await Waiter(() => ApolloServiceProxy.Shop.GetList(activeness: ActivenessFilter.OnlyActives , transactionType: (int?)transactionType) , NotIncludingShopsListView);
            if (allShopsResult.IsSuccessStatusCode is false) return;
            
            var allShops = allShopsResult.Result ?? new List<Models.Shop>();

            // فروشگاه های واردشده به تنظیمات تخفیف هدیه
            var multiplierIncludedShopsResult = await Waiter(() => ApolloServiceProxy.MultiplierIncludedShop.GetList(context.Multiplier.Id));
            // If the included shops request fails, both lists stay empty and no change handler is attached.
            if (multiplierIncludedShopsResult.IsSuccessStatusCode is false) return;
            // An empty result for included shops counts as none included, so every active
            // shop lands in the excluded list.
            var multiplierIncludedShops = multiplierIncludedShopsResult.Result ?? new List<Models.MultiplierIncludedShop>();

            var allObservableShops = allShops.Select(x => new ObservableShop(x)).ToList();
            // Inclusion is matched by board name, not by id. With active shops A, B and C and one
            // included record for B, the included list is [B] and the excluded list is [A, C]. An
            // included record whose board name matches no active shop is dropped.
            var includedShops = allObservableShops.Where(x => multiplierIncludedShops.Any(y => x.BoardName == y.ShopBoardName)).ToList();
            var notIncludedShops = allObservableShops.Where(x => includedShops.All(y => x.BoardName != y.BoardName)).ToList();

            // The observable collections copy these lists, so moves made in the UI change only the
            // collections, while the UpToDate lists keep the split as it was loaded.
            context.MultiplierIncludedShopsSectionModel.NotIncludingShops = new ObservableCollection<ObservableShop>(notIncludedShops);
            context.MultiplierIncludedShopsSectionModel.UpToDateNotIncludedShops  = notIncludedShops;
            context.MultiplierIncludedShopsSectionModel.IncludingShops = new ObservableCollection<ObservableShop>(includedShops);
            context.MultiplierIncludedShopsSectionModel.UpToDateIncludedShops  = includedShops;

            // ثبت رویداد های تغییر موضوع
            context.MultiplierIncludedShopsSectionModel.PropertyChanged -= OnPropertyChanged;
            context.MultiplierIncludedShopsSectionModel.PropertyChanged += OnPropertyChanged;

            // Runs on every property change but acts only when IsCollectionChanged is raised and
            // true, then stamps the multiplier with the local time; a change back to false leaves
            // the stamp as it is.
            void OnPropertyChanged(object s , PropertyChangedEventArgs e)
            {
                if (e.PropertyName is "IsCollectionChanged"
                    && context.MultiplierIncludedShopsSectionModel.IsCollectionChanged)
                    context.Multiplier.UpdatedDateTime = DateTime.Now;
            }
        }
    }
}
