/*
 * Wraps a Receipt for entry and editing. Properties write through to the entity with change
 * notification, and DataAnnotations bound amounts and string lengths. Validate adds rules that
 * depend on the current mall's settings and on the shop's terminal list. ShopTerminalNumbers and
 * Warning live on this wrapper rather than the entity, and ShopTerminalNumbers must be set before
 * Validate runs for the terminal check to apply. The constructor replaces an unset receipt time
 * with the current time through the ReceiptDateTime setter, so listeners are notified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Apollo.Annotations;
using Models;

namespace Apollo.Observables
{
    public class ObservableReceipt : Observable<Receipt>
    {
        /// <summary>
        /// Backing value for ShopTerminalNumbers; it is kept only on the wrapper and never copied
        /// to the entity.
        /// </summary>
        private string _shopTerminalNumbers;

        public ObservableReceipt(Receipt entity) : base(entity)
        {
            // DateTime(long) takes ticks, so the threshold is a moment just after
            // DateTime.MinValue; only a default, never-set time is replaced with the local
            // DateTime.Now.
            ReceiptDateTime = entity.ReceiptDateTime < new DateTime(2000) ? DateTime.Now : entity.ReceiptDateTime;
        }

        /// <summary>
        ///     Brutto Amount; the total charged of the receipt.
        /// </summary>
        [Required, Range(0.01, int.MaxValue, ErrorMessage = "RequiredField")]
        public new decimal Amount
        {
            // The Range attribute above rejects amounts below 0.01, so a zero amount fails with
            // the same RequiredField message as a missing one.
            get => Entity.Amount;

            set
            {
                if (Equals(Entity.Amount, value))
                    return;

                Entity.Amount = value;
                OnPropertyChanged();
            }
        }

        public new Guid? ClientId
        {
            get => Entity.ClientId;

            set
            {
                if (Equals(Entity.ClientId, value))
                    return;

                Entity.ClientId = value;
                OnPropertyChanged();
            }
        }

        public new string CreatedBy
        {
            get => Entity.CreatedBy;

            set
            {
                if (Equals(Entity.CreatedBy, value))
                    return;

                Entity.CreatedBy = value;
                OnPropertyChanged();
            }
        }

        public new DateTime CreatedDateTime
        {
            get => Entity.CreatedDateTime;

            set
            {
                if (Equals(Entity.CreatedDateTime, value))
                    return;

                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }

        public new int Id
        {
            get => Entity.Id;

            set
            {
                if (Equals(Entity.Id, value))
                    return;

                Entity.Id = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The DataAnnotations limits are checked only by validation; the setter itself stores any
        /// string, including one longer than MaxLength.
        /// </summary>
        [NotNull, Required, MaxLength(10)]
        public new string MallCode
        {
            get => Entity.MallCode;

            set
            {
                if (Equals(Entity.MallCode, value))
                    return;

                Entity.MallCode = value;
                OnPropertyChanged();
            }
        }

        [NotNull, Required, MaxLength(15)]
        public new string MobilePhone
        {
            get => Entity.MobilePhone;

            set
            {
                if (Equals(Entity.MobilePhone, value))
                    return;

                Entity.MobilePhone = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(20)]
        public new string Number
        {
            get => Entity.Number;

            set
            {
                if (Equals(Entity.Number, value))
                    return;

                Entity.Number = value;
                OnPropertyChanged();
            }
        }

        [Required]
        public new DateTime ReceiptDateTime
        {
            get => Entity.ReceiptDateTime;

            set
            {
                if (Equals(Entity.ReceiptDateTime, value))
                    return;

                Entity.ReceiptDateTime = value;
                OnPropertyChanged();
            }
        }

        public new int? ReceiptRevokeId
        {
            get => Entity.ReceiptRevokeId;

            set
            {
                if (Equals(Entity.ReceiptRevokeId, value))
                    return;

                Entity.ReceiptRevokeId = value;
                OnPropertyChanged();
            }
        }

        [NotNull, Required(ErrorMessage = "RequiredField"), MaxLength(50)]
        public new string ShopBoardName
        {
            get => Entity.ShopBoardName;

            set
            {
                if (Equals(Entity.ShopBoardName, value))
                    return;

                Entity.ShopBoardName = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(50)]
        public new string TerminalNumber
        {
            get => Entity.TerminalNumber;

            set
            {
                if (Equals(Entity.TerminalNumber, value))
                    return;

                Entity.TerminalNumber = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so a bound view does not refresh when
        /// it is reassigned.
        /// </summary>
        public string Warning { get; set; }

        public new int NumberOfImages
        {
            get => Entity.NumberOfImages;

            set
            {
                if (Equals(Entity.NumberOfImages, value))
                    return;

                Entity.NumberOfImages = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The getter hands out the entity's own list, so items added through it change the entity
        /// without any notification. Equals on List is reference equality, so passing the same
        /// instance back is a no-op. Otherwise the setter stores a copy made by ToList, which
        /// throws ArgumentNullException on null.
        /// </summary>
        public new List<Tag> Tags
        {
            get => Entity.Tags;

            set
            {
                if (Equals(Entity.Tags, value))
                    return;

                Entity.Tags = value.ToList();
                OnPropertyChanged();
            }
        }


        public new List<ReceiptImage> Images
        {
            get => Entity.Images;

            set
            {
                if (Equals(Entity.Images, value))
                    return;

                Entity.Images = value.ToList();
                OnPropertyChanged();
            }
        }

        public string ShopTerminalNumbers
        {
            get => _shopTerminalNumbers;

            // No equality guard, so every assignment notifies even when the text is unchanged.
            set
            {
                _shopTerminalNumbers = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Runs the base validation first, then adds receipt-specific errors while holding Lock,
        /// and returns the context produced by the base call.
        /// </summary>
        public override ValidationContext Validate()
        {
            var validationContext = base.Validate();

            lock (Lock)
            {
                // The number is required unless State.CurrentMallInfo disables receipt duplication
                // checking; an empty string counts as missing.
                if (!State.CurrentMallInfo.IsReceiptDuplicationCheckDisabled && string.IsNullOrEmpty(Number))
                    AddToErrors(nameof(Number), new List<string> { "RequiredField" });

                // The terminal check applies only when the shop has a terminal list. A terminal
                // number must then be given and must exactly and case-sensitively match one of the
                // entries made by splitting the list on StringResources.Separators, with empty
                // entries dropped.
                if (!string.IsNullOrEmpty(ShopTerminalNumbers))
                {
                    if (string.IsNullOrEmpty(TerminalNumber))
                    {
                        AddToErrors(nameof(TerminalNumber), new List<string> { "RequiredField" });
                    }
                    else if (!ShopTerminalNumbers.Split(StringResources.Separators, StringSplitOptions.RemoveEmptyEntries).Contains(TerminalNumber))
                    {
                        AddToErrors(nameof(TerminalNumber), new List<string> { "InvalidTerminalNumber" });
                    }
                }
            }

            return validationContext;
        }
    }
}
