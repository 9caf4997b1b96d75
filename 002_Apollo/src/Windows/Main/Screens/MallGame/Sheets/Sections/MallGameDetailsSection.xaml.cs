using System.Windows.Controls;
using Apollo.Observables;
using Models;
using System.Windows;
using Apollo.Helpers;
using Apollo.NavigationBases;

namespace Apollo.Windows.Main.Screens.MallGame.Sheets.Sections
{
    public partial class MallGameDetailsSection : Sheet
    {
        /// <summary>
        /// Code-behind only; the MaterialBox fields are declared in the XAML and bound
        /// through the sheet's DataContext.
        /// </summary>
        public MallGameDetailsSection()
        {
            InitializeComponent();
        }
    }
}
