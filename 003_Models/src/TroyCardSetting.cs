/*
 * Holds a mall's Troy card client code, username and password, its TroyMallId, and creation and
 * update audit fields.
 */
using System;

namespace Models
{
    public class TroyCardSetting
    {
        public int Id { get; set; }

        public string MallCode { get; set; }

        public int ClientCode { get; set; }

        public string ClientUsername { get; set; }

        public string ClientPassword { get; set; }

        public int TroyMallId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }
    }
}
