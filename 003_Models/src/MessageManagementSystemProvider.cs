/*
 * Stores a mall's settings for one message management provider: name, username, password, brand id
 * and other parameters as a single string, with an Id and audit fields.
 */
using System;

namespace Models
{
    public class MessageManagementSystemProvider
    {
        public int Id { get; set; }
        public string MallCode { get; set; }
        public string ProviderName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string BrandId { get; set; }
        public string OtherParameters { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
    }
}
