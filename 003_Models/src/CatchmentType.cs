/*
 * Chooses whether a catchment area is counted by county or by district.
 */
namespace Models
{
    public enum CatchmentType
    {
        County,
        District
    }
}
