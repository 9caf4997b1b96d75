using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Receipt amount paired with the point for one campaign. Point is nullable and may hold either
    /// the net or the gross value.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptWithPoint
    {
        /// <summary>
        ///     The receipt amount
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }

        /// <summary>
        ///     The unique identifier of the campaign
        /// </summary>
        [DataMember]
        public int CampaignId { get; set; }

        /// <summary>
        ///     The point or gross point earned from receipt
        /// </summary>
        [DataMember]
        public decimal? Point { get; set; }

        /// <summary>
        ///     The receipt date
        /// </summary>
        [DataMember]
        public DateTime ReceiptDateTime { get; set; }

        /// <summary>
        ///     The receipt record date
        /// </summary>
        [DataMember]
        public DateTime RecordDateTime { get; set; }

        /// <summary>
        ///     The shop name from which visitor went shopping
        /// </summary>
        [DataMember]
        public string ShopName { get; set; }
    }
}
