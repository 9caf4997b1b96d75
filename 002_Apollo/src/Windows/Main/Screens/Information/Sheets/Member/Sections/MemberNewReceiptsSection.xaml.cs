/*
 * Code-behind for a member's new-receipts section, which works on the MemberPageModel held in
 * DataContext. LoadData runs only when the mall's receipt section is visible. It fills the
 * campaign points, shops and receipt tags on that model, fetching each only while it is still
 * null, and disables the add-receipt button until loading ends. The click handlers open the
 * new-receipt popup, ask for confirmation before clearing all or only the selected unsaved
 * receipts, and show a receipt's amount, number and images in an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using Tag = Models.Tag;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public partial class MemberNewReceiptsSection
    {
        /// <summary>
        /// Read through `as`, so this is null when DataContext is not a MemberPageModel; every
        /// member below dereferences it without a check.
        /// </summary>
        private MemberPageModel Context => DataContext as MemberPageModel;

        public MemberNewReceiptsSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An async void event handler: an exception from the popup is not returned to the caller.
        /// </summary>
        internal async void OnNewReceiptClick(object sender, RoutedEventArgs e)
        {
            await Context.MemberNewReceiptModel.OpenNewReceiptPopup();
        }

        public async Task LoadData()
        {
            // When the section is hidden, nothing is fetched and the button and visibility flags
            // keep their current values.
            if (!State.CurrentMallInfo.InformationReceiptSectionIsVisible) return;
            var model = Context.MemberNewReceiptModel;
            try
            {
                // The button stays disabled for the whole load; the finally block re-enables it
                // even if a service call throws.
                model.AddNewReceiptButtonIsEnabled = false;
                model.IsNewReceiptCampaignCheckEnabledVisibility = Visibility.Visible;
                model.IsNewReceiptCampaignCheckDisabledVisibility = Visibility.Collapsed;

                // On a failed response this is set to an empty list rather than left null. A later
                // LoadData therefore skips the fetch and does not retry it.
                if (Context.CampaignPoints == null)
                {
                    var response =
                        await Function.Waiter(
                            () => global::ApolloServiceProxy.CampaignPoint.GetList(Context.Member.MobilePhone,false), PendingReceipts4Register);
                    if (!response.IsSuccessStatusCode)
                        Context.CampaignPoints = Enumerable.Empty<ObservableCampaignPoint>().ToList();
                    else
                    {
                        // Sorts by campaign name ascending, then by points descending within a
                        // name: A/10, B/5, A/50 becomes A/50, A/10, B/5.
                        var ordered = response.Result
                            .OrderBy(x => x.CampaignName)
                            .ThenByDescending(x => x.Points)
                            .ToList();

                        Context.CampaignPoints = ordered.Select(x => new ObservableCampaignPoint(x)).ToList();
                    }

                    // Runs only after a fresh fetch, once CampaignPoints has been set to either
                    // the fetched list or the empty one.
                    model.IsNewReceiptCampaignCheckEnabledControl();
                }

                // If either list is missing, both are rebuilt from one call. On failure both stay
                // as they were, so the fetch is tried again on the next load.
                if (Context.Shops == null || Context.AllShops==null)
                {
                    var response =
                        await Function.Waiter(
                            () => global::ApolloServiceProxy.Shop.GetList(), PendingReceipts4Register);
                    if (response.IsSuccessStatusCode)
                    {
                        Context.AllShops=response.Result.Select(x => new ObservableShop(x)).ToList();
                        // Shops keeps only active shops, while AllShops keeps every shop; each
                        // list wraps its own ObservableShop instances.
                        Context.Shops =response.Result.Where(x => x.IsActive).Select(x => new ObservableShop(x)).ToList();
                    }
                }

                if (Context.ReceiptTags == null)
                {
                    var response =
                        await Function.Waiter(
                            () => global::ApolloServiceProxy.Tag.GetListByTo(TagTypes.Receipt.ToString()), PendingReceipts4Register);
                    if (response.IsSuccessStatusCode)
                    {
                        Context.ReceiptTags = new ObservableList<Tag>(response.Result);
                    }
                }
            }
            finally
            {
                model.AddNewReceiptButtonIsEnabled = true;
            }
        }


        private void OnClearAllNewReceipts(object sender, RoutedEventArgs e)
        {
            // Only the second callback acts on the list; the first does nothing.
            AlertManager.ShowAlert(AlertManager.AlertType.Warning, Globalization.Translate("Warning"), Globalization.Translate("UnsavedReceiptsDeleteConfirm"), Globalization.Translate("Cancel"), Globalization.Translate("Ok"), n => { }, p =>
            {
                Context.MemberNewReceiptModel.NewReceipts.Clear();
            }, true, true);
        }

        private void OnClearSelectedNewReceipts(object sender, RoutedEventArgs e)
        {
            // The count shown is read when the alert is built, not when it is confirmed.
            AlertManager.ShowAlert(AlertManager.AlertType.Warning, Globalization.Translate("Warning"), $"({Context.MemberNewReceiptModel.SelectedNewReceiptsCount}) {Globalization.Translate("SelectedUnsavedReceiptsDeleteConfirm")}", Globalization.Translate("Cancel"), Globalization.Translate("Ok"), n => { }, p =>
            {
                // Removes one selected receipt per pass and rescans from the start each time, so
                // the collection is never changed while a query is enumerating it. The loop ends
                // once no receipt is selected.
                while (Context.MemberNewReceiptModel.NewReceipts.Any(r => r.IsSelected == true))
                {
                    Context.MemberNewReceiptModel.NewReceipts.Remove(Context.MemberNewReceiptModel.NewReceipts.First(r => r.IsSelected == true));
                }
            }, true, true);
        }

        private void ImageDetail_OnClick(object sender, RoutedEventArgs e)
        {
            // The button's CommandParameter must hold an ObservableReceipt. A receipt with no
            // images opens no alert.
            var receipt = (ObservableReceipt) ((Button) sender).CommandParameter;
            if (!receipt.Images.Any()) return;

            var stackPanel = new StackPanel();


            var panel = new StackPanel {Orientation = System.Windows.Controls.Orientation.Horizontal};
            stackPanel.Children.Add(panel);


            var amountMB=new MaterialBox {Header = Globalization.Translate("Amount"), Content = new Label{Content= receipt.Amount }};
            panel.Children.Add(amountMB);

            var numberMB=new MaterialBox {Header = Globalization.Translate("Number"), Content = new Label{Content= receipt.Number } };
            panel.Children.Add(numberMB);


            // Four images per row, so six images fill one row of four and a second row of two.
            var uniformGrid = new System.Windows.Controls.Primitives.UniformGrid()
            {
                Columns = 4
            };
            stackPanel.Children.Add(uniformGrid);


            foreach (var poolImage in receipt.Images)
            {
                // Browse and delete buttons are hidden, so each image is shown for viewing only.
                var imageSelector = new ImageSelector
                {
                    VisualId = poolImage.VisualId,
                    BrowseButtonIsVisible = false,
                    DeleteButtonIsVisible = false
                };
                uniformGrid.Children.Add(imageSelector);
            }



            AlertManager.ShowAlert(AlertManager.AlertType.Warning, $"{Globalization.Translate("ReceiptImages")} - {receipt.ShopBoardName}", stackPanel, Globalization.Translate("Close"), n => { }, true);

        }


    }
}
