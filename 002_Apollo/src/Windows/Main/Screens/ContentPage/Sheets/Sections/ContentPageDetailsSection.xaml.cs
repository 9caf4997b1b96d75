/*
 * Code-behind for the content page details section, a sheet whose constructor only loads its
 * XAML-defined layout.
 */
using Apollo.NavigationBases;
using Models;
using System.Windows;
using System.Windows.Controls;

namespace Apollo.Windows.Main.Screens.ContentPage.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for ContentPageDetailsSection.xaml
    /// </summary>
    public partial class ContentPageDetailsSection : Sheet
    {
        public ContentPageDetailsSection()
        {
            InitializeComponent();
        }
    }
}
