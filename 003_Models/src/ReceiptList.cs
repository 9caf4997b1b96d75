using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Flat receipt row for listings. Tags is a single string here, whereas Receipt carries a Tag
    /// list.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptList
    {
        /// <summary>
        ///     Name of the user who earned point. The field may be null.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     Surname of the user who earned point. The field may be null.
        /// </summary>
        [DataMember]
        public string Surname { get; set; }

        /// <summary>
        ///     The mobile phone of the user who earned point(not nullable).
        /// </summary>
        [DataMember]
        public string MobilePhone { get; set; }

        /// <summary>
        ///     The shop name from which visitor went shopping
        /// </summary>
        [DataMember]
        public string ShopBoardName { get; set; }

        /// <summary>
        ///     The sectors of needed Shop
        /// </summary>
        [DataMember]
        public string Sectors { get; set; }

        /// <summary>
        ///     Receipt number
        /// </summary>
        [DataMember]
        public string Number { get; set; }

        /// <summary>
        ///     The receipt amount
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }

        /// <summary>
        ///     The receipt date
        /// </summary>
        [DataMember]
        public DateTime ReceiptDateTime { get; set; }

        /// <summary>
        ///     Impact device no value
        /// </summary>
        [DataMember]
        public string TerminalNumber { get; set; }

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
        /// Tags are kept in their raw string form, in contrast to the parsed Tag list on Receipt.
        /// </summary>
        [DataMember]
        public string Tags { get; set; }
    }
}
