/*
 * Three internal interfaces, each pairing a first and a second value, as counts, decimal sums or
 * decimal averages, for types holding two figures side by side.
 */
namespace Models
{
    interface ICountComparison
    {
        int Count1 { get; set; }
        int Count2 { get; set; }
    }

    interface ISumComparison
    {
        decimal Sum1 { get; set; }
        decimal Sum2 { get; set; }
    }

    interface IAverageComparison
    {
        decimal Avg1 { get; set; }
        decimal Avg2 { get; set; }
    }
}
