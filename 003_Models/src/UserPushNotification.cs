/*
 * Registers one user device for push notifications in a mall, with its player id, push token,
 * model, operating system and login flag.
 */
using System;

namespace Models
{
    public class UserPushNotification
    {
        public int Id { get; set; }

        public Guid DeviceUniqueIdentifier { get; set; }

        [NotSqlColumn]
        public string DeviceUniqueIdentifierString { set { DeviceUniqueIdentifier = Guid.Parse(value); } }

        public string MallCode { get; set; }

        public Guid UserId { get; set; }

        public string Username { get; set; }

        public Guid PlayerId { get; set; }

        public string PushToken { get; set; }

        public string DeviceModel { get; set; }

        public string OperatingSystem { get; set; }

        public bool IsLogin { get; set; }

        public DateTime CreatedDateTime { get; set; }
    }
}
