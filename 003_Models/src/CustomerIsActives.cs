/*
 * Filters members by activity; AllMembers is -1, so OnlyPassiveMembers is 0 and OnlyActiveMembers
 * is 1.
 */
namespace Models
{
    public enum CustomerIsActives
    {
        AllMembers = -1,
        OnlyPassiveMembers,
        OnlyActiveMembers,
    }
}
