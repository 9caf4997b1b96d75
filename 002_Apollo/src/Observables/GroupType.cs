/*
 * Five categories for grouping items, from future to completed.
 */
namespace Apollo.Observables
{
    public enum GroupType
    {
        Future,
        Actual,
        RecentlyCompleted,
        Completed,
        Other
    }
}
