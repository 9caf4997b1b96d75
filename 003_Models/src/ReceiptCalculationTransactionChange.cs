using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Audit row for one receipt inside a recalculation run. It keeps the point value and
    /// calculation time from before and after, so the point difference for a receipt can be read
    /// from AfterPoint minus BeforePoint.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class ReceiptCalculationTransactionChange
    {
        /// <summary>
        ///     Unique identifier
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// The receipt calculation id which contains all types of receipt campaign calculation  
        /// </summary>
        [DataMember]
        public int ReceiptCalculationTransactionId { get; set; }

        /// <summary>
        ///     The receipt id which earned point for
        /// </summary>
        [DataMember]
        public int ReceiptId { get; set; }

        /// <summary>
        ///     The point of the receipt before recalculation
        /// </summary>
        [DataMember]
        public decimal BeforePoint { get; set; }

        /// <summary>
        ///     The calculation date of the receipt before recalculation
        /// </summary>
        [DataMember]
        public DateTime BeforeCalculationDateTime { get; set; }

        /// <summary>
        ///     The point of the receipt after recalculation
        /// </summary>
        [DataMember]
        public decimal AfterPoint { get; set; }

        /// <summary>
        ///     The calculation date of the receipt
        /// </summary>
        [DataMember]
        public DateTime AfterCalculationDateTime { get; set; }
    }
}
