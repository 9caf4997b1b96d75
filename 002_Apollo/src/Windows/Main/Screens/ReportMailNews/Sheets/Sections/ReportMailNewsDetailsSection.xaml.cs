/*
 * Code-behind for the details section view; its constructor only loads the content defined in its
 * XAML.
 */
using Apollo.NavigationBases;
using System.Windows.Controls;

namespace Apollo.Windows.Main.Screens.ReportMailNews.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for ReportMailNewsDetailsSection.xaml
    /// </summary>
    public partial class ReportMailNewsDetailsSection : Sheet
    {
        public ReportMailNewsDetailsSection()
        {
            InitializeComponent();
        }
    }
}
