/*
 * Links a message id and channel type id to a member's mobile phone and mall code, with creation
 * audit fields.
 */
using System;

namespace Models
{
    public class MemberMessage
    {
        public int Id { get; set; }
        public int MessageId { get; set; }
        public int ChannelTypeId { get; set; }
        public string MemberMobilePhone { get; set; }
        public string MallCode { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// Name, Surname and EMail carry NotSqlColumn, unlike the fields above.
        /// </summary>
        [NotSqlColumn]
        public string Name { get; set; }
        [NotSqlColumn]
        public string Surname { get; set; }
        [NotSqlColumn]
        public string EMail { get; set; }
    }
}
