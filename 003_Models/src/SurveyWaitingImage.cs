using System;

namespace Models
{
    /// <summary>
    /// Image queued for a mall's survey screen, keyed by a Guid.
    /// </summary>
    public class SurveyWaitingImage
    {
        public Guid Id { get; set; }

        public string MallCode { get; set; }

        public int VisualId { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }
    }
}
