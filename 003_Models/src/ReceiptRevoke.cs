using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Revocation record. Receipt.ReceiptRevokeId points at its Id, and a receipt without such a
    /// link counts as active.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptRevoke
    {
        /// <summary>
        ///     Username of the user who created the record
        /// </summary>
        [DataMember]
        public string CreatedBy { get; set; }

        /// <summary>
        ///     Creator together with Server Time
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        ///     Description of revoke
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        ///     The Unique identifier for each entry
        /// </summary>
        [DataMember]
        public int Id { get; set; }
    }
}
