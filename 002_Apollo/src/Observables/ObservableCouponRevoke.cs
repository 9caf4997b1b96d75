/*
 * Wraps a CouponRevoke entity for binding, exposing its creator, creation time, description and Id
 * as properties that read straight from Entity. Each setter returns early when object.Equals finds
 * the value unchanged. Otherwise it writes the entity first and then passes the literal property
 * name to OnPropertyChanged, so renaming a property means renaming that string too.
 */
using Models;
using Apollo.Properties;
using System;

namespace Apollo.Observables
{
    public class ObservableCouponRevoke : Observable<CouponRevoke>
    {
        public ObservableCouponRevoke(CouponRevoke entity): base(entity)
        {
        }

        public string CreatedBy
        {
            get { return Entity.CreatedBy; }
            set
            {
                if (Equals(Entity.CreatedBy, value))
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
                if (Equals(Entity.CreatedDateTime, value))
                    return;

                Entity.CreatedDateTime = value;

                OnPropertyChanged("CreatedDateTime");
            }
        }
        public string Description
        {
            get { return Entity.Description; }
            set
            {
                if (Equals(Entity.Description, value))
                    return;

                Entity.Description = value;

                OnPropertyChanged("Description");
            }
        }

        public int Id
        {
            get { return Entity.Id; }
            set
            {
                // Id is settable like any other field, and nothing here stops it from changing
                // after the entity exists.
                if (Equals(Entity.Id, value))
                    return;

                Entity.Id = value;

                OnPropertyChanged("Id");
            }
        }
    }
}
