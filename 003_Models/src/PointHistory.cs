/*
 * One point history entry: process time, type, source, description and user, with raw, multiplied,
 * quota-applied and cumulative points for a period.
 */
namespace Models
{
    public class PointHistory
    {
        public int EntityId { get; set; }
        public int PeriodNumber { get; set; }
        public System.DateTime ProcessDateTime { get; set; }
        public PointHistoryProcessType ProcessType { get; set; }
        public string Description { get; set; }
        public string Username { get; set; }
        public decimal Points { get; set; }
        public decimal? MultipliedPoints { get; set; }
        public decimal? QuotaAppliedPoints { get; set; }
        public decimal CumulativePoints { get; set; }
        /// <summary>
        /// True when Description has a line break or more than 50 characters: 50 characters on one
        /// line gives false, 51 gives true. Description must not be null here.
        /// </summary>
        public bool VisibleDetailViewButton
        {
            get { return (Description.Contains("\n") || Description.Length > 50); }
        }
        public string ProcessSource { get; set; }
    }
}
