/*
 * Receipt figures: approved, rejected and image counts plus the total amount of approved receipts.
 */
namespace Models;

public sealed class VisualReceiptDto
{
    public int ApprovedReceiptsCount { get; set; }
    public int RejectedReceiptsCount { get; set; }
    public int ReceiptImageCount { get; set; }
    public decimal TotalAmountApprovedReceipts { get; set; }
}
