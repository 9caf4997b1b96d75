/*
 * Defines a mall message with a title, content, a start date and an optional end date, and an
 * optional member filter. It has one independent flag for each display channel, a show-once flag
 * and audit fields.
 */
using System;

namespace Models
{
    public class Message
    {
        public int Id { get; set; }
        public string MallCode { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public Guid? MemberFilterId { get; set; }
        public bool ShowOnInfo { get; set; }
        public bool ShowOnKiosk { get; set; }
        public bool ShowOnMobile { get; set; }
        public bool ShowOnWeb { get; set; }
        public bool ShowOnce { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
    }
}
