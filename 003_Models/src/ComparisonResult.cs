/*
 * Result shapes for comparing two sides. ComparisonResult bundles one list per breakdown (county,
 * district, day, hour, sector, shop, gender, marital status) plus overall comparand rows. Each
 * breakdown row pairs a key with a 1 and a 2 value. Count rows inherit CountComparison and sum
 * rows inherit SumComparison. Gender and marital status rows implement the average, count and sum
 * interfaces directly.
 */
using System.Collections.Generic;

namespace Models
{
    public class ComparisonResult
    {
        /// <summary>
        /// Creates all sixteen lists empty, so callers can add rows at once and an unfilled
        /// breakdown is an empty list rather than null. The setters still allow any list to be
        /// replaced, including with null.
        /// </summary>
        public ComparisonResult()
        {
            ComparandList = new List<ComparandResult>();
            CountyMemberCountList = new List<CountyMemberCountResult>();
            CountyReceiptAmountSumList = new List<CountyReceiptAmountSumResult>();
            DayMemberCountList = new List<DayMemberCountResult>();
            DayReceiptAmountSumList = new List<DayReceiptAmountSumResult>();
            DistrictMemberCountList = new List<DistrictMemberCountResult>();
            DistrictReceiptAmountSumList = new List<DistrictReceiptAmountSumResult>();
            GenderList = new List<GenderResult>();
            HourMemberCountList = new List<HourMemberCountResult>();
            HourReceiptAmountSumList = new List<HourReceiptAmountSumResult>();
            MaritalStatusList = new List<MaritalStatusResult>();
            SectorMemberCountList = new List<SectorMemberCountResult>();
            SectorReceiptAmountSumList = new List<SectorReceiptAmountSumResult>();
            ShopMemberCountList = new List<ShopMemberCountResult>();
            ShopReceiptAmountSumList = new List<ShopReceiptAmountSumResult>();
            ShopReceiptCountList = new List<ShopReceiptCountResult>();
        }
        /// <summary>
        /// Typed as IList, so any IList implementation can be assigned, including a fixed-size
        /// array.
        /// </summary>
        public IList<ComparandResult> ComparandList { get; set; }

        public IList<CountyMemberCountResult> CountyMemberCountList { get; set; }

        public IList<CountyReceiptAmountSumResult> CountyReceiptAmountSumList { get; set; }

        public IList<DayMemberCountResult> DayMemberCountList { get; set; }

        public IList<DayReceiptAmountSumResult> DayReceiptAmountSumList { get; set; }

        public IList<DistrictMemberCountResult> DistrictMemberCountList { get; set; }

        public IList<DistrictReceiptAmountSumResult> DistrictReceiptAmountSumList { get; set; }

        public IList<GenderResult> GenderList { get; set; }

        public IList<HourMemberCountResult> HourMemberCountList { get; set; }

        public IList<HourReceiptAmountSumResult> HourReceiptAmountSumList { get; set; }

        public IList<MaritalStatusResult> MaritalStatusList { get; set; }

        public IList<SectorMemberCountResult> SectorMemberCountList { get; set; }

        public IList<SectorReceiptAmountSumResult> SectorReceiptAmountSumList { get; set; }

        public IList<ShopMemberCountResult> ShopMemberCountList { get; set; }

        public IList<ShopReceiptAmountSumResult> ShopReceiptAmountSumList { get; set; }

        public IList<ShopReceiptCountResult> ShopReceiptCountList { get; set; }
    }

    // Comparands
    public class ComparandResult
    {
        /// <summary>
        /// Instead of paired 1/2 values, each row holds the overall totals and averages for one
        /// comparand, keyed by this int.
        /// </summary>
        public int Comparand { get; set; }
        public int TotalNumberOfMembers { get; set; }
        public int TotalNumberOfCoupons { get; set; }
        public int TotalNumberOfReceipts { get; set; }
        public int NumberOfNewMembers { get; set; }
        public decimal TotalRecordedAmount { get; set; }
        public decimal AverageAmountPerMember { get; set; }
        public decimal AverageAmount { get; set; }
        public int NumberOfShops { get; set; }
        public int NumberOfVisits { get; set; }
        public decimal AverageNumberOfVisits { get; set; }
        public decimal AverageAmountPerVisit { get; set; }
        public int NumberOfDifferentShops { get; set; }
    }

    // CountyMemberCountResult
    public class CountyMemberCountResult : CountComparison
    {
        /// <summary>
        /// Nothing here prevents two rows with the same key; a list simply keeps them as separate
        /// rows.
        /// </summary>
        public string CountyName { get; set; }
    }

    // CountyReceiptAmountSumResult
    public class CountyReceiptAmountSumResult : SumComparison
    {
        public string CountyName { get; set; }
    }

    // DayMemberCountResult
    public class DayMemberCountResult : CountComparison
    {
        /// <summary>
        /// Day is a plain int, and its range is not constrained here.
        /// </summary>
        public int Day { get; set; }
    }

    // DayReceiptAmountSumResult
    public class DayReceiptAmountSumResult : SumComparison
    {
        public int Day { get; set; }
    }

    // DistrictMemberCountResult
    public class DistrictMemberCountResult : CountComparison
    {
        public string DistrictName { get; set; }
    }

    // DistrictReceiptAmountSumResult
    public class DistrictReceiptAmountSumResult : SumComparison
    {
        public string DistrictName { get; set; }
    }

    // GenderResult
    public class GenderResult : IAverageComparison, ICountComparison, ISumComparison
    {
        /// <summary>
        /// A bool key allows only two gender groups per list, and one row carries average, count
        /// and sum pairs together instead of needing three separate lists.
        /// </summary>
        public bool Gender { get; set; }
        public decimal Avg1 { get; set; }
        public decimal Avg2 { get; set; }
        public int Count1 { get; set; }
        public int Count2 { get; set; }
        public decimal Sum1 { get; set; }
        public decimal Sum2 { get; set; }
    }

    // HourMemberCountResult
    public class HourMemberCountResult : CountComparison
    {
        public int Hour { get; set; }
    }

    // HourReceiptAmountSumResult
    public class HourReceiptAmountSumResult : SumComparison
    {
        public int Hour { get; set; }
    }

    // MaritalStatusResult
    public class MaritalStatusResult : IAverageComparison, ICountComparison, ISumComparison
    {
        /// <summary>
        /// Same layout as GenderResult, with a bool marital status as the key.
        /// </summary>
        public bool MaritalStatus { get; set; }
        public decimal Avg1 { get; set; }
        public decimal Avg2 { get; set; }
        public int Count1 { get; set; }
        public int Count2 { get; set; }
        public decimal Sum1 { get; set; }
        public decimal Sum2 { get; set; }
    }

    // SectorMemberCountResult
    public class SectorMemberCountResult : CountComparison
    {
        /// <summary>
        /// Sector is keyed by a string name, like the county, district and shop rows, while the day
        /// and hour rows use ints.
        /// </summary>
        public string Sector { get; set; }
    }

    // SectorReceiptAmountSumResult
    public class SectorReceiptAmountSumResult : SumComparison
    {
        public string Sector { get; set; }
    }

    // ShopMemberCountResult
    public class ShopMemberCountResult : CountComparison
    {
        public string ShopBoardName { get; set; }
    }

    // ShopReceiptAmountSumResult
    public class ShopReceiptAmountSumResult : SumComparison
    {
        public string ShopBoardName { get; set; }
    }

    // ShopReceiptCountResult
    public class ShopReceiptCountResult : CountComparison
    {
        /// <summary>
        /// Reuses CountComparison, the same base as the member-count rows, so both kinds of count
        /// share Count1 and Count2.
        /// </summary>
        public string ShopBoardName { get; set; }
    }

    /// <summary>
    /// Base for the county, day, district, hour, sector and shop sum rows. Sum1 and Sum2 hold the
    /// two compared totals as decimals.
    /// </summary>
    public class SumComparison : ISumComparison
    {
        public decimal Sum1 { get; set; }
        public decimal Sum2 { get; set; }
    }

    /// <summary>
    /// Base for the count rows of the same breakdowns plus shop receipt counts. The counts are int,
    /// so they cannot hold fractional values.
    /// </summary>
    public class CountComparison : ICountComparison
    {
        public int Count1 { get; set; }
        public int Count2 { get; set; }
    }
}
