using System;

namespace Models
{
    /// <summary>
    /// An image shown with a campaign.
    /// </summary>
    public class CampaignImage
    {
        public int Id { get; set; }

        /// <summary>
        /// The campaign this image is shown with.
        /// </summary>
        public int CampaignId { get; set; }

        public int VisualId { get; set; }

        public string Title { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public string UpdatedBy { get; set; }

        /// <summary>
        /// Nullable, unlike CreatedDateTime, so a record can carry no update time.
        /// </summary>
        public DateTime? UpdatedDateTime { get; set; }
    }
}
