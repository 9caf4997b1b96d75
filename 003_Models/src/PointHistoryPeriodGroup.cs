/*
 * Groups point history entries for a named period and recomputes its point totals from them on
 * every read.
 */
using System.Linq;

namespace Models
{
    public class PointHistoryPeriodGroup
    {
        public int PeriodNumber { get; set; }
        public string Name { get; set; }
        public System.DateTime StartDate { get; set; }
        public System.DateTime EndDate { get; set; }
        /// <summary>
        /// Sums QuotaAppliedPoints of the entries in this group's own period, counting null as 0.
        /// With no array or no matching entry, the result is 0.
        /// </summary>
        public decimal PeriodTotalPoints
        {
            get
            {
                if (PointHistories != null)
                    return PointHistories
                        .Where(x => x.PeriodNumber == PeriodNumber)
                        .Select(x => x.QuotaAppliedPoints ?? 0)
                        .DefaultIfEmpty(0M)
                        .Sum();
                else
                    return 0M;
            }
        }
        /// <summary>
        /// Covers every period in the array, not just this one, adding up each period's
        /// CumulativePoints from its latest entry. Period 1 with cumulative 5 at 10:00 and 8 at
        /// 11:00, plus period 2 with 3, gives 8 + 3 = 11.
        /// </summary>
        public decimal PeriodCumulativePoints
        {
            get
            {
                if (PointHistories != null)
                    return PointHistories
                        .GroupBy(x => x.PeriodNumber)
                        .Select(x => x.OrderByDescending(y => y.ProcessDateTime)
                                      .FirstOrDefault().CumulativePoints)
                        .DefaultIfEmpty(0M)
                        .Sum();
                else
                    return 0M;

            }
        }
        public PointHistory[] PointHistories { get; set; }
        public bool IsIncrease { get; set; }
    }
}
