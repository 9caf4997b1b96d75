/*
 * Flat set of lowercase string properties for a commit-purchase exchange, running from order and
 * client ids through hash, packet, status, token, amount and error fields.
 */
#nullable disable

namespace Models;

public class MasterPassCommitPurchaseRequest
{
    public string oid { get; set; }

    public string clientId { get; set; }

    public string cavv { get; set; }

    public string eci { get; set; }

    public string xid { get; set; }

    public string md { get; set; }

    public string rnd { get; set; }

    public string hash { get; set; }

    public string hashParams { get; set; }

    public string hashParamsVal { get; set; }

    public string merchantPacket { get; set; }

    public string bankPacket { get; set; }

    public string sign { get; set; }

    public string mdStatus { get; set; }

    public string mdErrorMsg { get; set; }

    public string authCode { get; set; }

    public string procReturnCode { get; set; }

    public string response { get; set; }

    public string bankIca { get; set; }

    public string token { get; set; }

    /// <summary>
    /// Amount and transactionDate are strings like every field here, so parsing them into numbers
    /// or dates is left to the code that reads them.
    /// </summary>
    public string amount { get; set; }

#pragma warning disable IDE1006

    public string errorCode { get; set; }

    public string errorMessage { get; set; }
#pragma warning restore IDE1006

    public string publicKey { get; set; }

    public string mode { get; set; }

    public string transactionDate { get; set; }

    public string paymentReceived { get; set; }
}
