/*
 * One image attached to a content page through a visual id, with title, name and alt text, and a
 * nullable UpdatedDateTime beside a required CreatedDateTime.
 */
using System;

namespace Models
{
   public class ContentPageImage
    {
        public int Id { get; set; }
        public int ContentPageId { get; set; }
        public int VisualId { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Alt { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
    }
}
