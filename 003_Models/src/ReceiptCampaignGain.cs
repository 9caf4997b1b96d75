using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Points a receipt earned in one campaign. GrossPoints is the value before discounts and
    /// Points is the value after them, so for example 120 gross with a 20 discount gives 100.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptCampaignGain
    {
        /// <summary>
        ///     The receipt id which earned point for
        /// </summary>
        [DataMember]
        public int ReceiptId { get; set; }

        /// <summary>
        ///     The campaign id which user take part and earn point from
        /// </summary>
        [DataMember]
        public int CampaignId { get; set; }

        /// <summary>
        ///     The points earned from the receipt in the campaign
        /// </summary>
        [DataMember]
        public decimal Points { get; set; }

        /// <summary>
        ///     The gross points before discounts are applied
        /// </summary>
        [DataMember]
        public decimal GrossPoints { get; set; }

        /// <summary>
        ///     The event that customer earns receipt's point
        /// </summary>
        [DataMember]
        public DateTime CalculationDateTime { get; set; }
    }
}
