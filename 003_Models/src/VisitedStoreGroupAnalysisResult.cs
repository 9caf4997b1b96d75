/*
 * Result row of visited store group analysis: three board names and a decimal total amount.
 */
namespace Models
{
    public class VisitedStoreGroupAnalysisResult
    {
        public string BoardName1 { get; set; }
        public string BoardName2 { get; set; }
        public string BoardName3 { get; set; }
        public decimal TotalAmount { get; set; }
    }
}
