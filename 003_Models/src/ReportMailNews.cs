using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// News item shown in report e-mails, active between StartDate and EndDate when IsActive is
    /// set.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportMailNews
    {
        /// <summary>
        ///     Id of news
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        ///     Name of news
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     The message of the news
        /// </summary>
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        ///     The starting date-time value of the news
        /// </summary>
        [DataMember]
        public DateTime StartDate { get; set; }

        /// <summary>
        ///     The ending date-time value of the news
        /// </summary>
        [DataMember]
        public DateTime EndDate { get; set; }

        /// <summary>
        ///     Represents that the e-mail is active or not status.
        /// </summary>
        [DataMember]
        public bool IsActive { get; set; }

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
        ///     Username of the user who updating the record
        /// </summary>
        [DataMember]
        public string UpdatedBy { get; set; }

        /// <summary>
        ///     Updater together with Server Time
        /// </summary>
        [DataMember]
        public DateTime? UpdatedDateTime { get; set; }
    }
}
