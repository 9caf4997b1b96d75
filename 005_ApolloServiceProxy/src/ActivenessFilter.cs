/*
 * An enum with three filter choices: all, only actives, only passives.
 */
namespace ApolloServiceProxy
{
    public enum ActivenessFilter
    {
        All,
        OnlyActives,
        OnlyPassives
    }
}
