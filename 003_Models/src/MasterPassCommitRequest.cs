/*
 * Sealed request holding an order id and a request token as strings.
 */
#nullable disable

namespace Models;

public sealed class MasterPassCommitRequest
{
    public string OrderId { get; set; }

    public string ReqToken { get; set; }
}
