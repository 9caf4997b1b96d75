/*
 * Dashboard styles numbered 0 to 2; Classic is 0 and the default.
 */
namespace Models
{
    public enum WebReportDashboard
    {
        Classic = 0,
        Basic = 1,
        Advanced = 2
    }
}
