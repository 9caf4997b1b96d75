/*
 * Assigns a user, by Guid and name, to one mall with a field setting name; MallName carries the
 * ReadOnly attribute.
 */
using System;

namespace Models
{
    public class UserMall
    {
        public Guid Id { get; set; }

        public Guid UserId { get; set; }

        public string Username { get; set; }

        public string MallCode { get; set; }

        public string FieldSettingName { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        [ReadOnly]
        public string MallName { get; set; }
    }
}
