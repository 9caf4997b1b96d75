using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Receipt view for display, joining member name, shop location and sectors. IsRevoked and
    /// ReceiptRevokedDateTime together describe revocation, and the revoke date and description are
    /// null while the receipt is active. VisualIdList holds image visual ids rather than
    /// ReceiptImage rows.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptDto
    {
        /// <summary>
        ///     Unique identifier
        /// </summary>
        [DataMember]
        public int Id { get; set; }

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
        ///     The shop's location from which visitor went shopping
        /// </summary>
        [DataMember]
        public string ShopLocation { get; set; }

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
        ///     Creator together with Server Time
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        ///     If the receipts is active, this field is null
        /// </summary>
        [DataMember]
        public DateTime? ReceiptRevokedDateTime { get; set; }

        /// <summary>
        ///     The receipt whether revoked or not
        ///     * 0 or false - Not revoked
        ///     * 1 or true - Revoked
        /// </summary>
        [DataMember]
        public bool IsRevoked { get; set; }

        /// <summary>
        ///     The sectors of needed Shop
        /// </summary>
        [DataMember]
        public string Sectors { get; set; }

        /// <summary>
        ///     The receipt revoke description. If the receipts is active, this field is null
        /// </summary>
        [DataMember]
        public string ReceiptRevokeDescription { get; set; }

        /// <summary>
        ///     The images of the receipt
        /// </summary>
        [DataMember]
        public List<int> VisualIdList { get; set; }
    }
}
