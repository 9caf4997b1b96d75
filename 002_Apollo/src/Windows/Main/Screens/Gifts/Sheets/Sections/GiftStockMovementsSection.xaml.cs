/*
 * Hosts the gift stock movements section; its code only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using Apollo.Observables;

namespace Apollo.Windows.Main.Screens.Gifts.Sheets.Sections
{
    public partial class GiftStockMovementsSection : Apollo.NavigationBases.Sheet
    {
        public GiftStockMovementsSection()
        {
            InitializeComponent();
        }
    }
}
