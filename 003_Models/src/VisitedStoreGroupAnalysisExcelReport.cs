/*
 * Excel row of visited store group analysis: three board names, a member count and a distribution
 * percentage, both decimals.
 */
namespace Models
{
    public class VisitedStoreGroupAnalysisExcelReport
    {
        public string BoardName1 { get; set; }
        public string BoardName2 { get; set; }
        public string BoardName3 { get; set; }
        public decimal NumberOfMembers { get; set; }
        public decimal PercentageOfDistribution { get; set; }
    }
}
