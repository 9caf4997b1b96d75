using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Minimal sealed receipt row with member name fields that may be null. It has no Id, so rows
    /// cannot be traced back to a receipt through this type alone.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public sealed class ReceiptListRow
    {
        /// <summary>
        ///     The receipt amount
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }

        /// <summary>
        ///     Username of the user who created the receipt
        /// </summary>
        [DataMember]
        public string CreatedBy { get; set; }

        /// <summary>
        ///     Creator together with Server Time
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        ///     The mobile phone of the user who earned point(not nullable).
        /// </summary>
        [DataMember]
        public string MobilePhone { get; set; }

        /// <summary>
        ///     Name of the user who earned point.
        ///     The field may be null.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     Receipt number
        /// </summary>
        [DataMember]
        public string Number { get; set; }

        /// <summary>
        ///     The receipt date
        /// </summary>
        [DataMember]
        public DateTime ReceiptDateTime { get; set; }

        /// <summary>
        ///     The shop name from which visitor went shopping
        /// </summary>
        [DataMember]
        public string ShopBoardName { get; set; }

        /// <summary>
        ///     Surname of the user who earned point.
        ///     The field may be null.
        /// </summary>
        [DataMember]
        public string Surname { get; set; }
    }
}
