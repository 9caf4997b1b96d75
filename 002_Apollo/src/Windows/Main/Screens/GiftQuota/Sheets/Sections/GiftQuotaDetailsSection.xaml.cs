/*
 * Code-behind for the quota gift details section. It only builds its XAML content and has no logic
 * of its own.
 */
using System.Windows.Controls;
using Apollo.NavigationBases;

namespace Apollo.Windows.Main.Screens.GiftQuota.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for GiftQuotaDetailsSection.xaml
    /// </summary>
    public partial class GiftQuotaDetailsSection : Sheet
    {
        public GiftQuotaDetailsSection()
        {
            InitializeComponent();
        }
    }
}
