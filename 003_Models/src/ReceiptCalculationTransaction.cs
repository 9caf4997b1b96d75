using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Header of one point calculation run for a mall, campaign and phone. Type 1 or 2 records
    /// whether the run came from an external or an internal source.
    /// ReceiptCalculationTransactionChange rows reference this Id.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptCalculationTransaction
    {
        /// <summary>
        ///     The campaign that calculates the points
        /// </summary>
        [DataMember]
        public int CampaignId { get; set; }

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
        ///     Unique identifier
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        ///     The mall code that calculates the points
        /// </summary>
        [DataMember]
        public string MallCode { get; set; }

        /// <summary>
        ///     The mobile phone of the user who earned point(not nullable).
        /// </summary>
        [DataMember]
        public string MobilePhone { get; set; }

        /// <summary>
        ///     The calculation source of this entry:
        ///     * 1 - EXTERNAL
        ///     * 2 - INTERNAL
        /// </summary>
        [DataMember]
        public int Type { get; set; }
    }
}
