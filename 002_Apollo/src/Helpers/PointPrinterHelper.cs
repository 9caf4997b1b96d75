using Apollo.Observables;
using Apollo.PrintLayouts;

namespace Apollo.Helpers
{
    /// <summary>
    /// Prints a member's points in one campaign (the PointOutput layout) on the coupon printer.
    /// </summary>
    public static class PointPrinterHelper
    {
        public static void Print(ObservableMember member, ObservableCampaignPoint campaignPoint)
        {
            var pointOutput = new PointOutput(member, campaignPoint);
            try
            {
                pointOutput.Show();
                CouponPrintHelper.SendOutputToPrinter(pointOutput.BorderW);
            }
            finally
            {
                pointOutput.Close();
            }
        }
    }
}
