/*
 * Describes one spending band from StartValue to EndValue, with its member count, total spending
 * and both shares.
 */
using System.Runtime.Serialization;

namespace Models
{
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class SpendingScale
    {
        [DataMember]
        public decimal StartValue { get; set; }

        [DataMember]
        public decimal EndValue { get; set; }

        [DataMember]
        public int NumberOfMembers { get; set; }

        [DataMember]
        public decimal TotalSpending { get; set; }

        /// <summary>
        /// Both share fields are decimal, so fractional percents are kept, unlike the int percents
        /// in ReportTop.
        /// </summary>
        [DataMember]
        public decimal MemberPercentage { get; set; }

        [DataMember]
        public decimal AmountPercentage { get; set; }
    }
}
