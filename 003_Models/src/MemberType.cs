/*
 * Names a member type for a mall code, with creation and update audit fields.
 */
using System;

namespace Models
{
    public class MemberType
    {
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string MallCode { get; set; }
        public string Name { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public string UpdatedBy { get; set; }
    }
}
