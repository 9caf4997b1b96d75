using System;

namespace Models
{
    /// <summary>
    /// A staff account of the desktop client, with its level and receipt rules.
    /// </summary>
    public class User
    {
        public Guid Id { get; set; }

        public UserLevel Level { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string Email { get; set; }

        public string Name { get; set; }

        public string Surname { get; set; }

        public string PhoneNumber { get; set; }

        public string Culture { get; set; }

        public string FieldSetting { get; set; }

        /// <summary>
        /// IsActive and IsLocked are separate flags, so either can be set without the other.
        /// </summary>
        public bool IsActive { get; set; }

        public bool IsLocked { get; set; }

        /// <summary>
        /// The two receipt rules are kept per user and are independent of each other.
        /// </summary>
        public bool ReceiptsRequireApproval { get; set; }

        public bool ReceiptsRequireImage { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }
    }
}
