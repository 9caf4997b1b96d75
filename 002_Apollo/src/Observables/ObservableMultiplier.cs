/*
 * Wraps a Multiplier entity for editing. Each property reads from Entity, and each setter skips
 * equal values; otherwise it writes to Entity and raises a change notification. Apart from Tags,
 * all state lives on the wrapped entity, and the properties are independent of one another. Tags
 * is the only collection property. It is wrapped in a new ObservableList on every read and turned
 * back into a List on every write.
 */
using Apollo.Annotations;
using Apollo.Helpers;
using Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Apollo.Observables {
    /// <summary>
    /// Sealed, so no derived class can add members. Every notification name raised below therefore
    /// refers to a member of this class.
    /// </summary>
    public sealed class ObservableMultiplier : Observable<Models.Multiplier> {
        public ObservableMultiplier(Multiplier entity) : base(entity) { }

        /// <summary>
        /// This setter raises its name through nameof, while some others use a literal. Both raise
        /// the same name today, but only nameof follows a rename.
        /// </summary>
        public DateTime? ReceiptStartCreatedDate {
            get => Entity.ReceiptStartCreatedDate;
            set {
                if (Equals(Entity.ReceiptStartCreatedDate, value)) return;
                Entity.ReceiptStartCreatedDate = value;
                OnPropertyChanged(nameof(ReceiptStartCreatedDate));
            }
        }
        public DateTime? ReceiptEndCreatedDate {
            get => Entity.ReceiptEndCreatedDate;
            set {
                if (Equals(Entity.ReceiptEndCreatedDate, value)) return;
                Entity.ReceiptEndCreatedDate = value;
                OnPropertyChanged("ReceiptEndCreatedDate");
            }
        }
        public decimal? ReceiptMaxValue {
            get => Entity.ReceiptMaxValue;
            set {
                // The lifted == is true when both sides are null or hold equal values. Because
                // 1.0m and 1.00m compare equal, writing 1.00m over a stored 1.0m returns early and
                // keeps 1.0m with its scale.
                if (Entity.ReceiptMaxValue==value) return;
                Entity.ReceiptMaxValue = value;
                OnPropertyChanged("ReceiptMaxValue");
            }
        }
        public decimal? ReceiptMinValue {
            get => Entity.ReceiptMinValue;
            set {
                if (Entity.ReceiptMinValue == value) return;
                Entity.ReceiptMinValue = value;
                OnPropertyChanged("ReceiptMinValue");
            }
        }
        public bool IsActive {
            get => Entity.IsActive;
            set {
                if (value == Entity.IsActive) return;
                Entity.IsActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }
        public int CampaignId {
            get => Entity.CampaignId;
            set {
                if (value == Entity.CampaignId) return;
                Entity.CampaignId = value;
                OnPropertyChanged(nameof(CampaignId));
            }
        }

        /// <summary>
        /// The setter itself accepts null or empty names. [Required] is only a declaration for
        /// whatever validation reads it.
        /// </summary>
        [Required] public string Name {
            get => Entity.Name;
            set {
                if (Equals(Entity.Name, value)) return;
                Entity.Name = value;
                OnPropertyChanged("Name");
            }
        }
        public string Comments {
            get => Entity.Comments;
            set {
                // String == compares ordinally and case-sensitively. Changing only the letter
                // case, say from abc to ABC, still counts as a change and notifies.
                if (value == Entity.Comments) return;
                Entity.Comments = value;
                OnPropertyChanged("Comments");
            }
        }
        public DateTime StartDate {
            get => Entity.StartDate;
            set {
                // DateTime == compares ticks and ignores Kind, so the same instant given as a
                // different Kind is treated as unchanged.
                if (value == Entity.StartDate) return;
                Entity.StartDate = value;
                OnPropertyChanged("StartDate");
            }
        }
        public DateTime EndDate {
            get => Entity.EndDate;
            set {
                if (value == Entity.EndDate) return;
                Entity.EndDate = value;
                OnPropertyChanged("EndDate");
            }
        }
        /// <summary>
        /// No range is enforced here: any int, including one outside 0 to 23, or null is stored as
        /// given.
        /// </summary>
        public int? DayStartHour {
            get => Entity.DayStartHour;
            set {
                if (Equals(Entity.DayStartHour, value)) return;
                Entity.DayStartHour = value;
                OnPropertyChanged("DayStartHour");
            }
        }
        public int? DayEndHour {
            get => Entity.DayEndHour;
            set {
                if (Equals(Entity.DayEndHour, value)) return;
                Entity.DayEndHour = value;
                OnPropertyChanged("DayEndHour");
            }
        }
        /// <summary>
        /// The seven weekday flags are set independently, and nothing here keeps at least one of
        /// them on.
        /// </summary>
        public bool IsValidOnMonday {
            get => Entity.IsValidOnMonday;
            set {
                if (value == Entity.IsValidOnMonday) return;
                Entity.IsValidOnMonday = value;
                OnPropertyChanged("IsValidOnMonday");
            }
        }
        public bool IsValidOnTuesday {
            get => Entity.IsValidOnTuesday;
            set {
                if (value == Entity.IsValidOnTuesday) return;
                Entity.IsValidOnTuesday = value;
                OnPropertyChanged("IsValidOnTuesday");
            }
        }
        public bool IsValidOnWednesday {
            get => Entity.IsValidOnWednesday;
            set {
                if (value == Entity.IsValidOnWednesday) return;
                Entity.IsValidOnWednesday = value;
                OnPropertyChanged("IsValidOnWednesday");
            }
        }
        public bool IsValidOnThursday {
            get => Entity.IsValidOnThursday;
            set {
                if (value == Entity.IsValidOnThursday) return;
                Entity.IsValidOnThursday = value;
                OnPropertyChanged("IsValidOnThursday");
            }
        }
        public bool IsValidOnFriday {
            get => Entity.IsValidOnFriday;
            set {
                if (value == Entity.IsValidOnFriday) return;
                Entity.IsValidOnFriday = value;
                OnPropertyChanged(nameof(IsValidOnFriday));
            }
        }
        public bool IsValidOnSaturday {
            get => Entity.IsValidOnSaturday;
            set {
                if (value == Entity.IsValidOnSaturday) return;
                Entity.IsValidOnSaturday = value;
                OnPropertyChanged("IsValidOnSaturday");
            }
        }
        public bool IsValidOnSunday {
            get => Entity.IsValidOnSunday;
            set {
                if (value == Entity.IsValidOnSunday) return;
                Entity.IsValidOnSunday = value;
                OnPropertyChanged("IsValidOnSunday");
            }
        }
        public bool AreSelectedShopsIncluded {
            get => Entity.AreSelectedShopsIncluded;
            set {
                if (value == Entity.AreSelectedShopsIncluded) return;
                Entity.AreSelectedShopsIncluded = value;
                OnPropertyChanged("AreSelectedShopsIncluded");
            }
        }
        /// <summary>
        /// Like the shop switch above, this flag is stored as given, and no other property is
        /// updated alongside it.
        /// </summary>
        public bool AreSelectedQrCodesIncluded {
            get => Entity.AreSelectedQrCodesIncluded;
            set {
                if (value == Entity.AreSelectedQrCodesIncluded) return;
                Entity.AreSelectedQrCodesIncluded = value;
                OnPropertyChanged("AreSelectedQrCodesIncluded");
            }
        }
        public bool MemberBirthdateOnly {
            get => Entity.MemberBirthdateOnly;
            set {
                if (value == Entity.MemberBirthdateOnly) return;
                Entity.MemberBirthdateOnly = value;
                OnPropertyChanged("MemberBirthdateOnly");
            }
        }
        public Guid? MemberFilterId {
            get => Entity.MemberFilterId;
            set {
                if (Equals(Entity.MemberFilterId, value)) return;
                Entity.MemberFilterId = value;
                OnPropertyChanged("MemberFilterId");
            }
        }

        public string CreatedBy {
            get => Entity.CreatedBy;
            set {
                if (value == Entity.CreatedBy) return;
                Entity.CreatedBy = value;
                OnPropertyChanged(nameof(CreatedBy));
            }
        }
        public DateTime CreatedDateTime {
            get => Entity.CreatedDateTime;
            set {
                if (value == Entity.CreatedDateTime) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged(nameof(CreatedDateTime));
            }
        }
        public string UpdatedBy {
            get => Entity.UpdatedBy;
            set {
                if (value == Entity.UpdatedBy) return;
                Entity.UpdatedBy = value;
                OnPropertyChanged(nameof(UpdatedBy));
            }
        }
        public DateTime? UpdatedDateTime {
            get => Entity.UpdatedDateTime;
            set {
                if (Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged("UpdatedDateTime");
            }
        }

        /// <summary>
        /// Decimal == ignores scale, so as with ReceiptMaxValue, a value differing only in trailing
        /// zeros does not replace the stored one.
        /// </summary>
        [Required] public decimal Value {
            get => Entity.Value;
            set {
                if (value == Entity.Value) return;
                Entity.Value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
        public bool IsToBeCalculatedAfterQuota {
            get => Entity.IsToBeCalculatedAfterQuota;
            set {
                if (value == Entity.IsToBeCalculatedAfterQuota) return;
                Entity.IsToBeCalculatedAfterQuota = value;
                OnPropertyChanged("IsToBeCalculatedAfterQuota");
            }
        }

        /// <summary>
        /// The new modifier hides an inherited Id member. Access through a base-typed reference
        /// does not reach this property or its notification.
        /// </summary>
        public new int Id {
            get => Entity.Id;
            set {
                if (Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public ObservableList<Tag> Tags {
            // Each read wraps Entity.Tags in a freshly constructed ObservableList. Two reads
            // therefore never return the same instance.
            get => new(Entity.Tags);
            set {
                // The left side is always a newly built ObservableList, so whether this early
                // return ever fires depends on how ObservableList implements Equals.
                if (Equals(new ObservableList<Tag>(Entity.Tags), value)) return;
                // ToList builds a new List for the entity, so later edits to the passed collection
                // do not reach Entity.Tags. A null value passes the Equals check and reaches
                // ToList, which throws ArgumentNullException.
                Entity.Tags = value.ToList();
                OnPropertyChanged(nameof(Tags));
            }
        }
    }
}
