using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Record of one played game, linking MallGameId to the GiftId won and to the CouponNumber to
    /// be generated for it. PlayedDateTime records when the game was played, not when the coupon
    /// was issued.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class PrivateGameLookup
    {
        /// <summary>
        ///     The unique identifier for gift
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        ///     The mall game identifier for gift
        /// </summary>
        [DataMember]
        public int MallGameId { get; set; }

        /// <summary>
        ///     The gift id of the chance
        /// </summary>
        [DataMember]
        public int GiftId { get; set; }

        /// <summary>
        ///     The own number of the coupon that should be generated
        /// </summary>
        [DataMember]
        public int CouponNumber { get; set; }

        /// <summary>
        ///     The date the game was played
        /// </summary>
        [DataMember]
        public DateTime PlayedDateTime { get; set; }
    }
}
