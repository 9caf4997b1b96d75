/*
 * Code-behind for a gift sheet section that only loads its XAML.
 */
namespace Apollo.Windows.Main.Screens.Gifts.Sheets.Sections
{
	public partial class GiftGivenCouponsSection : NavigationBases.Sheet
	{
		public GiftGivenCouponsSection()
		{
			InitializeComponent();
		}
	}
}
