using System;

namespace Models
{
    /// <summary>
    /// A game set up for one mall and period; its settings are MallGameArgument rows.
    /// </summary>
    public class MallGame
    {
        public int Id { get; set; }

        public string MallCode { get; set; }

        public int GameId { get; set; }

        public string Name { get; set; }

        public string PublicLink { get; set; }

        public string CallbackUrl { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string ModifiedBy { get; set; }

        public DateTime? ModifiedDateTime { get; set; }
    }
}
