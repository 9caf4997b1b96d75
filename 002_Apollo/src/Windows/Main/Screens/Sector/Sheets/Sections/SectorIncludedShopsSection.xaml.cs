/*
 * Code-behind for the shop inclusion section: a double-click on either list runs the section
 * model's single-shop move command with that list's current selection.
 */
using System.Windows.Controls;
namespace Apollo.Windows.Main.Screens.Sector.Sheets.Sections
{
    public partial class SectorIncludedShopsSection 
    {
        #region Public Constructors

        public SectorIncludedShopsSection()
        {
            InitializeComponent();
        }

        #endregion Public Constructors

        private void OnDblClickMoveToLeft(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DataContext must be a SectorPageModel or the cast throws. Execute is called without
            // checking CanExecute, but the command itself returns early on a null selection.
            var viewModel = ((SectorPageModel) DataContext).SectorIncludedShopsSectionModel;
            viewModel.MoveSelectedToLeft.Execute(viewModel.SelectedRight);
        }

        private void OnDblClickMoveToRight(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var viewModel = ((SectorPageModel)DataContext).SectorIncludedShopsSectionModel;
            viewModel.MoveSelectedToRight.Execute(viewModel.SelectedLeft);
        }
    }
}
