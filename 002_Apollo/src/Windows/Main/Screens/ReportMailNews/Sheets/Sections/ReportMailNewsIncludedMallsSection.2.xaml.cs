using System.Windows.Controls;
using System.Windows.Input;
using Apollo.NavigationBases;
using Apollo.Windows.Main.Screens.ReportMailNews.Sheets.Sections;

namespace Apollo.Windows.Main.Screens.ReportMailNews.Sheets.Sections
{
    public partial class ReportMailNewsIncludedMallsSection : Sheet
    {
        public ReportMailNewsIncludedMallsSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The right-hand list shows Including, so a double-click there moves the right-hand
        /// selection to the left list.
        /// </summary>
        private void OnDblClickMoveToLeft(object sender, MouseButtonEventArgs e)
        {
            ReportMailNewsIncludedMallsSectionModel model = ((ReportMailNewsPageModel) DataContext).ReportMailNewsIncludedMallsSectionModel;
            model.MoveSelectedToLeft.Execute(model.SelectedRight);
        }
        
        /// <summary>
        /// A double-click on the left list (NotIncluded) moves the left-hand selection to the right
        /// list.
        /// </summary>
        private void OnDblClickMoveToRight(object sender, MouseButtonEventArgs e)
        {
            ReportMailNewsIncludedMallsSectionModel model = ((ReportMailNewsPageModel) DataContext).ReportMailNewsIncludedMallsSectionModel;
            model.MoveSelectedToRight.Execute(model.SelectedLeft);
        }
    }
}
