/*
 * Turns double-clicks and a toggle click in the gift-list section into actions on the
 * GiftQuotaPageModel found in DataContext. A double-click runs the move command for that side,
 * with the side's current selection as the parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.NavigationBases;

namespace Apollo.Windows.Main.Screens.GiftQuota.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for QuotaGiftItemsSection.xaml
    /// </summary>
    public partial class QuotaGiftItemsSection : Sheet
    {
        public QuotaGiftItemsSection()
        {
            InitializeComponent();
        }

        private void OnDblClickMoveToRight(object sender, MouseButtonEventArgs e)
        {
            GiftQuotaPageModel viewModel = (GiftQuotaPageModel)DataContext;
            viewModel.MoveSelectedGiftToRight.Execute(viewModel.SelectedLeftGift);
        }

        private void OnDblClickMoveToLeft(object sender, MouseButtonEventArgs e)
        {
            GiftQuotaPageModel viewModel = (GiftQuotaPageModel)DataContext;
            viewModel.MoveSelectedGiftToLeft.Execute(viewModel.SelectedRightGift);
        }

        private void OnAreSelectedGiftsIncludedToCampaignClick(object sender, RoutedEventArgs e)
        {
            GiftQuotaPageModel viewModel = (GiftQuotaPageModel)DataContext;
            // Flipping the flag raises its change notice. GiftQuotaSheet's listener uses it to
            // swap the two list titles.
            viewModel.QuotaGift.AreSelectedGiftsIncluded = !viewModel.QuotaGift.AreSelectedGiftsIncluded;
        }
    }
}
