/*
 * Outcome of a commit-purchase call: a success flag and an error text.
 */
namespace Models
{
    public sealed class MasterPassCommitPurchaseInfoResponse
    {
        public bool IsSucceeded { get; set; }

        public string Error { get; set; }
    }
}
