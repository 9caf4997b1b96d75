/*
 * Enumerates the groupings a best-of ranking can be built by, from places and demographics to
 * shops, times, members and spending ranges; values run from 0 in declaration order.
 */
namespace Models
{
    public enum BestOfGroup
    {
        TopCities,
        TopCounties,
        TopDistricts,
        TopMemberTypes,
        TopGenders,
        TopAgeGroups,
        TopShops,
        TopWeekDays,
        TopHours,
        TopActivePassiveMembers,
        TopSectors,
        TopVisitFrequency,
        TopMaritalStatus,
        TopSingleRow,
        TopMembers,
        TopMemberCreatedBy,
        TopReceiptCreatedBy,
        TopOccupations,
        BySpendingRange
    }
}
