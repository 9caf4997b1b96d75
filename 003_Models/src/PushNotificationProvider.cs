/*
 * Two push providers: OneSignal is 0 and the default, ExpoPush is 1.
 */
namespace Models
{
    public enum PushNotificationProvider
    {
        OneSignal,
        ExpoPush
    }
}
