/*
 * Links a visual id to a pending receipt id, with an id and creation time.
 */
using System;

namespace Models
{
    public class PendingReceiptImage
    {
        public int Id { get; set; }
        public int PendingReceiptId { get; set; }
        public int VisualId { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}
