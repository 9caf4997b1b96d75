/*
 * Defines a reject reason text per mall, with an active flag and audit fields.
 */
using System;

namespace Models
{
    public class PendingReceiptRejectReason
    {
        public string RejectReason { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public bool IsActive { get; set; }
        public DateTime? UpdatedDateTime { get; set; }
        public string UpdatedBy { get; set; }
        public string MallCode { get; set; }
    }
}
