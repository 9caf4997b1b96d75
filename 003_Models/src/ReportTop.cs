/*
 * Holds spending, head-count, receipt and average figures for one named group, each serialized as
 * a data-contract member.
 */
using System.Runtime.Serialization;

namespace Models
{
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportTop
    {
        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public decimal TotalSpending { get; set; }

        [DataMember]
        public int TotalNumberOfPeople { get; set; }

        [DataMember]
        public decimal AverageSpending { get; set; }

        /// <summary>
        /// Both percentage fields are int, so they hold whole percents only, unlike the decimal
        /// averages.
        /// </summary>
        [DataMember]
        public int PercentOfMember { get; set; }

        [DataMember]
        public int PercentOfSpending { get; set; }

        [DataMember]
        public int NumberOfReceipt { get; set; }

        [DataMember]
        public decimal AverageReceiptSpending { get; set; }
    }
}
