/*
 * Forwards occupation clicks in this sheet section to the mall settings view model: clicking a
 * text block opens the occupation context menu, and the menu's edit and delete items mark the
 * clicked occupation as selected before running the modal or delete command.
 */
namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    using Apollo.NavigationBases;
    using Apollo.Observables;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    ///     Logique d'interaction pour OccupationSection.xaml
    /// </summary>
    public partial class OccupationSection : Sheet
    {
        /// <summary>
        /// Each handler reassigns this from DataContext, so it holds whatever data context is
        /// current at click time.
        /// </summary>
        private MallSettingsModel _parentModel;
        public OccupationSection()
        {
            InitializeComponent();
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            _parentModel.OpenOccupationContextMenuItemsCommand.Execute(sender);
        }

        private void MenuEditItem_Click(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            // A menu item whose DataContext is not an ObservableOccupation makes this cast throw
            // InvalidCastException.
            var occupationToEdit = (ObservableOccupation)((MenuItem)sender).DataContext;
            _parentModel.SelectedOccupation = occupationToEdit;
            _parentModel.OpenOccupationModalCommand.Execute(occupationToEdit);
        }

        private void MenuIDeleteItem_Click(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            var occupationToDelete = (ObservableOccupation)((MenuItem)sender).DataContext;
            _parentModel.SelectedOccupation = occupationToDelete;
            // The delete command receives the occupation's name, not the object.
            _parentModel.OccupationDeleteCommand.Execute(occupationToDelete.Name);
        }
    }
}
