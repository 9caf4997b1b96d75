/*
 * Work order kinds numbered 1 to 3, so the default value 0 names no member.
 */
namespace Models
{
    public enum WorkOrderType
    {
        ServiceCall = 1,
        MemberPushNotification = 2,
        Promotion = 3
    }
}
