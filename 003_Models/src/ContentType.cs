using System;
using System.Collections.Generic;

namespace Models
{
    /// <summary>
    /// A mall's kind of content; its categories point at it by ContentTypeId.
    /// </summary>
    public class ContentType
    {
        public int Id { get; set; }

        public string MallCode { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }

        [NotSqlColumn]
        public List<Tag> Tags { get; set; }
    }
}
