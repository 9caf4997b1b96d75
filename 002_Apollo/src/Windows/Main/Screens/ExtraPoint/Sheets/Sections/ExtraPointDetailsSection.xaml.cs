/*
 * Details section whose code only builds its XAML-defined content in the constructor.
 */
using System.Windows.Controls;
using Apollo.Observables;
using ApolloServiceProxy;
using LocalizationService;
using Models;

namespace Apollo.Windows.Main.Screens.ExtraPoint.Sheets.Sections;
public partial class ExtraPointDetailsSection
{
    public ExtraPointDetailsSection()
    {
        InitializeComponent();
    }
}
