/*
 * Token and order id pair; both strings start null.
 */
#nullable disable

namespace Models;

public class MasterPassTokenResponse
{
    public string Token { get; set; }

    public string OrderId { get; set; }
}
