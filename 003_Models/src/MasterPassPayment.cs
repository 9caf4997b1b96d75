/*
 * Payment record for a mobile phone in a mall, tracking the transaction token, status codes, order
 * id, number, optional amount, and the commit-purchase time and response.
 */
#nullable disable

using System;

namespace Models;

public class MasterPassPayment
{
    public int Id { get; set; }

    public string MallCode { get; set; }

    public DateTime CreatedDateTime { get; set; }

    public DateTime? UpdateDateTime { get; set; }

    public string Comments { get; set; }

    public string MobilePhone { get; set; }

    public string TransactionToken { get; set; }

    public int TransactionStatus { get; set; }

    public DateTime? CommitPurchaseDateTime { get; set; }

    public string CommitPurchaseResponse { get; set; }

    /// <summary>
    /// Nullable, so "no amount" stays distinct from zero.
    /// </summary>
    public decimal? Amount { get; set; }

    public int StatusCode { get; set; }

    public string OrderId { get; set; }

    public string Number { get; set; }

    public bool IsBarcode { get; set; }
}
