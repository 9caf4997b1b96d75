/*
 * Wraps an ExtraPoint rule entity for editing, exposing its fields as change-notifying properties
 * and adding one view-only property and one validation rule. Getters read the wrapped Entity, and
 * setters skip unchanged values, write the entity, then call OnPropertyChanged. The Type setter
 * also announces NumberOfDifferentShopsVisibility, which is computed from Type. The MemberFilterId
 * setter reruns Validate before announcing itself. Validate adds to the base checks the rule that
 * a member-filter rule needs a MemberFilterId.
 */
using Models;
using Apollo.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace Apollo.Observables
{ 
    public sealed class ObservableExtraPoint : Observable<ExtraPoint>
    {
        public ObservableExtraPoint(ExtraPoint entity)
            : base(entity)
        {
        }

        /// <summary>
        /// Neither this bound nor ReceiptMinValue is compared with the other here, so a minimum
        /// above the maximum is stored as given.
        /// </summary>
        public decimal? ReceiptMaxValue
        {
            get { return Entity.ReceiptMaxValue; }
            set
            {
                // Most setters here use == rather than object.Equals; for these types the result
                // is the same. For decimal?, null equals null, null differs from any amount, and
                // 100.0m equals 100m, so a change of scale alone is not written.
                if (value == Entity.ReceiptMaxValue)
                    return;

                Entity.ReceiptMaxValue = value;
                OnPropertyChanged("ReceiptMaxValue");
            }
        }
        public decimal? ReceiptMinValue
        {
            get { return Entity.ReceiptMinValue; }
            set
            {
                if (value == Entity.ReceiptMinValue)
                    return;

                Entity.ReceiptMinValue = value;
                OnPropertyChanged("ReceiptMinValue");
            }
        }
        public bool IsActive
        {
            get { return Entity.IsActive; }
            set
            {
                if (value == Entity.IsActive)
                    return;

                Entity.IsActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        public int CampaignId
        {
            get { return Entity.CampaignId; }
            set
            {
                if (value == Entity.CampaignId) return;
                Entity.CampaignId = value;
                OnPropertyChanged("CampaignId");
            }
        }

        [Required]
        public int NumberOfDifferentShops
        {
            get { return Entity.NumberOfDifferentShops; }
            set
            {
                // No lower bound is enforced, so 0 or a negative shop count is stored as given.
                if (value == Entity.NumberOfDifferentShops)
                    return;

                Entity.NumberOfDifferentShops = value;
                OnPropertyChanged("NumberOfDifferentShops");
            }
        }
        public int Period
        {
            get { return Entity.Period; }
            set
            {
                if (value == Entity.Period)
                    return;

                Entity.Period = value;
                OnPropertyChanged("Period");
            }
        }

        /// <summary>
        /// Under DataAnnotations validation, [Required] on a string rejects null, empty and
        /// whitespace-only values by default, so the setter accepts an empty name that would then
        /// fail validation.
        /// </summary>
        [Required]
        public string Name
        {
            get { return Entity.Name; }
            set
            {
                if (Equals(Entity.Name, value))
                    return;

                Entity.Name = value;
                OnPropertyChanged("Name");
            }
        }
        public DateTime StartDate
        {
            get { return Entity.StartDate; }
            set
            {
                // StartDate and EndDate are set independently and never compared here, so an end
                // before the start is kept; DateTime == compares ticks and ignores Kind.
                if (value == Entity.StartDate)
                    return;

                Entity.StartDate = value;
                OnPropertyChanged("StartDate");
            }
        }
        public DateTime EndDate
        {
            get { return Entity.EndDate; }
            set
            {
                if (value == Entity.EndDate)
                    return;

                Entity.EndDate = value;
                OnPropertyChanged("EndDate");
            }
        }
        public bool IsValidOnMonday
        {
            // There is one flag per weekday, and each notifies only its own name; all seven false
            // is stored like any other combination.
            get { return Entity.IsValidOnMonday; }
            set
            {
                if (value == Entity.IsValidOnMonday)
                    return;

                Entity.IsValidOnMonday = value;
                OnPropertyChanged("IsValidOnMonday");
            }
        }
        public bool IsValidOnTuesday
        {
            get { return Entity.IsValidOnTuesday; }
            set
            {
                if (value == Entity.IsValidOnTuesday)
                    return;

                Entity.IsValidOnTuesday = value;
                OnPropertyChanged("IsValidOnTuesday");
            }
        }
        public bool IsValidOnWednesday
        {
            get { return Entity.IsValidOnWednesday; }
            set
            {
                if (value == Entity.IsValidOnWednesday)
                    return;

                Entity.IsValidOnWednesday = value;
                OnPropertyChanged("IsValidOnWednesday");
            }
        }
        public bool IsValidOnThursday
        {
            get { return Entity.IsValidOnThursday; }
            set
            {
                if (value == Entity.IsValidOnThursday)
                    return;

                Entity.IsValidOnThursday = value;
                OnPropertyChanged("IsValidOnThursday");
            }
        }
        public bool IsValidOnFriday
        {
            get { return Entity.IsValidOnFriday; }
            set
            {
                if (value == Entity.IsValidOnFriday)
                    return;

                Entity.IsValidOnFriday = value;
                OnPropertyChanged("IsValidOnFriday");
            }
        }
        public bool IsValidOnSaturday
        {
            get { return Entity.IsValidOnSaturday; }
            set
            {
                if (value == Entity.IsValidOnSaturday)
                    return;

                Entity.IsValidOnSaturday = value;
                OnPropertyChanged("IsValidOnSaturday");
            }
        }
        public bool IsValidOnSunday
        {
            get { return Entity.IsValidOnSunday; }
            set
            {
                if (value == Entity.IsValidOnSunday)
                    return;

                Entity.IsValidOnSunday = value;
                OnPropertyChanged("IsValidOnSunday");
            }
        }
        public bool AreSelectedShopsIncluded
        {
            get { return Entity.AreSelectedShopsIncluded; }
            set
            {
                if (value == Entity.AreSelectedShopsIncluded)
                    return;

                Entity.AreSelectedShopsIncluded = value;
                OnPropertyChanged("AreSelectedShopsIncluded");
            }
        }
        public Guid? MemberFilterId
        {
            get { return Entity.MemberFilterId; }
            set
            {
                // Validate runs before the notification, so by the time listeners react to
                // MemberFilterId, the missing-filter check has already been rerun. For example,
                // with Type set to MemberFilter, setting null records RequiredField under
                // MemberFilterId; setting a Guid afterwards reruns Validate, and the check no
                // longer adds it.
                if (Equals(Entity.MemberFilterId, value))
                    return;

                Entity.MemberFilterId = value;
                Validate();
                OnPropertyChanged("MemberFilterId");
            }
        }

        public string CreatedBy
        {
            get { return Entity.CreatedBy; }
            set
            {
                // The audit fields CreatedBy, CreatedDateTime, UpdatedBy and UpdatedDateTime are
                // plain settable values; nothing in this class stamps them when other properties
                // change.
                if (value == Entity.CreatedBy)
                    return;

                Entity.CreatedBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }

        public DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set
            {
                if (value == Entity.CreatedDateTime)
                    return;

                Entity.CreatedDateTime = value;
                OnPropertyChanged("CreatedDateTime");
            }
        }

        public string UpdatedBy
        {
            get { return Entity.UpdatedBy; }
            set
            {
                if (value == Entity.UpdatedBy)
                    return;

                Entity.UpdatedBy = value;
                OnPropertyChanged("UpdatedBy");
            }
        }

        public DateTime? UpdatedDateTime
        {
            get { return Entity.UpdatedDateTime; }
            set
            {
                if (value == Entity.UpdatedDateTime)
                    return;

                Entity.UpdatedDateTime = value;
                OnPropertyChanged("UpdatedDateTime");
            }
        }
        

        [Required]
        public decimal Points
        {
            get { return Entity.Points; }
            set
            {
                // Decimal == is numeric, so 5.0m over a stored 5m is not written; there is no sign
                // check, so negative points are accepted.
                if (value == Entity.Points)
                    return;

                Entity.Points = value;
                OnPropertyChanged("Points");
            }
        }

        public int Id
        {
            get { return Entity.Id; }
            set
            {
                if (Equals(Entity.Id, value))
                    return;

                Entity.Id = value;
                OnPropertyChanged("Id");
            }
        }

        public int Type
        {
            // Type holds an ExtraPointType value cast to int. Any int is accepted, and one outside
            // the enum simply matches neither DifferentShops nor MemberFilter below.
            get { return Entity.Type; }
            set
            {
                if (Equals(Entity.Type, value))
                    return;

                Entity.Type = value;

                OnPropertyChanged("Type");
                // NumberOfDifferentShopsVisibility has no setter or field of its own, so this call
                // is the only signal that its value moved; without it, the shop-count field would
                // stay shown or hidden for the old Type. Validate is not rerun here, so the
                // MemberFilterId rule reflects Type as of the last Validate call.
                OnPropertyChanged("NumberOfDifferentShopsVisibility");
            }
        }

        public Visibility NumberOfDifferentShopsVisibility
        {
            get
            {
                // For example, Type equal to (int)ExtraPointType.DifferentShops gives Visible; any
                // other value, MemberFilter included, gives Collapsed, so the field takes no
                // layout space.
                return Entity.Type == (int)ExtraPointType.DifferentShops ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The work runs in order: ClearErrors first, then base.Validate, then the member-filter
        /// rule, so the extra error is added after whatever the base records. The returned context
        /// is the base's own result; this method adds its rule only by calling AddToErrors.
        /// </summary>
        public override System.ComponentModel.DataAnnotations.ValidationContext Validate()
        {
            ClearErrors();
            var result = base.Validate();

            // Lock is held around both the check and the error add, so other code that takes the
            // same Lock cannot run between them.
            lock (Lock)
            {
                // Only a rule whose Type is MemberFilter needs a filter; for DifferentShops or any
                // other type, a null MemberFilterId passes. "RequiredField" is passed exactly as
                // written.
                if (Type == (int)ExtraPointType.MemberFilter)
                {
                    if (!MemberFilterId.HasValue)
                        AddToErrors("MemberFilterId", new List<string> { "RequiredField" });
                }
            }

            return result;
        }
    }
}
