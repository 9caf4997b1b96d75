/*
 * Wraps a ReceivableGift entity and maps each property straight onto the matching entity member.
 * Every setter compares the incoming value with the stored one through object.Equals and returns
 * when they match; otherwise it assigns and then calls OnPropertyChanged with the property name.
 * Receivable alone reshapes what its getter returns.
 */
using Apollo.Observables;
using Models;
using System;

namespace Apollo.Observables
{
    public class ObservableReceivableGift : Observable<ReceivableGift>
    {
        public ObservableReceivableGift(ReceivableGift entity) : base(entity)
        {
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
        public int MinimumReason
        {
            get { return Entity.MinimumReason; }
            set
            {
                if (object.Equals(Entity.MinimumReason, value)) return;
                Entity.MinimumReason = value;
                OnPropertyChanged("MinimumReason");
            }
        }
        public decimal PointCost
        {
            get { return Entity.PointCost; }
            set
            {
                if (object.Equals(Entity.PointCost, value)) return;
                Entity.PointCost = value;
                OnPropertyChanged("PointCost");
            }
        }
        public int Receivable
        {
            // Clamps at zero for reading only: a stored -3 reads as 0, while 0 and positive counts
            // pass through unchanged.
            get { return Entity.Receivable < 0 ? 0 : Entity.Receivable; }
            set
            {
                // Compares against the raw stored value, not the clamped one. With -3 stored,
                // assigning 0 is a change and is written. Assigning -5 is also written and raised,
                // even though the getter keeps returning 0.
                if (object.Equals(Entity.Receivable, value)) return;
                Entity.Receivable = value;
                OnPropertyChanged("Receivable");
            }
        }

        public string CouponTerms
        {
            get { return Entity.CouponTerms; }
            set
            {
                // String comparison is ordinal and case-sensitive, so a change only in letter case
                // is written and raised.
                if (object.Equals(Entity.CouponTerms, value)) return;
                Entity.CouponTerms = value;
                OnPropertyChanged("CouponTerms");
            }
        }
        public int AvailableStock
        {
            get { return Entity.AvailableStock; }
            set
            {
                if (object.Equals(Entity.AvailableStock, value)) return;
                Entity.AvailableStock = value;
                OnPropertyChanged("AvailableStock");
            }
        }
        public int NumberOfActiveCoupons
        {
            get { return Entity.NumberOfActiveCoupons; }
            set
            {
                if (object.Equals(Entity.NumberOfActiveCoupons, value)) return;
                Entity.NumberOfActiveCoupons = value;
                OnPropertyChanged("NumberOfActiveCoupons");
            }
        }
    }
}
