/*
 * Wraps a RevokedCoupon entity, exposing coupon, gift, member and revocation fields as properties
 * backed directly by Entity. Each setter compares the incoming value with the stored one using
 * object.Equals and returns when they match. Otherwise it assigns to Entity before calling
 * OnPropertyChanged with the property's name. The setters are independent and none checks or
 * updates another field. For example, RevokedDateTime is not kept after CreatedDateTime, and
 * GiftName is not looked up from GiftId.
 */
using Models;
using System;

namespace Apollo.Observables
{
    public class ObservableRevokedCoupon : Observable<RevokedCoupon>
    {
        public ObservableRevokedCoupon(RevokedCoupon entity) : base(entity)
        {
        }
        public int CouponCount
        {
            get { return Entity.CouponCount; }
            set
            {
                if (object.Equals(Entity.CouponCount, value)) return;
                Entity.CouponCount = value;
                OnPropertyChanged("CouponCount");
            }
        }
        public int CouponNumber
        {
            get { return Entity.CouponNumber; }
            set
            {
                if (object.Equals(Entity.CouponNumber, value)) return;
                Entity.CouponNumber = value;
                OnPropertyChanged("CouponNumber");
            }
        }
        /// <summary>
        /// Nullable, so null is a storable value. Assigning null over null raises nothing, while
        /// null over a number, or a number over null, is written and raised.
        /// </summary>
        public int? CouponRevokeId
        {
            get { return Entity.CouponRevokeId; }
            set
            {
                if (object.Equals(Entity.CouponRevokeId, value)) return;
                Entity.CouponRevokeId = value;
                OnPropertyChanged("CouponRevokeId");
            }
        }
        public string CreatedBy
        {
            get { return Entity.CreatedBy; }
            set
            {
                if (object.Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }
        public DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set
            {
                if (object.Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged("CreatedDateTime");
            }
        }
        /// <summary>
        /// String comparison is ordinal and case-sensitive, so "abc1" replacing "ABC1" counts as a
        /// change.
        /// </summary>
        public string CustomSerialNumber
        {
            get { return Entity.CustomSerialNumber; }
            set
            {
                if (object.Equals(Entity.CustomSerialNumber, value)) return;
                Entity.CustomSerialNumber = value;
                OnPropertyChanged("CustomSerialNumber");
            }
        }
        public int GiftId
        {
            get { return Entity.GiftId; }
            set
            {
                if (object.Equals(Entity.GiftId, value)) return;
                Entity.GiftId = value;
                OnPropertyChanged("GiftId");
            }
        }
        public string GiftName
        {
            get { return Entity.GiftName; }
            set
            {
                if (object.Equals(Entity.GiftName, value)) return;
                Entity.GiftName = value;
                OnPropertyChanged("GiftName");
            }
        }
        public string MallCode
        {
            get { return Entity.MallCode; }
            set
            {
                if (object.Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged("MallCode");
            }
        }
        /// <summary>
        /// Kept as a plain string with no format check.
        /// </summary>
        public string MemberMobilePhone
        {
            get { return Entity.MemberMobilePhone; }
            set
            {
                if (object.Equals(Entity.MemberMobilePhone, value)) return;
                Entity.MemberMobilePhone = value;
                OnPropertyChanged("MemberMobilePhone");
            }
        }
        /// <summary>
        /// Decimal equality ignores scale, so 10.0 replacing 10.00 is skipped and the stored scale
        /// stays.
        /// </summary>
        public decimal Points
        {
            get { return Entity.Points; }
            set
            {
                if (object.Equals(Entity.Points, value)) return;
                Entity.Points = value;
                OnPropertyChanged("Points");
            }
        }
        public string RevokedBy
        {
            get { return Entity.RevokedBy; }
            set
            {
                if (object.Equals(Entity.RevokedBy, value)) return;
                Entity.RevokedBy = value;
                OnPropertyChanged("RevokedBy");
            }
        }
        /// <summary>
        /// Compared by ticks only; a value that differs from the stored one just in DateTimeKind is
        /// skipped.
        /// </summary>
        public DateTime RevokedDateTime
        {
            get { return Entity.RevokedDateTime; }
            set
            {
                if (object.Equals(Entity.RevokedDateTime, value)) return;
                Entity.RevokedDateTime = value;
                OnPropertyChanged("RevokedDateTime");
            }
        }
        /// <summary>
        /// A null description and an empty string are unequal, so switching between them is written
        /// and raised.
        /// </summary>
        public string RevokeDescription
        {
            get { return Entity.RevokeDescription; }
            set
            {
                if (object.Equals(Entity.RevokeDescription, value)) return;
                Entity.RevokeDescription = value;
                OnPropertyChanged("RevokeDescription");
            }
        }
    }
}
