/*
 * Describes one numbered level with counts of members, visits and receipts, plus the total and
 * average amount.
 */
using System.Runtime.Serialization;

namespace Models
{
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportValuePyramid
    {
        [DataMember]
        public int Level { get; set; }

        [DataMember]
        public int NumberOfMembers { get; set; }

        [DataMember]
        public int NumberOfVisits { get; set; }

        [DataMember]
        public int NumberOfReceipts { get; set; }

        [DataMember]
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Serialized under the property name as written, since the DataMember sets no Name.
        /// </summary>
        [DataMember]
        public decimal AvarageAmount { get; set; }
    }
}
