/*
 * Summary intervals are numbered from 1, so the default value 0 names no member.
 */
namespace Models
{
    public enum NotifyTimePeriod
    {
        DailySummary = 1,
        WeeklySummary = 2,
        MonthlySummary = 3,
    }
}
