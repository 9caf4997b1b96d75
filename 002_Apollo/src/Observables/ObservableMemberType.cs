/*
 * Wraps a MemberType entity for binding: each of the four getters reads from Entity, and each
 * setter returns early when the value is equal, otherwise writing through and calling
 * OnPropertyChanged. None of the setters cleans or validates its input.
 */
using Models;
using System;

namespace Apollo.Observables
{
    public class ObservableMemberType : Observable<MemberType>
    {
        public ObservableMemberType(MemberType entity) : base(entity)
        {
        }

        public string CreatedBy
        {
            get => Entity.CreatedBy;
            set
            {
                if (Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged();
            }
        }

        public DateTime CreatedDateTime
        {
            get => Entity.CreatedDateTime;
            set
            {
                // The DateTime values are boxed and compared by value, so assigning the same
                // moment again causes no notification.
                if (Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }

        public string MallCode
        {
            get => Entity.MallCode;
            set
            {
                if (Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged();
            }
        }

        public string Name
        {
            get => Entity.Name;
            set
            {
                if (Equals(Entity.Name, value)) return;
                Entity.Name = value;
                OnPropertyChanged();
            }
        }
    }
}
