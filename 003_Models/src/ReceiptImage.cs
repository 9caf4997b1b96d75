using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Image attached to a receipt. ReceiptId links the image to its receipt, and VisualId
    /// identifies the stored picture. When built from a pending receipt, only VisualId is set.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptImage
    {
        /// <summary>
        ///     Unique identifier
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        ///     The unique key that connects receipt table and receipt image table
        /// </summary>
        [DataMember]
        public int ReceiptId { get; set; }

        /// <summary>
        ///     The unique PictureId value for the given image
        /// </summary>
        [DataMember]
        public int VisualId { get; set; }

        /// <summary>
        ///     Creator together with Server Time
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }
    }
}
