/*
 * Handles mouse and menu events for a sheet listing receipt reject reasons by forwarding them to
 * commands on the parent settings model. Each handler reads that model from the sheet's
 * DataContext, and the edit and delete handlers take the clicked item from the menu item's own
 * DataContext.
 */
using Models;
using Apollo.NavigationBases;
using Apollo.Observables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for ReceiptRejectReasonsSection.xaml
    /// </summary>
    public partial class ReceiptRejectReasonsSection : Sheet
    {
        /// <summary>
        /// Reassigned at the start of every handler, so it always holds the DataContext current at
        /// the click.
        /// </summary>
        private MallSettingsModel _parentModel;
        public ReceiptRejectReasonsSection()
        {
            InitializeComponent();
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A direct cast, so this throws if the DataContext is not a MallSettingsModel.
            _parentModel = (MallSettingsModel)DataContext;

            _parentModel.OpenReceiptRejectReasonContextMenuItemsCommand.Execute(sender);
        }

        private void MenuEditItem_Click(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;

            // The menu item's DataContext is the reason row the menu was opened on.
            ObservableReceiptRejectReason data = (ObservableReceiptRejectReason)((MenuItem)sender).DataContext;

            // The selection is set before the command runs, so the model's selection matches the
            // item passed to the command.
            _parentModel.SelectedPendingReceiptRejectReasons = data;

            _parentModel.OpenReceiptRejectReasonModalCommand.Execute(data);
        }

        private void MenuIDeleteItem_Click(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;

            ObservableReceiptRejectReason data = (ObservableReceiptRejectReason)((MenuItem)sender).DataContext;

            // Same order as in the edit handler: select first, then run the command.
            _parentModel.SelectedPendingReceiptRejectReasons = data;

            _parentModel.ReceiptRejectReasonDeleteCommand.Execute(data);
        }
    }
}
