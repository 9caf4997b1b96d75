/*
 * Wraps a Coupon entity with pass-through properties. A setter returns when object.Equals finds
 * the new value equal to the stored one; otherwise it writes the entity and calls
 * OnPropertyChanged with the property name. No setter reads or changes another field, so related
 * values such as Points and RemainingPoints, or ApprovalDate and ApprovedBy, stay in step only if
 * callers set both. Attributes declare limits for validators and are not checked here.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Models;

namespace Apollo.Observables
{
    public class ObservableCoupon
        : Observable<Coupon>
    {
        #region Constructors

        public ObservableCoupon(Coupon entity)
            : base(entity)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Any campaign id is stored as given; nothing here checks it against Points or the other
        /// fields.
        /// </summary>
        public int CampaignId
        {
            get { return Entity.CampaignId; }
            set
            {
                if (object.Equals(Entity.CampaignId, value))
                    return;
                Entity.CampaignId = value;
                OnPropertyChanged("CampaignId");
            }
        }

        /// <summary>
        /// Any int is stored, including 0 or negative values, and it is not tied to CouponNumber or
        /// other fields.
        /// </summary>
        public int CouponCount
        {
            get { return Entity.CouponCount; }
            set
            {
                if (object.Equals(Entity.CouponCount, value))
                    return;
                Entity.CouponCount = value;
                OnPropertyChanged("CouponCount");
            }
        }

        /// <summary>
        /// Required on a non-nullable int never fails, so a coupon number of 0 passes validation.
        /// </summary>
        [Required]
        public int CouponNumber
        {
            get { return Entity.CouponNumber; }
            set
            {
                if (object.Equals(Entity.CouponNumber, value))
                    return;
                Entity.CouponNumber = value;
                OnPropertyChanged("CouponNumber");
            }
        }

        /// <summary>
        /// Null over null is skipped. Setting a number over null, or null over a number, is stored
        /// and OnPropertyChanged is called.
        /// </summary>
        public int? CouponRevokeId
        {
            get { return Entity.CouponRevokeId; }
            set
            {
                if (object.Equals(Entity.CouponRevokeId, value))
                    return;
                Entity.CouponRevokeId = value;
                OnPropertyChanged("CouponRevokeId");
            }
        }

        public string CreatedBy
        {
            get { return Entity.CreatedBy; }
            set
            {
                if (object.Equals(Entity.CreatedBy, value))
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
                if (object.Equals(Entity.CreatedDateTime, value))
                    return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged("CreatedDateTime");
            }
        }

        /// <summary>
        /// Free text with no length attribute, stored as given, null included.
        /// </summary>
        public string CustomSerialNumber
        {
            get { return Entity.CustomSerialNumber; }
            set
            {
                if (object.Equals(Entity.CustomSerialNumber, value))
                    return;
                Entity.CustomSerialNumber = value;
                OnPropertyChanged("CustomSerialNumber");
            }
        }

        public string UsedCode
        {
            get { return Entity.UsedCode; }
            set
            {
                if (object.Equals(Entity.UsedCode, value))
                    return;
                Entity.UsedCode = value;
                OnPropertyChanged("UsedCode");
            }
        }

        /// <summary>
        /// Required can't fail on an int, so a GiftId of 0 passes. GiftName below is set separately
        /// and is not derived from this id.
        /// </summary>
        [Required]
        public int GiftId
        {
            get { return Entity.GiftId; }
            set
            {
                if (object.Equals(Entity.GiftId, value))
                    return;
                Entity.GiftId = value;
                OnPropertyChanged("GiftId");
            }
        }

        public string GiftName
        {
            get { return Entity.GiftName; }
            set
            {
                if (object.Equals(Entity.GiftName, value))
                    return;
                Entity.GiftName = value;
                OnPropertyChanged("GiftName");
            }
        }

        /// <summary>
        /// MaxLength 10 is only metadata; the setter stores longer text unchanged.
        /// </summary>
        [MaxLength(10)]
        public string MallCode
        {
            get { return Entity.MallCode; }
            set
            {
                if (object.Equals(Entity.MallCode, value))
                    return;
                Entity.MallCode = value;
                OnPropertyChanged("MallCode");
            }
        }

        /// <summary>
        /// Validators cap this at 15 characters. String equality here is ordinal, so any change in
        /// characters or letter case is stored and OnPropertyChanged is called.
        /// </summary>
        [MaxLength(15)]
        public string MemberMobilePhone
        {
            get { return Entity.MemberMobilePhone; }
            set
            {
                if (object.Equals(Entity.MemberMobilePhone, value))
                    return;
                Entity.MemberMobilePhone = value;
                OnPropertyChanged("MemberMobilePhone");
            }
        }

        /// <summary>
        /// Decimal equality ignores scale: setting 10.00 over a stored 10.0 is skipped, and the
        /// entity keeps 10.0.
        /// </summary>
        public decimal Points
        {
            get { return Entity.Points; }
            set
            {
                if (object.Equals(Entity.Points, value))
                    return;
                Entity.Points = value;
                OnPropertyChanged("Points");
            }
        }


        /// <summary>
        /// Clearing this to null is stored and OnPropertyChanged is called. DateTime equality
        /// compares ticks only, ignoring Kind.
        /// </summary>
        public DateTime? ApprovalDate
        {
            get { return Entity.ApprovalDate; }
            set
            {
                if (object.Equals(Entity.ApprovalDate, value))
                    return;
                Entity.ApprovalDate = value;
                OnPropertyChanged("ApprovalDate");
            }
        }

        public string ApprovedBy
        {
            get { return Entity.ApprovedBy; }
            set
            {
                if (object.Equals(Entity.ApprovedBy, value))
                    return;
                Entity.ApprovedBy = value;
                OnPropertyChanged("ApprovedBy");
            }
        }

        /// <summary>
        /// Not computed from Points: it holds whatever is assigned. The same scale-insensitive
        /// decimal comparison decides whether a write happens.
        /// </summary>
        public decimal RemainingPoints
        {
            get { return Entity.RemainingPoints; }
            set
            {
                if (object.Equals(Entity.RemainingPoints, value))
                    return;
                Entity.RemainingPoints = value;
                OnPropertyChanged("RemainingPoints");
            }
        }

        #endregion
    }
}
