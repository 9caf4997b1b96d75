/*
 * Sources a member filter's option list can be filled from: places, occupations, work areas,
 * static values, campaigns or transaction types, some with labels.
 */
namespace Models
{
    public enum MemberFilterCollectionFillTypes
    {
        None,
        Countries,
        Cities,
        Counties,
        Districts,
        Occupations,
        WorkAreas,
        Static,
        Campaign,
        CampaignWithLabel,
        TransactionType,
        TransactionTypeWithLabel,
    }
}
