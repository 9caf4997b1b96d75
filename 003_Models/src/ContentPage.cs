/*
 * Describes one content page with its schedule, visibility window, category, tags, images and shop
 * list. The type and category names, visual ids and included shops are marked ReadOnly, and the
 * image list and IsMatchedMemberFilter carry NotSqlColumn.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Models
{
    public class ContentPage
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string MallCode { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// The active window and the visibility window are both nullable at each end, and nothing
        /// here checks that a start comes before its end.
        /// </summary>
        public DateTime? StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
        public DateTime? VisibilityStartDateTime { get; set; }
        public DateTime? VisibilityEndDateTime { get; set; }
        public int ContentCategoryId { get; set; }
        public string Description { get; set; }
        public string ShortDescription { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public string TicketLink { get; set; }
        public int? VisibilityOrder { get; set; }
        [ReadOnly]
        public int ContentTypeId { get; set; }
        [ReadOnly]
        public string ContentCategoryName { get; set; }
        [ReadOnly]
        public string ContentTypeName { get; set; }
        /// <summary>
        /// Not initialised, so it is null until assigned.
        /// </summary>
        [NotSqlColumn]
        public List<Tag> Tags { get; set; }
        public string DateInfo { get; set; }
        [ReadOnly]
        public int[] VisualIds { get; set; }
        [ReadOnly]
        [NotSqlColumn]
        public List<ObjectImageDto> Images { get; set; }
        [ReadOnly]
        public string[] IncludedShops { get; set; }
        /// <summary>
        /// Nullable, as in Campaign; IsMatchedMemberFilter is a separate flag and is not computed
        /// from it here.
        /// </summary>
        public Guid? MemberFilterId { get; set; }
        [ReadOnly]
        [NotSqlColumn]
        public bool IsMatchedMemberFilter { get; set; }
        public string CustomVariable { get; set; }
    }
}
