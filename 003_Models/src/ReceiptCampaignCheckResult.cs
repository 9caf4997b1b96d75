using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Result of checking a receipt against a single campaign. None of these properties carry
    /// DataMember, so a data-contract serializer leaves all three out of the serialized form.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptCampaignCheckResult
    {
        public int CampaignId { get; set; }

        public string CampaignName { get; set; }

        public ReceiptCampaignValidationResult Result { get; set; }
    }
}
