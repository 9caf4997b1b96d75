/*
 * Wraps an Occupation entity so its name, mall code and audit fields can be bound and edited. Each
 * getter reads Entity. Each setter skips an equal value; otherwise it writes Entity and raises a
 * change notification. No state is kept outside the entity.
 */
using Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace Apollo.Observables {
    public class ObservableOccupation : Observable<Models.Occupation> {
        public ObservableOccupation(Occupation entity) : base(entity) { }

        public string Name {
            get => Entity.Name;
            set {
                // Equals on strings is ordinal and case-sensitive, so changing only the case of a
                // name counts as a change and notifies.
                if (Equals(Entity.Name, value)) return;
                Entity.Name = value;
                OnPropertyChanged("Name");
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
        public DateTime? UpdatedDateTime {
            get => Entity.UpdatedDateTime;
            set {
                if (Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged("UpdatedDateTime");
            }
        }
        public string UpdatedBy {
            get => Entity.UpdatedBy;
            set {
                if (Equals(Entity.UpdatedBy, value)) return;
                Entity.UpdatedBy = value;
                OnPropertyChanged("UpdatedBy");
            }
        }
        public string MallCode {
            get => Entity.MallCode;
            set {
                if (Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                // Only MallCode raises its name through nameof here. The other setters use
                // literals, which must be kept in step with the property names by hand.
                OnPropertyChanged(nameof(MallCode));
            }
        }
    }
}
