/*
 * Registers a device for push notifications: player id, project, mall code, member phone, push
 * token, device model and operating system, with creation time.
 */
using System;

namespace Models
{
    public class MemberPushNotification
    {
        public Guid PlayerId { get; set; }
        public string MallCode { get; set; }
        public string ProjectName { get; set; }
        public string MobilePhone { get; set; }
        public string PushToken { get; set; }
        public string DeviceModel { get; set; }
        public string OperatingSystem { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
