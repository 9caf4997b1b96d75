/*
 * Eight SMS placeholders numbered 0 to 7 by declaration order.
 */
namespace Models
{
    public enum SmsPlaceholder
    {
        Name,
        Surname,
        MobilePhone,
        CardNumber,
        EMail,
        Address,
        FormNumber,
        UnsubscribeLink
    }
}
