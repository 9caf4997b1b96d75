/*
 * Code-behind for a Sheet whose constructor only loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Apollo.NavigationBases;
using ApolloServiceProxy;
using Models;

namespace Apollo.Windows.Main.Screens.PointQuota.Sheets.Sections
{
    public partial class PointQuotaDetailsSection : Sheet
    {
        public PointQuotaDetailsSection()
        {
            InitializeComponent();
        }
    }
}
