/*
 * Describes a saved member filter for one mall code: audit fields, a name, a ready flag and its
 * groups of row values.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Models
{
    public sealed class MemberFilter
    {
        public string Guid { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedDateTime { get; set; }

        public string Name { get; set; }
        public string MallCode { get; set; }
        public bool IsReady { get; set; }
        public IList<Group> Groups { get; set; }
        /// <summary>
        /// Newtonsoft.Json skips RowValues because of JsonIgnore, so serialized filters carry their
        /// values only through Groups.
        /// </summary>
        [JsonIgnore]
        public IList<MemberFilterRowValue> RowValues { get; set; }

    }
}
