using Apollo.NavigationBases;
using System.Windows.Controls;
using System.Windows.Input;

namespace Apollo.Windows.Main.Screens.ReportMailNews.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for ReportMailNewsIncludedMallsSection.xaml
    /// </summary>
    public partial class ReportMailNewsIncludedMallsSection : Sheet
    {
        /// <summary>
        /// Only builds the XAML content; it holds no logic of its own.
        /// </summary>
        public ReportMailNewsIncludedMallsSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The right-hand list shows IncludingMalls, so a double-click there moves the right-hand
        /// selection to the left list.
        /// </summary>
        private void OnDblClickMoveToLeft(object sender, MouseButtonEventArgs e)
        {
            ReportMailNewsIncludedMallsSectionModel model = ((ReportMailNewsPageModel) DataContext).ReportMailNewsIncludedMallsSectionModel;
            model.MoveSelectedToLeft.Execute(model.SelectedRight);
        }
        
        /// <summary>
        /// A double-click on the left list (NotIncludingMalls) moves the left-hand selection to the right
        /// list.
        /// </summary>
        private void OnDblClickMoveToRight(object sender, MouseButtonEventArgs e)
        {
            ReportMailNewsIncludedMallsSectionModel model = ((ReportMailNewsPageModel) DataContext).ReportMailNewsIncludedMallsSectionModel;
            model.MoveSelectedToRight.Execute(model.SelectedLeft);
        }
    }
}
