using System;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Device registration pairing a client Guid with a shop QR code string. ClientId is the value
    /// matched against receipt ClientId metadata.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class QrCode
    {
        /// <summary>
        ///     The unique client id that device sent as Guid
        /// </summary>
        [DataMember]
        public Guid ClientId { get; set; }

        /// <summary>
        ///     Name of Device
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///     The unique QrCode that is created by panel master for a Shop.
        /// </summary>
        [DataMember]
        public string Code { get; set; }
    }
}
