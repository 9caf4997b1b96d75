/*
 * Code-behind for the gift details sheet section. It turns clicks and switches into changes on the
 * GiftPageModel taken from the DataContext and on its Gift. The manual and automatic activation
 * handlers keep the two activation flags opposite to each other and set the gift's activation type
 * and manual status together. The Troy switch chooses between sending all points or the market
 * price to a card, and it shows the points box only for the market price. Most handlers return
 * early when there is no model or gift.
 */
using System.Windows;
using System.Windows.Controls;
using Apollo.User_Controls;
using LocalizationService;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Globalization = LocalizationService.Globalization;

namespace Apollo.Windows.Main.Screens.Gifts.Sheets.Sections
{
    public partial class GiftDetailsSection : NavigationBases.Sheet
    {
        public GiftDetailsSection()
        {
            InitializeComponent();
            // The image info element is hidden for users at the GlobalSystem level and shown for
            // every other level.
            ImageInfo.Visibility = State.CurrentUserTokenInfo.Level == Models.UserLevel.GlobalSystem ? Visibility.Collapsed : Visibility.Visible;
        }

        private void OnAddNewStock_OnClick(object sender, RoutedEventArgs e)
        {
            var model = (GiftPageModel)DataContext;

            GiftPageModel.AddStock(model.Gift);
        }

        private void Manuel_OnClick(object sender, RoutedEventArgs e)
        {
            var model = (GiftPageModel)DataContext;
            if (model?.Gift == null)
                return;

            // Does nothing unless the model reports the manual option as checked at the time of
            // the click.
            if (!model.ManualActivationTypeChecked) return;

            model.IsManualActivationEnabled = true;
            model.IsAutomaticActivationEnabled = false;
            model.Gift.ActivationType = (int)Models.GiftActivationType.Manual;
            model.Gift.ManualActivationStatus = true;
        }

        private void Automatic_OnClick(object sender, RoutedEventArgs e)
        {
            var model = (GiftPageModel)DataContext;
            if (model?.Gift == null)
                return;

            // Mirrors the manual handler with the flags reversed and ManualActivationStatus
            // cleared.
            if (!model.AutomaticActivationTypeChecked) return;

            model.IsAutomaticActivationEnabled = true;
            model.IsManualActivationEnabled = false;
            model.Gift.ActivationType = 1;
            model.Gift.ManualActivationStatus = false;
        }

        private void ManualActivationSelector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var model = (GiftPageModel)DataContext;
            
            if (model?.Gift == null)
                return;

            // Copies the gift's active flag into its manual activation status whenever the
            // selector's choice changes.
            model.Gift.ManualActivationStatus = model.Gift.IsActive;
        }

        private void OnTroyGainTypeSwitchClicked(object sender, RoutedEventArgs e)
        {
            var model = (GiftPageModel)DataContext;
            if (model?.Gift is not { } || sender is not CheckBox chk)
                return;

            model.TroyGiftGainType = chk.IsChecked ?? false;
            // Points are reset to 1 on every toggle, in either direction, before the chosen mode
            // is applied.
            model.Gift.Points = 1;

            if (model.TroyGiftGainType)
            {
                model.TroyGiftGainTypeText = Globalization.Translate("SendAllPointsToCard");
                model.Gift.TroyGainType = (int)Models.GiftTroyGainType.Points;
                // All points go to the card, so the points entry box is hidden.
                MBPoints.Visibility = Visibility.Collapsed;
            }
            else
            {
                model.TroyGiftGainTypeText = Globalization.Translate("SendMarketPriceToCard");
                model.Gift.TroyGainType = (int)Models.GiftTroyGainType.MarketPrice;
                model.Gift.Points = model.Gift.Points <= 0 ? 1 : model.Gift.Points;
                MBPoints.Visibility = Visibility.Visible;
            }
        }
    }
}
