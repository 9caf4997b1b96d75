using System;

namespace Models
{
    /// <summary>
    /// A named catchment area; CatchmentType holds the name of a CatchmentType value as text.
    /// </summary>
    public class CatchmentArea
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string CatchmentType { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime? UpdatedDateTime { get; set; }
    }
}
