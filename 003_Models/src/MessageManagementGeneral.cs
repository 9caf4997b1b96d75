/*
 * Captures a combined contact permission record: a GSM number, a land phone and an e-mail address,
 * separate message, call and e-mail permission flags, and the permission type, channel and date.
 * There is no parameterless constructor, so every instance starts from all nine values, and each
 * property stays publicly writable afterwards.
 */
using System;

namespace Models
{
    public sealed class MessageManagementGeneral
    {
        /// <summary>
        /// The email argument is stored in EMail, and the three booleans map in order to
        /// MessagePermission, CallPermission and EMailPermission.
        /// </summary>
        public MessageManagementGeneral(string gsmNo,
                                        string landPhone,
                                        string email,
                                        bool messagePermission,
                                        bool callPermission,
                                        bool emailPermission,
                                        string type,
                                        string permissionChannel,
                                        DateTime permissionDate)
        {
            GsmNo = gsmNo;
            LandPhone = landPhone;
            EMail = email;
            MessagePermission = messagePermission;
            CallPermission = callPermission;
            EMailPermission = emailPermission;
            Type = type;
            PermissionChannel = permissionChannel;
            PermissionDate = permissionDate;
        }

        public string GsmNo { get; set; }
        public string LandPhone { get; set; }
        public string EMail { get; set; }
        public bool MessagePermission { get; set; }
        public bool CallPermission { get; set; }
        public bool EMailPermission { get; set; }
        public string Type { get; set; }
        public string PermissionChannel { get; set; }
        public DateTime PermissionDate { get; set; }
    }
}
