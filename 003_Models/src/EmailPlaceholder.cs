/*
 * Placeholders an email body can hold, covering member contact data, form number and an
 * unsubscribe link.
 */
namespace Models;

public enum EmailPlaceholder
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
