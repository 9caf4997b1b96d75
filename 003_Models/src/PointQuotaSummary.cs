using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Minimal quota view shared as the base of PointQuota. Value is the usage ceiling and Period
    /// is the reset interval code, where 0 means the quota never resets.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class PointQuotaSummary
    {
        /// <summary>
        ///     Quota's id which is given by database
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        ///     Maximum usage value of the quota
        /// </summary>
        [DataMember]
        public decimal Value { get; set; }

        /// <summary>
        ///     The period information which, quota should be re-activated at next quota period.
        ///     * 0 - Life time
        ///     * 1 - Hourly
        ///     * 2 - Daily
        ///     * 3 - Weekly
        ///     * 4 - Monthly
        /// </summary>
        [DataMember]
        public int Period { get; set; }
    }
}
