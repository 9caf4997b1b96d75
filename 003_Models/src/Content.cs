/*
 * Stored report content: raw bytes in Data with an optional expiry and public key, plus report
 * type, recipients and parameters kept as plain strings.
 */
using System;

namespace Models
{
    public class Content
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Guid? PublicKey { get; set; }
        public string MallCode { get; set; }
        public byte[] Data { get; set; }
        public DateTime? ExpireDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string ReportType { get; set; }
        public string Recipients { get; set; }
        public string Parameters { get; set; }
    }
}
