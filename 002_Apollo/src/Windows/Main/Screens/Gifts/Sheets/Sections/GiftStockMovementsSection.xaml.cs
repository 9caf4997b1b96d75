using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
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
