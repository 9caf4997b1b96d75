/*
 * Names the value kinds a member filter can hold, numbered implicitly from zero in declaration
 * order.
 */
namespace Models
{
    public enum MemberFilterValueType
    {
        Integer, Decimal, Text, Date, Boolean, Nullable, Location, Today,

        SingleSelectCollection, MultipleSelectCollection, CampaignGift, NumberOfCoupon,

        NumberOfPendingReceipt, SurveySelect, Shop, Sector, Tag

    }
}
