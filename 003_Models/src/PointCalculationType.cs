/*
 * Calculation modes numbered 0 to 3 by declaration order; Advanced is the default.
 */
namespace Models
{
    public enum PointCalculationType
    {
        Advanced,
        Fast,
        Advanced_v2,
        MonthlyMemberPoint,
    }
}
