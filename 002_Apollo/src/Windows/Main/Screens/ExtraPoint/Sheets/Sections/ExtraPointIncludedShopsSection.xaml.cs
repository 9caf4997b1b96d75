/*
 * Code-behind for the section where shops move between an included and a not-included list for an
 * extra point. It works through the ExtraPointIncludedShopsSectionModel held on the page model in
 * DataContext. Double clicks run the model's single-shop move commands with the current selection,
 * and a click flips whether the selected shops are included. RefreshData empties both lists, then
 * loads active shops for a transaction type and the extra point's included-shop records. It splits
 * the shops by board name and subscribes so that a change to the included list stamps the extra
 * point's UpdatedDateTime.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Threading.Tasks;
using Apollo.Observables;
using Models;
using ApolloServiceProxy;
using Newtonsoft.Json;

namespace Apollo.Windows.Main.Screens.ExtraPoint.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for ExtraPointIncludedShopsSection.xaml
    /// </summary>
    public partial class ExtraPointIncludedShopsSection : Apollo.NavigationBases.Sheet
    {
        public ExtraPointIncludedShopsSection()
        {
            InitializeComponent();
        }

        private void OnDblClickMoveToLeft(object sender, MouseButtonEventArgs e)
        {
            // Moves the right-hand selection to the not-including list; Execute runs without
            // CanExecute, so a null selection is stopped by the command's own null check.
            ExtraPointIncludedShopsSectionModel model = ((ExtraPointPageModel) DataContext).ExtraPointIncludedShopsSectionModel;
            model.MoveSelectedToLeft.Execute(model.SelectedRight);
        }

        private void OnDblClickMoveToRight(object sender, MouseButtonEventArgs e)
        {
            ExtraPointIncludedShopsSectionModel model = ((ExtraPointPageModel)DataContext).ExtraPointIncludedShopsSectionModel;
            model.MoveSelectedToRight.Execute(model.SelectedLeft);
        }

        private void OnAreSelectedShopsIncludedToExtraPointClick(object sender, RoutedEventArgs e)
        {
            ExtraPointPageModel context = (ExtraPointPageModel)DataContext;
            // Only flips the flag on the extra point; the section model reads it to pick titles
            // and brushes in its constructor alone.
            context.ExtraPoint.AreSelectedShopsIncluded = !context.ExtraPoint.AreSelectedShopsIncluded;
        }

        public async Task RefreshData(TransactionType transactionType)
        {
            var context = (ExtraPointPageModel)DataContext;

            // The chained assignment puts one shared empty collection in both lists, and the
            // UpToDate pair likewise share one empty list, so a failed call below leaves both
            // sides empty.
            context.ExtraPointIncludedShopsSectionModel.NotIncludingShops =
                context.ExtraPointIncludedShopsSectionModel.IncludingShops = new ObservableCollection<ObservableShop>();

            context.ExtraPointIncludedShopsSectionModel.UpToDateNotIncludedShops =
                context.ExtraPointIncludedShopsSectionModel.UpToDateIncludedShops = new List<ObservableShop>();

            // Asks only for active shops of the given transaction type, passed as its integer
            // value; a null result counts as no shops.
            var shopsApiRes = await Function.Waiter(() => ApolloServiceProxy.Shop.GetList(ActivenessFilter.OnlyActives, (int)transactionType),
                NotIncludingShopsListView);

            if (!shopsApiRes.IsSuccessStatusCode) return;

            var shops = shopsApiRes.Result ?? new List<Models.Shop>();

            // The second call passes no elements to the waiter.
            var extraPointIncludedShopsApiRes = await Function.Waiter(() => ApolloServiceProxy.ExtraPointIncludedShop.GetList(context.ExtraPoint.Id),
                Array.Empty<UIElement>());

            if (!extraPointIncludedShopsApiRes.IsSuccessStatusCode) return;

            IEnumerable<Models.ExtraPointIncludedShop>
                extraPointIncludedShops = extraPointIncludedShopsApiRes.Result ?? new List<Models.ExtraPointIncludedShop>();

            // Shops match included-shop records by board name. Example: shops A, B and C with a
            // record for B give including [B] and not including [A, C]; shops that share a board
            // name all land on the same side.
            var items = shops.Select(x => new ObservableShop(x)).ToList();

            var includedShops = items.Where(x => extraPointIncludedShops.Any(y => x.BoardName == y.ShopBoardName)).ToList();

            var notIncludedShops =
                items.Where(x => includedShops.All(y => x.BoardName != y.BoardName)).ToList();


            // Each ObservableCollection copies the items into its own storage, while the UpToDate
            // properties keep the lists themselves, so moves in the shown collections leave the
            // UpToDate lists unchanged.
            context.ExtraPointIncludedShopsSectionModel.NotIncludingShops = new ObservableCollection<ObservableShop>(notIncludedShops);
            context.ExtraPointIncludedShopsSectionModel.UpToDateNotIncludedShops = notIncludedShops;

            context.ExtraPointIncludedShopsSectionModel.IncludingShops = new ObservableCollection<ObservableShop>(includedShops);
            context.ExtraPointIncludedShopsSectionModel.UpToDateIncludedShops = includedShops;

            context.ExtraPointIncludedShopsSectionModel.PropertyChanged -= (sender, e) =>
            {
                if (e.PropertyName == nameof(context.ExtraPointIncludedShopsSectionModel.IsCollectionChanged) &&
                    context.ExtraPointIncludedShopsSectionModel.IsCollectionChanged)
                {
                    context.ExtraPoint.UpdatedDateTime = DateTime.Now;
                }
            };

            // IsCollectionChanged is set by the handler that the IncludingShops setter attaches;
            // each time it reads true, UpdatedDateTime becomes the local current time.
            context.ExtraPointIncludedShopsSectionModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(context.ExtraPointIncludedShopsSectionModel.IsCollectionChanged) &&
                    context.ExtraPointIncludedShopsSectionModel.IsCollectionChanged)
                {
                    context.ExtraPoint.UpdatedDateTime = DateTime.Now;
                }
            };
        }
    }
}
