/*
 * Adds a title text to the shared trigger template fields for push notifications.
 */
namespace Models
{
    public class PushNotificationTriggerTemplate : TriggerTemplate
    {
        public string TitleContent { get; set; }
    }
}
