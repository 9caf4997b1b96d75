/*
 * Scheduled push notification for a mall, identified by a Guid, with optional member filter,
 * title, content, send time and version.
 */
using System;

namespace Models
{
    public class MallPushNotificationCampaign
    {
        public Guid Id { get; set; }

        public string MallCode { get; set; }

        public Guid? MemberFilterId { get; set; }

        public string Name { get; set; }

        public string PushTitle { get; set; }

        public string PushContent { get; set; }

        public DateTime SendingDateTime { get; set; }

        public bool IsActive { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// The recipient snapshot fields are plain properties here; SnapshotOfTotal is nullable, so
        /// an unset count stays distinct from zero.
        /// </summary>
        public string SnapshotOfRecipients { get; set; }

        public int? SnapshotOfTotal { get; set; }

        public int Version { get; set; }
    }
}
