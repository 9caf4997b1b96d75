using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Result of checking a receipt against a single campaign. All of these properties carry
    /// DataMember, so a data-contract serializer includes all three in the serialized form.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptCampaignCheckResult
    {
        [DataMember]
        public int CampaignId { get; set; }

        [DataMember]
        public string CampaignName { get; set; }

        [DataMember]
        public ReceiptCampaignValidationResult Result { get; set; }
    }
}
