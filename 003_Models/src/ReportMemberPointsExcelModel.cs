/*
 * Carries one member's contact, consent, spending and point figures as a flat data contract.
 * Unlike ReportMemberPoints, it has no rank, cache time or point history, and it holds points as
 * two totals instead of one.
 */
using System.Runtime.Serialization;

namespace Models
{
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportMemberPointsExcelModel
    {
        [DataMember]
        public string MobilePhone { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Surname { get; set; }

        [DataMember]
        public int Gender { get; set; }

        [DataMember]
        public string EMail { get; set; }

        /// <summary>
        /// Kept apart from TotalEarnedPoints, so the remaining and earned point totals travel as
        /// two separate values.
        /// </summary>
        [DataMember]
        public decimal TotalRemainingPoints { get; set; }

        [DataMember]
        public decimal Spent { get; set; }

        [DataMember]
        public decimal ManualGainsTotal { get; set; }

        [DataMember]
        public decimal TotalEarnedPoints { get; set; }

        [DataMember]
        public decimal ExtraPointsDataTotal { get; set; }

        [DataMember]
        public bool CanSendSMS { get; set; }

        [DataMember]
        public bool CanSendEMail { get; set; }

        [DataMember]
        public bool IsMallPersonnel { get; set; }

        [DataMember]
        public string SpecialNotes { get; set; }
    }
}
