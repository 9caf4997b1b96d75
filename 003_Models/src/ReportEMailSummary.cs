using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Period totals used for the e-mail summary. This class has no Excel attributes.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportEMailSummary
    {
        /// <summary>
        ///     The total number of members who did something in the period
        /// </summary>
        [DataMember]
        public int NumberOfMembersWhoTakeAction { get; set; }

        /// <summary>
        ///     The total number of new members who did something in the period
        /// </summary>
        [DataMember]
        public int NumberOfNewMembers { get; set; }

        /// <summary>
        ///     The total amount of receipts in period which have recorded.
        /// </summary>
        [DataMember]
        public decimal TotalAmountOfRecordedReceipts { get; set; }

        /// <summary>
        ///     The total number of receipts in period which have recorded.
        /// </summary>
        [DataMember]
        public int NumberOfRecordedReceipts { get; set; }
    }
}
