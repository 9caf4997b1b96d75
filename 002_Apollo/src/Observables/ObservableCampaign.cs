/*
 * Wraps one Campaign entity for data binding and editing. Every stored property reads straight
 * from Entity, and its setter writes back only when the new value differs, then calls
 * OnPropertyChanged, so the entity is the only holder of campaign data. InTimeInterval, GroupType
 * and DaysRange are worked out from the begin and end dates on each read, and the first two also
 * use the local clock; none of them raises a change event of its own. Tags and CampaignPointLevels
 * return a new collection object on each get. For the point levels the items are copied into it,
 * so adding or removing items takes effect only once a collection is assigned back through the
 * setter. Validate adds two cross-field rules after base validation.
 */
using Apollo.Annotations;
using Bogus.DataSets;
using Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Apollo.Observables
{
    public class ObservableCampaign : Observable<Campaign>
    {
        /// <summary>
        /// Every property reads and writes the entity passed here through the base class's Entity
        /// member. This wrapper declares no fields of its own.
        /// </summary>
        public ObservableCampaign(Campaign entity) : base(entity) { }

        public bool IsMallPersonelAllowed
        {
            get => Entity.IsMallPersonelAllowed;
            set
            {
                // object.Equals compares the boxed values, so equal numbers, flags, dates or
                // string contents, and also two nulls, count as no change. In that case the setter
                // returns without writing or raising an event, so a bound control that writes back
                // the same value triggers no notification. The plain properties below use the same
                // guard.
                if (object.Equals(Entity.IsMallPersonelAllowed, value)) return;
                Entity.IsMallPersonelAllowed = value;
                OnPropertyChanged();
            }
        }

        public bool UnderageIsAllowed
        {
            get => Entity.UnderageIsAllowed;
            set
            {
                if (object.Equals(Entity.UnderageIsAllowed, value)) return;
                Entity.UnderageIsAllowed = value;
                OnPropertyChanged();
            }
        }

        public int? VisibilityOrder
        {
            get => Entity.VisibilityOrder;
            set
            {
                // A nullable with no value boxes to null, so assigning null when nothing is stored
                // counts as no change and raises nothing.
                if (object.Equals(Entity.VisibilityOrder, value)) return;
                Entity.VisibilityOrder = value;
                OnPropertyChanged();
            }
        }

        [Required]
        public DateTime BeginDateTime
        {
            get => Entity.BeginDateTime;
            set
            {
                if (object.Equals(Entity.BeginDateTime, value)) return;
                Entity.BeginDateTime = value;
                OnPropertyChanged();
            }
        }

        public bool CalculateGainsInOnlyActivePeriod
        {
            get => Entity.CalculateGainsInOnlyActivePeriod;
            set
            {
                if (object.Equals(Entity.CalculateGainsInOnlyActivePeriod, value)) return;
                Entity.CalculateGainsInOnlyActivePeriod = value;
                OnPropertyChanged();
            }
        }

        public string CouponHeader
        {
            get => Entity.CouponHeader;
            set
            {
                if (object.Equals(Entity.CouponHeader, value)) return;
                Entity.CouponHeader = value;
                OnPropertyChanged();
            }
        }
        public string CreatedBy
        {
            get => Entity.CreatedBy;
            set
            {
                if (object.Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged();
            }
        }

        public DateTime CreatedDateTime
        {
            get => Entity.CreatedDateTime;
            set
            {
                if (object.Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }

        [Required]
        public DateTime EndDateTime
        {
            get => Entity.EndDateTime;
            set
            {
                if (object.Equals(Entity.EndDateTime, value)) return;
                Entity.EndDateTime = value;
                OnPropertyChanged();
            }
        }

        public string FooterImageURI
        {
            get => Entity.FooterImageURI;
            set
            {
                if (object.Equals(Entity.FooterImageURI, value)) return;
                Entity.FooterImageURI = value;
                OnPropertyChanged();
            }
        }

        [Required]
        public int GainType
        {
            get => Entity.GainType;
            set
            {
                if (object.Equals(Entity.GainType, value)) return;
                Entity.GainType = value;
                OnPropertyChanged();
            }
        }

        public int Id
        {
            get => Entity.Id;
            set
            {
                if (object.Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only strictly between the two dates, checked against local DateTime.Now at each
        /// access. Nothing raises a change event as time passes, so a bound view sees a new value
        /// only when it reads again. Example: with begin 10:00 and end 18:00, at exactly 10:00 this
        /// is false, while GroupType already reports Actual because it tests inclusively.
        /// </summary>
        public bool InTimeInterval
        {
            get
            {
                // Reading the clock once makes both bounds compare against the same instant.
                var now = DateTime.Now;
                return now > BeginDateTime && now < EndDateTime;
            }
        }

        public bool IsActive
        {
            get => Entity.IsActive;
            set
            {
                if (object.Equals(Entity.IsActive, value)) return;
                Entity.IsActive = value;
                OnPropertyChanged();
            }
        }

        public int LastCouponNumber
        {
            get => Entity.LastCouponNumber;
            set
            {
                if (object.Equals(Entity.LastCouponNumber, value)) return;
                Entity.LastCouponNumber = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The attributes describe the rules: non-null, required, at most 10 characters. The setter
        /// itself stores whatever it is given.
        /// </summary>
        [NotNull]
        [Required]
        [MaxLength(10)]
        public string MallCode
        {
            get => Entity.MallCode;
            set
            {
                if (object.Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged();
            }
        }

        public decimal? MaximumAmount
        {
            get => Entity.MaximumAmount;
            set
            {
                if (object.Equals(Entity.MaximumAmount, value)) return;
                Entity.MaximumAmount = value;
                OnPropertyChanged();
            }
        }

        [Required]
        public decimal? MinimumAmount
        {
            get => Entity.MinimumAmount;
            set
            {
                if (object.Equals(Entity.MinimumAmount, value)) return;
                // A null value is written as 0, the decimal default, so this setter never hands
                // null to the entity.
                Entity.MinimumAmount = value.GetValueOrDefault();
                OnPropertyChanged();
            }
        }

        [Required]
        [MaxLength(100)]
        public string Name
        {
            get => Entity.Name;
            set
            {
                if (object.Equals(Entity.Name, value)) return;
                Entity.Name = value;
                OnPropertyChanged();
            }
        }

        [Required]
        public int Period
        {
            get => Entity.Period;
            set
            {
                if (object.Equals(Entity.Period, value)) return;
                Entity.Period = value;
                OnPropertyChanged();
            }
        }

        [Required]
        [Range(1, int.MaxValue)]
        public decimal? PointCost
        {
            get => Entity.PointCost;
            set
            {
                if (object.Equals(Entity.PointCost, value)) return;
                // A null value is written as 1, the lowest value the Range attribute allows. Any
                // non-null value is stored as given, including values outside that range, because
                // the setter does not check the range.
                Entity.PointCost = value ?? 1;
                OnPropertyChanged();
            }
        }

        public decimal? ReceiptUpperLimit
        {
            get => Entity.ReceiptUpperLimit;
            set
            {
                if (object.Equals(Entity.ReceiptUpperLimit, value)) return;
                Entity.ReceiptUpperLimit = value;
                OnPropertyChanged();
            }
        }

        public string Terms
        {
            get => Entity.Terms;
            set
            {
                if (object.Equals(Entity.Terms, value)) return;
                Entity.Terms = value;
                OnPropertyChanged();
            }
        }

        [Required]
        public int Type
        {
            get => Entity.Type;
            set
            {
                if (object.Equals(Entity.Type, value)) return;
                Entity.Type = value;
                OnPropertyChanged();
            }
        }

        public bool GiftsWillBeFree
        {
            get => Entity.GiftsWillBeFree;
            set
            {
                if (object.Equals(Entity.GiftsWillBeFree, value)) return;
                Entity.GiftsWillBeFree = value;
                OnPropertyChanged();
            }
        }

        public string UpdatedBy
        {
            get => Entity.UpdatedBy;
            set
            {
                if (object.Equals(Entity.UpdatedBy, value)) return;
                Entity.UpdatedBy = value;
                OnPropertyChanged();
            }
        }

        public string ShortDescription
        {
            get => Entity.ShortDescription;
            set
            {
                if (object.Equals(Entity.ShortDescription, value)) return;
                Entity.ShortDescription = value;
                OnPropertyChanged();
            }
        }

        public DateTime? UpdatedDateTime
        {
            get => Entity.UpdatedDateTime;
            set
            {
                if (object.Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged();
            }
        }

        public bool ShowRemainingGiftStockOnMemberCampaignDetails
        {
            get => Entity.ShowRemainingGiftStockOnMemberCampaignDetails;
            set
            {
                if (object.Equals(Entity.ShowRemainingGiftStockOnMemberCampaignDetails, value)) return;
                Entity.ShowRemainingGiftStockOnMemberCampaignDetails = value;
                OnPropertyChanged();
            }
        }

        public bool WillCouponNotBePrinted
        {
            get => Entity.WillCouponNotBePrinted;
            set
            {
                if (object.Equals(Entity.WillCouponNotBePrinted, value)) return;
                Entity.WillCouponNotBePrinted = value;
                OnPropertyChanged();
            }
        }

        public bool RevokeTheCouponIsPrinted
        {
            get => Entity.RevokeTheCouponIsPrinted;
            set
            {
                if (object.Equals(Entity.RevokeTheCouponIsPrinted, value)) return;
                Entity.RevokeTheCouponIsPrinted = value;
                OnPropertyChanged();
            }
        }

        public bool ShowPhoneNumberOnCoupon
        {
            get => Entity.ShowPhoneNumberOnCoupon;
            set
            {
                if (object.Equals(Entity.ShowPhoneNumberOnCoupon, value)) return;
                Entity.ShowPhoneNumberOnCoupon = value;
                OnPropertyChanged();
            }
        }

        public bool AreSelectedShopsIncluded
        {
            get => Entity.AreSelectedShopsIncluded;
            set
            {
                if (object.Equals(Entity.AreSelectedShopsIncluded, value)) return;
                Entity.AreSelectedShopsIncluded = value;
                OnPropertyChanged();
            }
        }

        public bool AreSelectedQrCodesIncluded
        {
            get => Entity.AreSelectedQrCodesIncluded;
            set
            {
                if (object.Equals(Entity.AreSelectedQrCodesIncluded, value)) return;
                Entity.AreSelectedQrCodesIncluded = value;
                OnPropertyChanged();
            }
        }

        public bool IsAutomaticGiftSelectionEnabled
        {
            get => Entity.IsAutomaticGiftSelectionEnabled;
            set
            {
                if (object.Equals(Entity.IsAutomaticGiftSelectionEnabled, value)) return;
                Entity.IsAutomaticGiftSelectionEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool ResetAllThePointsWhenTheGiftIsGiven
        {
            get => Entity.ResetAllThePointsWhenTheGiftIsGiven;
            set
            {
                if (object.Equals(Entity.ResetAllThePointsWhenTheGiftIsGiven, value)) return;
                Entity.ResetAllThePointsWhenTheGiftIsGiven = value;
                OnPropertyChanged();
            }
        }

        public int? CouponVisualId
        {
            get => Entity.CouponVisualId;
            set
            {
                if (object.Equals(Entity.CouponVisualId, value)) return;
                Entity.CouponVisualId = value;
                OnPropertyChanged();
            }
        }
        public int? VisualId
        {
            get => Entity.VisualId;
            set
            {
                if (object.Equals(Entity.VisualId, value)) return;
                Entity.VisualId = value;
                OnPropertyChanged();
            }
        }
        public int Integration
        {
            get => Entity.Integration;
            set
            {
                if (object.Equals(Entity.Integration, value)) return;
                Entity.Integration = value;
                OnPropertyChanged();
            }
        }

        public Guid? MemberFilterId
        {
            get => Entity.MemberFilterId;
            set
            {
                if (object.Equals(Entity.MemberFilterId, value)) return;
                Entity.MemberFilterId = value;
                OnPropertyChanged();
            }
        }

        [ItemNotNull]
        public ObservableList<Tag> Tags
        {
            // Each read constructs a new ObservableList from Entity.Tags, so two reads never
            // return the same instance.
            get => new ObservableList<Tag>(Entity.Tags);
            set
            {
                if (Equals(new ObservableList<Tag>(Entity.Tags), value)) return;
                // The entity receives a List<Tag> built from the incoming items. A null value
                // reaches ToList, which throws ArgumentNullException.
                Entity.Tags = value.ToList();
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ObservableCampaignPointLevel> CampaignPointLevels
        {
            // Each read wraps every entity point level in a new ObservableCampaignPointLevel and
            // copies them, sorted by ascending StartAmount, into a new ObservableCollection.
            // Adding or removing items on that collection leaves Entity.CampaignPointLevels
            // untouched until the collection is assigned back. Example: StartAmounts stored as
            // 500, 100, 250 come back as 100, 250, 500.
            get => new ObservableCollection<ObservableCampaignPointLevel>(
                Entity.CampaignPointLevels.Select(x => new ObservableCampaignPointLevel(x)).OrderBy(x => x.StartAmount));
            set
            {
                // The comparison builds the wrappers in the entity's stored order, without the
                // sort that the getter applies.
                if (Equals(new ObservableCollection<ObservableCampaignPointLevel>(Entity.CampaignPointLevels.Select(x => new ObservableCampaignPointLevel(x))), value)) return;
                // Only the wrapped entities are kept, in the order of the assigned collection and
                // not sorted. The getter applies the StartAmount order again on the next read.
                Entity.CampaignPointLevels = value.Select(x => x.Entity).ToList();
                OnPropertyChanged();
                // IsChanged is set here in addition to the change event; no other setter in this
                // class sets it.
                IsChanged = true;
            }
        }

        public bool ShowCardNumberOnCoupon
        {
            get => Entity.ShowCardNumberOnCoupon;
            set
            {
                if (object.Equals(Entity.ShowCardNumberOnCoupon, value)) return;
                Entity.ShowCardNumberOnCoupon = value;
                OnPropertyChanged();
            }
        }

        public bool ShowBirthdateOnCoupon
        {
            get => Entity.ShowBirthdateOnCoupon;
            set
            {
                if (object.Equals(Entity.ShowBirthdateOnCoupon, value)) return;
                Entity.ShowBirthdateOnCoupon = value;
                OnPropertyChanged();
            }
        }

        public int? NumberOfDaysForWhichPastReceiptsAreAccepted
        {
            get => Entity.NumberOfDaysForWhichPastReceiptsAreAccepted;
            set
            {
                if (object.Equals(Entity.NumberOfDaysForWhichPastReceiptsAreAccepted, value)) return;
                Entity.NumberOfDaysForWhichPastReceiptsAreAccepted = value;
                OnPropertyChanged();
            }
        }

        public int NumberOfRanksToBeShown
        {
            get => Entity.NumberOfRanksToBeShown;
            set
            {
                if (object.Equals(Entity.NumberOfRanksToBeShown, value)) return;
                Entity.NumberOfRanksToBeShown = value;
                OnPropertyChanged();
            }
        }

        public bool AutoCloseMemberPageAfterCouponPrint
        {
            get => Entity.AutoCloseMemberPageAfterCouponPrint;
            set
            {
                if (object.Equals(Entity.AutoCloseMemberPageAfterCouponPrint, value)) return;
                Entity.AutoCloseMemberPageAfterCouponPrint = value;
                OnPropertyChanged();
            }
        }

        public bool PromptForCouponVoid
        {
            get => Entity.PromptForCouponVoid;
            set
            {
                if (object.Equals(Entity.PromptForCouponVoid, value)) return;
                Entity.PromptForCouponVoid = value;
                OnPropertyChanged();
            }
        }

        public bool ShowPointDetailsWhenPrinting
        {
            get => Entity.ShowPointDetailsWhenPrinting;
            set
            {
                if (object.Equals(Entity.ShowPointDetailsWhenPrinting, value)) return;
                Entity.ShowPointDetailsWhenPrinting = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Worked out from the dates and the local clock on every read. It raises no change event,
        /// so anything grouped by it is regrouped only when it reads again.
        /// </summary>
        public GroupType GroupType
        {
            get
            {
                // The tests run in this order: Future when the campaign has not begun, Actual when
                // now lies between begin and end inclusive, RecentlyCompleted when it ended less
                // than one calendar month ago, then Completed for anything that ended earlier.
                // AddMonths keeps the day where it can and otherwise clamps to the month's end.
                // Example: an end of 31 January gives a cut-off of 28 or 29 February, so on 15
                // February the result is RecentlyCompleted and on 5 March it is Completed.
                if (BeginDateTime > DateTime.Now) return GroupType.Future;
                else if (DateTime.Now >= BeginDateTime && DateTime.Now <= EndDateTime) return GroupType.Actual;
                else if (EndDateTime.AddMonths(1) > DateTime.Now && EndDateTime < DateTime.Now) return GroupType.RecentlyCompleted;
                else if (EndDateTime < DateTime.Now) return GroupType.Completed;
                else return GroupType.Other;
            }
        }

        public PointGainingKinds PointGainingKinds
        {
            // While GiftsWillBeFree is true the getter reports None whatever is stored, so the
            // stored kinds come back only after gifts stop being free.
            get => GiftsWillBeFree ? PointGainingKinds.None : (PointGainingKinds)Entity.PointGainingKinds;
            set
            {
                if (object.Equals(Entity.PointGainingKinds, value)) return;
                // GiftsWillBeFree is updated through its own setter before the stored kinds are
                // written, and that setter raises its own change event when the flag flips.
                // Choosing None turns free gifts on, and any other kind turns them off.
                GiftsWillBeFree = value == PointGainingKinds.None;
                // The entity keeps the kinds as an int, so the enum is cast on write and cast back
                // in the getter.
                Entity.PointGainingKinds = (int)value;
                OnPropertyChanged();
            }
        }

        [Required]
        public int PointCalculationType
        {
            get => Entity.PointCalculationType;
            set
            {
                if (object.Equals(Entity.PointCalculationType, value)) return;
                Entity.PointCalculationType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Runs base validation, then two rules that depend on more than one property or on the
        /// current mall. Their messages go into the error store through AddToErrors and do not
        /// alter the context returned by the base call, which is passed back unchanged.
        /// </summary>
        public override System.ComponentModel.DataAnnotations.ValidationContext Validate()
        {

            // ClearErrors runs before any new error is added, so this call's results are not mixed
            // with those recorded by an earlier call.
            ClearErrors();

            var validationResults = base.Validate();

            // A ranking campaign cannot use the advanced point calculation; this error is keyed to
            // Type.
            if (Type == (int)CampaignType.Ranking && PointCalculationType == (int)Models.PointCalculationType.Advanced)
            {
                AddToErrors(nameof(Type), new[]
                {
                    "Ranking not supported on advanced campaigns."
                }.ToList());
            }

            // The limit is read from State.CurrentMallInfo at the moment Validate runs. A null
            // header gives a null length, and the lifted comparison with null is false, so an
            // absent or empty header never fails here. Example: with a limit of 40, a 45-character
            // header adds one error under CouponHeader, while exactly 40 characters passes.
            if (CouponHeader?.Length > State.CurrentMallInfo.CouponHeaderMaxLength)
            {
                AddToErrors(nameof(CouponHeader), new[]
                {
                    $"Max lenght: {State.CurrentMallInfo.CouponHeaderMaxLength}"
                }.ToList());
            }

            return validationResults;
        }

        /// <summary>
        /// Whole days from begin to the day after end, divided by 10 with integer division, so any
        /// fraction is dropped at both steps. Example: begin 1 Jan 00:00 and end 30 Jan 00:00 give
        /// 30 days and a result of 3. With begin at 1 Jan 12:00 the span is 29.5 days, Days gives
        /// 29, and the result is 2.
        /// </summary>
        public int DaysRange
            => (Entity.EndDateTime.AddDays(1) - BeginDateTime).Days / 10;

        public int? DetailImageVisualId
        {
            get => Entity.DetailImageVisualId;
            set
            {
                if (object.Equals(Entity.DetailImageVisualId, value)) return;
                Entity.DetailImageVisualId = value;
                OnPropertyChanged();
            }
        }

        public string CampaignUrl
        {
            get => Entity.CampaignUrl;
            set
            {
                if (object.Equals(Entity.CampaignUrl, value)) return;
                Entity.CampaignUrl = value;
                OnPropertyChanged();
            }
        }

        public string MobileDescription
        {
            get => Entity.MobileDescription;
            set
            {
                // An unqualified Equals with two arguments resolves to the static object.Equals,
                // so this guard behaves like the object.Equals ones above.
                if (Equals(Entity.MobileDescription, value)) return;
                Entity.MobileDescription = value;
                OnPropertyChanged();
            }
        }

        public bool DontShowOnReport
        {
            get => Entity.DontShowOnReport;
            set
            {
                if (object.Equals(Entity.DontShowOnReport, value)) return;
                Entity.DontShowOnReport = value;
                OnPropertyChanged();
            }
        }

        public bool AreGiftsMemberFilterIsFlexible
        {
            get => Entity.AreGiftsMemberFilterIsFlexible;
            set
            {
                if (Equals(Entity.AreGiftsMemberFilterIsFlexible, value)) return;
                Entity.AreGiftsMemberFilterIsFlexible = value;
                OnPropertyChanged();
            }
        }

        public bool IsTheCouponGivingAfterTransactionEnabled
        {
            get => Entity.IsTheCouponGivingAfterTransactionEnabled;
            set
            {
                if (object.Equals(Entity.IsTheCouponGivingAfterTransactionEnabled, value)) return;
                Entity.IsTheCouponGivingAfterTransactionEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool Calculating
        {
            get => Entity.Calculating;
            set
            {
                if (Equals(Entity.Calculating, value)) return;
                Entity.Calculating = value;
                OnPropertyChanged();
            }
        }

        public bool CalculateWithFractionalPoints
        {
            get => Entity.CalculateWithFractionalPoints;
            set
            {
                if (Equals(Entity.CalculateWithFractionalPoints, value)) return;
                Entity.CalculateWithFractionalPoints = value;
                OnPropertyChanged();
            }
        }

        public bool IsMatchedMemberFilter
        {
            get => Entity.IsMatchedMemberFilter;
            set
            {
                if (Equals(Entity.IsMatchedMemberFilter, value)) return;
                Entity.IsMatchedMemberFilter = value;
                OnPropertyChanged();
            }
        }

        public string CouponTitleKeyForGiftName
        {
            get => Entity.CouponTitleKeyForGiftName;
            set
            {
                if (Equals(Entity.CouponTitleKeyForGiftName, value)) return;
                Entity.CouponTitleKeyForGiftName = value;
                OnPropertyChanged();
            }
        }

        public string CouponTitleKeyForLotteryNumber
        {
            get => Entity.CouponTitleKeyForLotteryNumber;
            set
            {
                if (Equals(Entity.CouponTitleKeyForLotteryNumber, value)) return;
                Entity.CouponTitleKeyForLotteryNumber = value;
                OnPropertyChanged();
            }
        }

        public string CouponTitleKeyForSerialNumber
        {
            get => Entity.CouponTitleKeyForSerialNumber;
            set
            {
                if (Equals(Entity.CouponTitleKeyForSerialNumber, value)) return;
                Entity.CouponTitleKeyForSerialNumber = value;
                OnPropertyChanged();
            }
        }

        public string CouponTitleKeyForAddress
        {
            get => Entity.CouponTitleKeyForAddress;
            set
            {
                if (Equals(Entity.CouponTitleKeyForAddress, value)) return;
                Entity.CouponTitleKeyForAddress = value;
                OnPropertyChanged();
            }
        }

        public string CouponTitleKeyForCardNumber
        {
            get => Entity.CouponTitleKeyForCardNumber;
            set
            {
                if (Equals(Entity.CouponTitleKeyForCardNumber, value)) return;
                Entity.CouponTitleKeyForCardNumber = value;
                OnPropertyChanged();
            }
        }

    }
}
