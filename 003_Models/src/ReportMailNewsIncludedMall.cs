using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Links a news item to one mall code. Its Id is a Guid, while ReportMailNewsId is an int.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportMailNewsIncludedMall
    {
        /// <summary>
        ///     Unique Id of this entry
        /// </summary>
        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        ///     Id of news
        /// </summary>
        [DataMember]
        public int ReportMailNewsId { get; set; }

        /// <summary>
        ///     The mall code of the to-be-included-mall
        /// </summary>
        [DataMember]
        public string MallCode { get; set; }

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
    }
}
