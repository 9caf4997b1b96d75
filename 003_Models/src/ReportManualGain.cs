using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Points given to a member by hand rather than from a receipt. Description names the campaign
    /// or sub-campaign behind the gain.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReportManualGain
    {
        /// <summary>
        ///     Name of the member that given the points
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     Surname of the member that given the points
        /// </summary>
        [DataMember]
        public string Surname { get; set; }

        /// <summary>
        ///     Mobile phone of the member that given the points
        /// </summary>
        [DataMember]
        public string MobilePhone { get; set; }

        /// <summary>
        ///     The points that are given to the member
        /// </summary>
        [DataMember]
        public decimal Points { get; set; }

        /// <summary>
        ///     The description of the sub-campaign or campaign which the member overtook
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        ///     The manual gain date
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        ///     Username of the user who add given the points
        /// </summary>
        [DataMember]
        public string CreatedBy { get; set; }
    }
}
