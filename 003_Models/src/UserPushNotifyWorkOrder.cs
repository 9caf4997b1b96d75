/*
 * Describes one queued push message for a user's player id in a mall, with its title, text,
 * planned send time, retries, last service response and optional completion time.
 */
using System;

namespace Models
{
    public class UserPushNotifyWorkOrder
    {
        public Guid Id { get; set; }

        public string MallCode { get; set; }

        public string Username { get; set; }

        public Guid PlayerId { get; set; }

        public string Title { get; set; }

        public string MessageContent { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public DateTime SendingDateTime { get; set; }

        public string LastServiceResponse { get; set; }

        public int RetryCount { get; set; }

        public DateTime? CompletionDateTime { get; set; }
    }
}
