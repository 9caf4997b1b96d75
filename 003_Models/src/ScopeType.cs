/*
 * Two scopes: PerMember is 0 and the default, PerGlobal is 1.
 */
namespace Models
{
    public enum ScopeType
    {
        PerMember = 0,
        PerGlobal = 1
    }
}
