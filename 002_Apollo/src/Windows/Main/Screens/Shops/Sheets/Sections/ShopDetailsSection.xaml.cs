/*
 * Code-behind for the shop details section sheet, which only loads its XAML layout in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Apollo.Windows.Main.Screens.Shops.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for ShopDetailsSection.xaml
    /// </summary>
    public partial class ShopDetailsSection : NavigationBases.Sheet
    {
        public ShopDetailsSection()
        {
            InitializeComponent();
        }
    }
}
