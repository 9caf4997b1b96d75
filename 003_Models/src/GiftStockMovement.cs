using System;

namespace Models
{
    /// <summary>
    /// A stock change record for a gift. The sign of Count gives the direction, so -3 removes three
    /// units and 5 adds five.
    /// </summary>
    public class GiftStockMovement
    {
        /// <summary>
        /// Hediyenin kac tane eklendigi cikarildigi. (-) ise cikar, (+) ise ekle
        /// </summary>
        public int Count { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public int GiftId { get; set; }

        /// <summary>
        /// Movements are identified by Guid, so one gift can have many of them.
        /// </summary>
        public Guid Id { get; set; }
    }

}
