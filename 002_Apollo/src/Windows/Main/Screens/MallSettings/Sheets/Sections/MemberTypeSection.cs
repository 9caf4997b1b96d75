/*
 * Forwards the member-type list's menu and click actions to the MallSettingsModel in the sheet's
 * DataContext, which every handler re-reads into _parentModel before use. The edit and delete
 * handlers store the clicked item as SelectedMemberType first, then run a model command: the edit
 * modal command gets the whole item, the delete command only its Name. A press on a text block
 * hands that text block to the context-menu command.
 */
using System.Windows.Input;
using Apollo.Observables;
using Apollo.User_Controls;
using System.Windows;
using System.Windows.Controls;
using Apollo.NavigationBases;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    public partial class MemberTypeSection : Sheet
    {
        #region Private Variables

        private MallSettingsModel _parentModel;

        #endregion

        #region Constructor

        public MemberTypeSection()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        #region ListView

        #region Menu EditItem Click

        private void MenuEditItem_Click(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            // The menu item's DataContext is cast directly, so an item bound to anything other
            // than an ObservableMemberType throws InvalidCastException.
            ObservableMemberType selectedMemberType = (ObservableMemberType)((MenuItem)sender).DataContext;
            _parentModel.SelectedMemberType = selectedMemberType;
            _parentModel.OpenMemberTypeModalCommand.Execute(selectedMemberType);
        }

        #endregion

        #region Menu IDeleteItem Click

        private void MenuIDeleteItem_Click(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            ObservableMemberType selectedMemberType = (ObservableMemberType)((MenuItem)sender).DataContext;
            _parentModel.SelectedMemberType = selectedMemberType;
            _parentModel.MemberTypeDeleteCommand.Execute(selectedMemberType.Name);
        }

        #endregion

        #region TextBlock PreviewMouseLeftButtonDown

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            _parentModel.OpenMemberTypeContextMenuItemsCommand.Execute(sender);
        }

        #endregion

        #endregion

        #endregion
    }
}
