/*
 * Shows a print window for a member's campaign points. It binds the window to a PrintPointObject
 * that holds the member, the chosen campaign point and the time the window was created.
 */
using Apollo.Observables;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Apollo.PrintLayouts
{
    /// <summary>
    /// Interaction logic for PointOutput.xaml
    /// </summary>
    public partial class PointOutput : Window
    {
        public PointOutput(ObservableMember member, ObservableCampaignPoint selectedCampaignPoint)
        {
            this.InitializeComponent();

            PrintPointObject printPoint = new PrintPointObject
            {
                Member = member,
                CampaignPoint = selectedCampaignPoint,
                Date = DateTime.Now
            };

            this.DataContext = printPoint;
        }
    }

    /// <summary>
    /// A plain holder with no change notification, so bindings read its values only once.
    /// </summary>
    public class PrintPointObject
    {
        public ObservableCampaignPoint CampaignPoint { get; set; }
        public ObservableMember Member { get; set; }
        public DateTime Date { get; set; }
    }
}
