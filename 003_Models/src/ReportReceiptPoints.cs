using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Receipt-level points row for reporting, pairing the member and shop with the receipt amount
    /// and the points earned from it.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportReceiptPoints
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
        ///     Total point earned. This value should be zero or positive(not nullable). It may be a float number
        /// </summary>
        [DataMember]
        public decimal Points { get; set; }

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
        ///     The receipt amount
        /// </summary>
        [DataMember]
        public decimal ReceiptAmount { get; set; }

        /// <summary>
        ///     Receipt number
        /// </summary>
        [DataMember]
        public string ReceiptNumber { get; set; }

        /// <summary>
        ///     The receipt date
        /// </summary>
        [DataMember]
        public DateTime ReceiptDateTime { get; set; }

        /// <summary>
        ///     The receipt creation date
        /// </summary>
        [DataMember]
        public DateTime ReceiptCreatedDateTime { get; set; }

        /// <summary>
        ///     Username of the user who created the receipt
        /// </summary>
        [DataMember]
        public string CreatedBy { get; set; }
    }
}
