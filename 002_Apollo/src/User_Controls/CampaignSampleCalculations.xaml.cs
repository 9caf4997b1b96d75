/*
 * Code-behind that forwards a campaign to its view model. DataContext must already be a
 * CampaignSampleCalculationsViewModel when Campaign is set, or the cast or member access throws.
 */
using System.Windows.Controls;
using Apollo.Observables;

namespace Apollo.User_Controls
{
    /// <summary>
    /// CampaignSampleCalculations.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CampaignSampleCalculations : UserControl
    {
        public ObservableCampaign Campaign
        {
            set => ((CampaignSampleCalculationsViewModel) DataContext).Campaign = value;
        }

        public CampaignSampleCalculations()
        {
            InitializeComponent();
        }
    }
}
