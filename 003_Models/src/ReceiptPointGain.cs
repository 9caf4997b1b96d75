using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Breakdown of one point gain for a receipt in a campaign, with the dividend stages of the
    /// calculation kept as long integers. PeriodNumber codes the period scope from 1 (day) to 4
    /// (total). The ReadOnly fields describe the receipt and holder and are filled in for reading
    /// only.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptPointGain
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
        ///     The period scope:
        ///     * 1 - Day
        ///     * 2 - Month
        ///     * 3 - Year
        ///     * 4 - Total
        /// </summary>
        [DataMember]
        public int PeriodNumber { get; set; }

        /// <summary>
        ///     The divider on campaign calculation
        /// </summary>
        [DataMember]
        public long Divider { get; set; }

        /// <summary>
        ///     The dividend on campaign calculation
        /// </summary>
        [DataMember]
        public long Dividend { get; set; }

        /// <summary>
        ///     The multiplied divident on campaign calculation
        /// </summary>
        [DataMember]
        public long MultipliedDividend { get; set; }

        /// <summary>
        ///     The finalized divident on campaign calculation
        /// </summary>
        [DataMember]
        public long FinalizedDividend { get; set; }

        /// <summary>
        ///     The event that customer earns receipt's point
        /// </summary>
        [DataMember]
        public DateTime CalculationDateTime { get; set; }

        /// <summary>
        ///     The description of the campaign applying event on the receipt
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        ///     The receipt date
        /// </summary>
        [ReadOnly(true)]
        [DataMember]
        public DateTime ReceiptDateTime { get; set; }

        /// <summary>
        ///     Shop name where receipt is created
        /// </summary>
        [ReadOnly(true)]
        [DataMember]
        public string ReceiptShopBoardName { get; set; }

        /// <summary>
        ///     The mobile phone of the user who earned point(not nullable).
        /// </summary>
        [ReadOnly(true)]
        [DataMember]
        public string MobilePhone { get; set; }

        /// <summary>
        ///      Username of the user holding the receipt
        /// </summary>
        [ReadOnly(true)]
        [DataMember]
        public string Username { get; set; }
    }
}
