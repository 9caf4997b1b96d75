/*
 * Exposes four fields of a CouponPrint entity as change-notifying properties. Getters read the
 * wrapped Entity, and each setter skips an equal value, writes the entity, then calls
 * OnPropertyChanged with the property's name. CouponNumber, CreatedDateTime and GiftId carry
 * [Key], so a consumer that reads DataAnnotations sees those three together as a composite key.
 */
using Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace Apollo.Observables
{
    public class ObservableCouponPrint: Observable<CouponPrint>
    {
        public ObservableCouponPrint(CouponPrint entity): base(entity)
        {
        }

        [Key]
        [Required]
        public int CouponNumber
        {
            get => Entity.CouponNumber;
            set
            {
                // object.Equals boxes both ints and compares them by value, so reassigning the
                // same coupon number raises no notification.
                if(Equals(Entity.CouponNumber, value)) return;
                Entity.CouponNumber = value;
                OnPropertyChanged("CouponNumber");
            }
        }

        public string CreatedBy
        {
            get => Entity.CreatedBy;
            set
            {
                if(Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }

        [Key]
        public DateTime CreatedDateTime
        {
            get => Entity.CreatedDateTime;
            set
            {
                if(Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged("CreatedDateTime");
            }
        }

        [Key]
        [Required]
        public int GiftId
        {
            get => Entity.GiftId;
            set
            {
                if(Equals(Entity.GiftId, value)) return;
                Entity.GiftId = value;
                OnPropertyChanged("GiftId");
            }
        }
    }
}
