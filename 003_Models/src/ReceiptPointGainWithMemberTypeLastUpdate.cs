using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Point gain extended with the member type and the last update times of the member type and
    /// the receipt, used to compare a gain against later changes. A null ReceiptRevokeId means the
    /// receipt is active.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptPointGainWithMemberTypeLastUpdate : ReceiptPointGain
    {
        /// <summary>
        ///     The last date on which member's type have been updated
        /// </summary>
        [ReadOnly(true)]
        [DataMember]
        public DateTime? MemberTypeLastUpdateDate { get; set; }

        /// <summary>
        ///     The last date on which receipt has been updated
        /// </summary>
        [ReadOnly(true)]
        [DataMember]
        public DateTime? ReceiptUpdatedDateTime { get; set; }

        /// <summary>
        ///     The receipt revoke. If the receipt is active, this field is null
        /// </summary>
        [ReadOnly(true)]
        [DataMember]
        public int? ReceiptRevokeId { get; set; }

        /// <summary>
        ///     The member type
        ///     * "NEW" - All members
        ///     * "ACTIVE_AND_ALREADY_OVERTAKED" - Actives and already overtaken members
        ///     * "ACTIVE_AND_NOT_OVERTAKED_YET" - Actives and not overtaken yet
        /// </summary>
        [ReadOnly(true)]
        [DataMember]
        public string MemberType { get; set; }
    }
}
