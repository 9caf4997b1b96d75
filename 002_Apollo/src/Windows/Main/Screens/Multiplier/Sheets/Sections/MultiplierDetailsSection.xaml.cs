/*
 * Code-behind for a sheet section whose constructor only loads the controls defined in its XAML
 * markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Apollo.NavigationBases;

namespace Apollo.Windows.Main.Screens.Multiplier.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for MultiplierDetailsSection.xaml
    /// </summary>
    public partial class MultiplierDetailsSection : Sheet
    {
        public MultiplierDetailsSection()
        {
            InitializeComponent();
        }
    }
}
