/*
 * Periods with None as 0, then Daily to OnePeriod as 1 to 4.
 */
namespace Models
{
    public enum TimePeriod
    {
        None = 0, Daily = 1, Weekly = 2, Monthly = 3, OnePeriod = 4
    }
}
