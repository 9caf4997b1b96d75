/*
 * Code-behind for the tags section that turns clicks into commands on the MallSettingsModel found
 * in DataContext. Each handler reads DataContext again instead of relying on an earlier cached
 * value.
 */
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using LocalizationService;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using MenuItem = System.Windows.Controls.MenuItem;
using RoutedEventArgs = System.Windows.RoutedEventArgs;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using System.Windows.Controls;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections {
    public partial class TagsSection {

        private MallSettingsModel _parentModel;

        public TagsSection() {
            InitializeComponent();
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            _parentModel = (MallSettingsModel)DataContext;
            // The clicked TextBlock is passed on as the command parameter.
            _parentModel.OpenTagContextMenuItemsCommand.Execute(sender);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e) {
            _parentModel = (MallSettingsModel)DataContext;
            // Each menu item's DataContext is the tag row it belongs to.
            var tag = (ObservableTag)((MenuItem)sender).DataContext;
            // SelectedTag is set before the command runs, so the model knows which tag the modal
            // edits.
            _parentModel.SelectedTag = tag;
            _parentModel.OpenTagModalCommand.Execute(tag);
        }

        private void MenuItemDelete_Click(object sender, RoutedEventArgs e) {
            _parentModel = (MallSettingsModel)DataContext;
            var tag = (ObservableTag)((MenuItem)sender).DataContext;
            _parentModel.SelectedTag = tag;
            // The delete command receives only the tag's Id, not the tag object.
            _parentModel.DeleteTagCommand.Execute(tag.Id);
        }
    }
}
