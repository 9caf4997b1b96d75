/*
 * Says how something expires: not at all, after a relative number of days, or on an exact day.
 */
namespace Models
{
    public enum ExpirationType
    {
        None,
        RalativeDay,
        ExactDay,
    }
}
