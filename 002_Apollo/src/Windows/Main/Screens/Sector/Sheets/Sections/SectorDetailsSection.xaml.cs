/*
 * Code-behind for the sector details section; it only loads its XAML layout.
 */
using System.Windows.Controls;
using Apollo.Windows.Main.Screens.Sector.Sheets.Sections;
using LocalizationService;

namespace Apollo.Windows.Main.Screens.Sector.Sheets.Sections;

public partial class SectorDetailsSection
{
    public SectorDetailsSection()
    {
        InitializeComponent();
    }
}
