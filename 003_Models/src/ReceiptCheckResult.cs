using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Overall check result for a receipt. It echoes the ClientId that was sent, which is null when
    /// the caller sent none, together with a per-campaign breakdown.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptCheckResult
    {
        /// <summary>
        ///     The transaction id which was sent along with receipt, if there was
        /// </summary>
        [DataMember]
        public Guid? ClientId { get; set; }

        /// <summary>
        ///     The result of the validation
        /// </summary>
        [DataMember]
        public ReceiptValidationResult ValidationResult { get; set; }

        /// <summary>
        ///     The list of campaign validation results
        /// </summary>
        [DataMember]
        public List<ReceiptCampaignCheckResult> CampaignValidationResults { get; set; }
    }
}
