/*
 * Captures a message permission record for a GSM number: type, channel and date. The constructor
 * sets all four, and they stay writable afterwards.
 */
using System;

namespace Models
{
    public sealed class MessageManagementMessage
    {
        public MessageManagementMessage(string gsmNo,
                                        string type,
                                        string permissionChannel,
                                        DateTime permissionDate)
        {
            GsmNo = gsmNo;
            Type = type;
            PermissionDate = permissionDate;
            PermissionChannel = permissionChannel;
        }

        public string GsmNo { get; set; }
        public string Type { get; set; }
        public string PermissionChannel { get; set; }
        public DateTime PermissionDate { get; set; }
    }
}
