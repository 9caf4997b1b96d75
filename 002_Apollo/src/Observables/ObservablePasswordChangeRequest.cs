/*
 * Wraps a PasswordChangeRequest so its new and old password fields can be bound. Each setter skips
 * an unchanged value; otherwise it writes the entity and raises a change notification under the
 * property's nameof name.
 */
using System.ComponentModel.DataAnnotations;

namespace Apollo.Observables {
    public class ObservablePasswordChangeRequest : Observable<Models.PasswordChangeRequest> {
        public ObservablePasswordChangeRequest(Models.PasswordChangeRequest entity) : base(entity) { }

        public string NewPassword {
            get => Entity.NewPassword;
            set {
                if (Equals(Entity.NewPassword, value)) return;
                Entity.NewPassword = value;
                OnPropertyChanged(nameof(NewPassword));
            }
        }
        public string OldPassword {
            get => Entity.OldPassword;
            set {
                if (Equals(Entity.OldPassword, value)) return;
                Entity.OldPassword = value;
                OnPropertyChanged(nameof(OldPassword));
            }
        }
    }
}
