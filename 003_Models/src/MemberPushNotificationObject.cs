/*
 * Carries a push notification request: project name, headings and contents as string dictionaries,
 * an optional member filter and optional member-only flag.
 */
using System;
using System.Collections.Generic;

namespace Models
{
    public class MemberPushNotificationObject
    {
        public string ProjectName { get; set; }
        public Dictionary<string, string> Headings { get; set; }
        public Dictionary<string, string> Contents { get; set; }

        public Guid? MemberFilterId { get; set; }
        public bool? PushOnlyMember { get; set; }
    }
}
