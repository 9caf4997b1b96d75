using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// One shop in a quota's shop list, keyed by PointQuotaId plus MallCode and ShopBoardName.
    /// Whether the list includes or excludes the shop is decided by AreSelectedShopsIncluded on the
    /// owning quota. TransactionType narrows the entry to one transaction kind, and 0 covers all of
    /// them.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public sealed class PointQuotaIncludedShop
    {
        /// <summary>
        ///     The quota's id which the shop is related to
        /// </summary>
        [DataMember]
        public int PointQuotaId { get; set; }

        /// <summary>
        ///     The mall code of the shop
        /// </summary>
        [DataMember]
        public string MallCode { get; set; }

        /// <summary>
        ///     The shop's name
        /// </summary>
        [DataMember]
        public string ShopBoardName { get; set; }

        /// <summary>
        /// If all or selected entries transaction type.
        ///     * 0 All transaction types are included.
        ///     * 1 Adding points transaction type.
        ///     * 2 Using gift transaction type.
        ///     * 3 Using points transaction type(discount).
        /// </summary>
        [DataMember]
        public int TransactionType { get; set; }

        /// <summary>
        ///     The quota creator
        /// </summary>
        [DataMember]
        public string CreatedBy { get; set; }

        /// <summary>
        ///     The quota creation date
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }
    }
}
