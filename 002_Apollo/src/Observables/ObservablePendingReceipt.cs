/*
 * Wraps a PendingReceipt entity for entry and editing and adds cross-field checks on top of the
 * base validation. The constructor replaces a default receipt time with the current time through
 * the ReceiptDateTime setter, which writes to the passed entity itself. Most properties pass
 * straight through to Entity, with an equality check before writing and notifying.
 * ShopTerminalNumbers is the exception, since it is kept only on this wrapper. Validate combines
 * that list with a mall setting to require a receipt number and a terminal number that appears in
 * the list.
 */
using Apollo.Annotations;
using Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Apollo.Observables {
    public class ObservablePendingReceipt : Observable<Models.PendingReceipt> {
        /// <summary>
        /// Not part of Entity. Validate reads it to decide which terminal numbers are accepted.
        /// </summary>
        private string _shopTerminalNumbers;
        public ObservablePendingReceipt(PendingReceipt entity) : base(entity) {
            // new DateTime(2000) is 2000 ticks after 0001-01-01, so only a default or near-default
            // ReceiptDateTime is swapped for DateTime.Now. Any real date is kept.
            ReceiptDateTime = entity.ReceiptDateTime < new DateTime(2000) ? DateTime.Now : entity.ReceiptDateTime;
        }

        /// <summary>
        /// The Range attribute reuses the RequiredField message key. A zero or negative amount
        /// therefore reports the same key as a missing one wherever these attributes are evaluated.
        /// </summary>
        [Required][Range(0.01, int.MaxValue, ErrorMessage ="RequiredField")] public decimal Amount {
            get => Entity.Amount;
            set {
                if (Equals(Entity.Amount, value)) return;
                Entity.Amount = value;
                OnPropertyChanged("Amount");
            }
        }
        public Guid? ClientId {
            get => Entity.ClientId;
            set {
                if (Equals(Entity.ClientId, value)) return;
                Entity.ClientId = value;
                OnPropertyChanged("ClientId");
            }
        }

        public string CreatedBy {
            get => Entity.CreatedBy;
            set {
                if (Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }
        public DateTime CreatedDateTime {
            get => Entity.CreatedDateTime;
            set {
                if (Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged("CreatedDateTime");
            }
        }
        public new int Id {
            get => Entity.Id;
            set {
                if (Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// The setter stores a string of any length or null. Required, NotNull and MaxLength(10)
        /// are only declarations for validation to read.
        /// </summary>
        [Required, NotNull, MaxLength(10)] public string MallCode {
            get => Entity.MallCode;
            set {
                if (Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged("MallCode");
            }
        }
        [Required, NotNull, MaxLength(15)] public string MobilePhone {
            get => Entity.MobilePhone;
            set {
                if (Equals(Entity.MobilePhone, value)) return;
                Entity.MobilePhone = value;
                OnPropertyChanged("MobilePhone");
            }
        }
        [Required, NotNull, MaxLength(20)] public string Number {
            get => Entity.Number;
            set {
                if (Equals(Entity.Number, value)) return;
                Entity.Number = value;
                OnPropertyChanged("Number");
            }
        }
        [Required] public DateTime ReceiptDateTime {
            get => Entity.ReceiptDateTime;
            set {
                if (Equals(Entity.ReceiptDateTime, value)) return;
                Entity.ReceiptDateTime = value;
                OnPropertyChanged("ReceiptDateTime");
            }
        }
        [Required(ErrorMessage = "RequiredField"), NotNull, MaxLength(50)]
        public string ShopBoardName {
            get => Entity.ShopBoardName;
            set {
                if (Equals(Entity.ShopBoardName, value)) return;
                Entity.ShopBoardName = value;
                OnPropertyChanged("ShopBoardName");
            }
        }
        public string FirstName {
            get => Entity.FirstName;
            set {
                if (Equals(Entity.FirstName, value)) return;
                Entity.FirstName = value;
                OnPropertyChanged("FirstName");
            }
        }
        public string LastName {
            get => Entity.LastName;
            set {
                if (Equals(Entity.LastName, value)) return;
                Entity.LastName = value;
                OnPropertyChanged("LastName");
            }
        }

        public string LockedBy {
            get => Entity.LockedBy;
            set {
                if (Equals(Entity.LockedBy, value)) return;
                Entity.LockedBy = value;
                OnPropertyChanged("LockedBy");
            }
        }
        public string RejectReason {
            get => Entity.RejectReason;
            set {
                if (Equals(Entity.RejectReason, value)) return;
                Entity.RejectReason = value;
                OnPropertyChanged("RejectReason");
            }
        }
        public string RejectedDescription {
            get => Entity.RejectedDescription;
            set {
                if (Equals(Entity.RejectedDescription, value)) return;
                Entity.RejectedDescription = value;
                OnPropertyChanged("RejectedDescription");
            }
        }
        [MaxLength(50)] public string TerminalNumber {
            get => Entity.TerminalNumber;
            set {
                if (Equals(Entity.TerminalNumber, value)) return;
                Entity.TerminalNumber = value;
                OnPropertyChanged("TerminalNumber");
            }
        }
        public DateTime? LockedDateTime {
            get => Entity.LockedDateTime;
            set {
                if (Equals(Entity.LockedDateTime, value)) return;
                Entity.LockedDateTime = value;
                OnPropertyChanged("LockedDateTime");
            }
        }
        /// <summary>
        /// Stores the given list instance itself on Entity. Later changes made to that list appear
        /// on the entity without any notification.
        /// </summary>
        public IList<PendingReceiptImage> PendingReceiptImages {
            get => Entity.PendingReceiptImages;
            set {
                if (Equals(Entity.PendingReceiptImages, value)) return;
                Entity.PendingReceiptImages = value;
                OnPropertyChanged("PendingReceiptImages");
            }
        }


        /// <summary>
        /// Unlike the entity-backed setters, this one has no equality check and notifies on every
        /// assignment, even of the same string.
        /// </summary>
        public string ShopTerminalNumbers { 
            get => _shopTerminalNumbers; 
            set {
                _shopTerminalNumbers = value;
                OnPropertyChanged(nameof(ShopTerminalNumbers));
            }
        }

        /// <summary>
        /// The base result is returned as is. The checks here only add errors through AddToErrors.
        /// </summary>
        public override ValidationContext Validate() {
            var context= base.Validate();
            // All checks and error additions run inside a single lock on Lock. Other code taking
            // the same lock sees either none or all of them.
            lock (Lock) {
                // A null or empty Number is reported as RequiredField unless the current mall has
                // receipt duplication checks disabled.
                if(!State.CurrentMallInfo.IsReceiptDuplicationCheckDisabled && string.IsNullOrEmpty(Number)) {
                    AddToErrors(nameof(Number), new List<string>{ "RequiredField"});
                }
                // Terminal checks run only when terminal numbers are listed. With none, any
                // TerminalNumber passes here, including an empty one.
                if(!string.IsNullOrEmpty(ShopTerminalNumbers) ) {
                    if(string.IsNullOrEmpty(TerminalNumber)) {
                        AddToErrors(nameof(TerminalNumber), new List<string> { "RequiredField" });
                    }
                    else if(!ShopTerminalNumbers.Split(StringResources.Separators, StringSplitOptions.RemoveEmptyEntries).Contains(TerminalNumber)) {
                        AddToErrors(nameof(TerminalNumber), new List<string> { "InvalidTerminalNumber" });
                    }
                }
            }
            return context;
        }
    }
}
