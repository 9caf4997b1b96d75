using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;

namespace Models
{
    /// <summary>
    /// Receipt submitted for point earning. Validate enforces a non-empty phone, a date from
    /// 2009-01-01 up to today, and a non-negative Amount.
    /// </summary>
    [DataContract(Namespace = ServiceConstants.DataContractNamespace)]
    public class Receipt : IValidatableObject
    {
        public Receipt()
        {
        }

        /// <summary>
        /// Converts a pending receipt into a receipt. Id, ReceiptRevokeId and the Updated fields
        /// are not copied and stay at their defaults.
        /// </summary>
        public Receipt(PendingReceipt pendingReceipt)
        {
            Amount = pendingReceipt.Amount;
            CreatedBy = pendingReceipt.CreatedBy;
            CreatedDateTime = pendingReceipt.CreatedDateTime;
            MallCode = pendingReceipt.MallCode;
            MobilePhone = pendingReceipt.MobilePhone;
            Number = pendingReceipt.Number;
            ReceiptDateTime = pendingReceipt.ReceiptDateTime;
            ShopBoardName = pendingReceipt.ShopBoardName;
            // A missing ClientId is replaced by a fresh Guid, so converting the same pending
            // receipt twice gives two different ClientIds.
            ClientId = pendingReceipt.ClientId ?? Guid.NewGuid();
            PendingReceiptId = pendingReceipt.Id;
            // Tags arrive as a comma-separated Guid string. Entries that do not parse as a Guid
            // are dropped without error, and duplicates are kept. For example, "g1,junk,g1" yields
            // two Tag entries for g1. A null string gives an empty list rather than null.
            Tags = pendingReceipt.Tags?.Split(',')
                .Where(x => Guid.TryParse(x, out _))
                .Select(x => new Tag()
                {
                    Id = Guid.Parse(x)
                })
                .ToList() ?? new List<Tag>();
            // Only VisualId is carried over from each pending image. Unlike Tags, a null image
            // collection leaves Images null instead of an empty list.
            Images = pendingReceipt.PendingReceiptImages?.Select(x => new ReceiptImage()
            {
                VisualId = x.VisualId
            }).ToList();
            TerminalNumber = pendingReceipt.TerminalNumber;
        }

        /// <summary>
        ///     The receipt amount
        /// </summary>
        [DataMember]
        public decimal Amount { get; set; }

        /// <summary>
        ///     Username of the user who created the record
        /// </summary>
        [DataMember]
        public string CreatedBy { get; set; }

        /// <summary>
        ///     Creator together with Server Time
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        ///     Unique identifier
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        ///     The mall code of mall which point earned on
        /// </summary>
        [DataMember]
        public string MallCode { get; set; }

        /// <summary>
        ///     The mobile phone of the user who earned point(not nullable).
        /// </summary>
        [DataMember]
        public string MobilePhone { get; set; }

        /// <summary>
        ///     Receipt number
        /// </summary>
        [DataMember]
        public string Number { get; set; }

        /// <summary>
        ///     The receipt date
        /// </summary>
        [DataMember]
        public DateTime ReceiptDateTime { get; set; }

        /// <summary>
        ///     The receipt revoke. If the receipts is active, this field is null
        /// </summary>
        [DataMember]
        public int? ReceiptRevokeId { get; set; }

        /// <summary>
        ///     The shop name from which visitor went shopping
        /// </summary>
        [DataMember]
        public string ShopBoardName { get; set; }

        /// <summary>
        ///     Username of the user who updating the record
        /// </summary>
        [DataMember]
        public string UpdatedBy { get; set; }

        /// <summary>
        ///     Updater together with Server Time
        /// </summary>
        [DataMember]
        public DateTime? UpdatedDateTime { get; set; }

        /// <summary>
        ///     Metadata of clientId of receipt. Used in pending receipt processing.
        /// </summary>
        [DataMember]
        public Guid? ClientId { get; set; }

        /// <summary>
        ///     MetaData of PendingReceiptId. Used in pending receipt processing.
        /// </summary>
        [DataMember]
        public int? PendingReceiptId { get; set; }

        /// <summary>
        ///     Number of terminal from which receipt is sent. Used in pending receipt processing.
        /// </summary>
        [DataMember]
        public string TerminalNumber { get; set; }

        /// <summary>
        ///     The tags related with the receipt
        /// </summary>
        [NotSqlColumn]
        [DataMember]
        public List<Tag> Tags { get; set; }

        /// <summary>
        ///     If any images are wanted to be related with the receipt
        /// </summary>
        [NotSqlColumn]
        [DataMember]
        public List<ReceiptImage> Images { get; set; }

        /// <summary>
        ///     The count of images in receipt
        /// </summary>
        [ReadOnly(true)]
        [DataMember]
        public int NumberOfImages { get; set; }

        /// <summary>
        /// Yields every failing rule instead of stopping at the first, so one receipt can report
        /// several errors. Results are produced lazily as the sequence is enumerated.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (string.IsNullOrEmpty(MobilePhone))
            {
                yield return new ValidationResult("Incorrect MobilePhone, value should not be null or empty");
            }

            // The bound is inclusive, so a receipt dated exactly 2009-01-01 00:00 passes.
            if (ReceiptDateTime < new DateTime(2009, 1, 1))
            {
                yield return new ValidationResult("Incorrect ReceiptDate, date should be bigger than 2009");
            }

            // Only the date parts are compared against local DateTime.Today, so a receipt later
            // today passes while any time tomorrow fails.
            if (DateTime.Today < ReceiptDateTime.Date)
            {
                yield return new ValidationResult("Incorrect ReceiptDate, date should not be future");
            }

            // Zero is accepted; only strictly negative amounts are rejected.
            if (Amount < 0)
            {
                yield return new ValidationResult("Invalid receipt amount!. Receipt amount cannot be a negative value.");
            }
        }
    }
}
