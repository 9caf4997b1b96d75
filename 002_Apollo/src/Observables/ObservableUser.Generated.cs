/*
 * Wraps a user model so that UI bindings can read and edit it: each property reads from and writes
 * straight to the wrapped Entity, and raises OnPropertyChanged only when the value really changes.
 * No value is cached here, so the wrapper always reflects the entity's current state. A second
 * class wraps the user level model without adding properties.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using Apollo.Annotations;

namespace Apollo.Observables
{
    /// <summary>
    /// Every setter follows one pattern: compare with object.Equals, return early on equality,
    /// assign to Entity, then notify. Assigning an equal value therefore raises no change
    /// notification.
    /// </summary>
    public class ObservableUser : Observable<Models.User>
    {
        /// <summary>
        /// The entity is handed to the base class and exposed as Entity; all properties below read
        /// and write through it.
        /// </summary>
        public ObservableUser(Models.User entity) : base(entity) { }
        
        public System.Guid Id 
        {
            get => Entity.Id;
            set
            {
                // object.Equals boxes the Guid and compares by value, so assigning the same id
                // again does nothing.
                if (object.Equals(Entity.Id, value))
                    return;
                Entity.Id = value;
                OnPropertyChanged();
            }
        }
        
        public Models.UserLevel Level 
        {
            get => Entity.Level;
            set
            {
                if (object.Equals(Entity.Level, value))
                    return;
                Entity.Level = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// The annotations declare that the name must be present and at most 50 characters long for
        /// validators that read them; the setter itself checks neither and stores any string.
        /// </summary>
        [NotNull]
        [Required]
        [MaxLength(50)]
        public string Username 
        {
            get => Entity.Username;
            set
            {
                if (object.Equals(Entity.Username, value))
                    return;
                Entity.Username = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Only presence is declared for Email; as with Username, nothing is checked on assignment.
        /// </summary>
        [Required]
        public string Email 
        {
            get => Entity.Email;
            set
            {
                if (object.Equals(Entity.Email, value))
                    return;
                Entity.Email = value;
                OnPropertyChanged();
            }
        }
        
        public string Name 
        {
            get => Entity.Name;
            set
            {
                if (object.Equals(Entity.Name, value))
                    return;
                Entity.Name = value;
                OnPropertyChanged();
            }
        }
        
        public string Surname 
        {
            get => Entity.Surname;
            set
            {
                if (object.Equals(Entity.Surname, value))
                    return;
                Entity.Surname = value;
                OnPropertyChanged();
            }
        }
        
        public string PhoneNumber 
        {
            get => Entity.PhoneNumber;
            set
            {
                if (object.Equals(Entity.PhoneNumber, value))
                    return;
                Entity.PhoneNumber = value;
                OnPropertyChanged();
            }
        }
        
        public string Culture 
        {
            get => Entity.Culture;
            set
            {
                if (object.Equals(Entity.Culture, value))
                    return;
                Entity.Culture = value;
                OnPropertyChanged();
            }
        }
        
        public bool IsActive 
        {
            get => Entity.IsActive;
            set
            {
                // Boxed booleans compare by value, so setting the current flag again raises
                // nothing.
                if (object.Equals(Entity.IsActive, value))
                    return;
                Entity.IsActive = value;
                OnPropertyChanged();
            }
        }
        
        public string CreatedBy 
        {
            get => Entity.CreatedBy;
            set
            {
                if (object.Equals(Entity.CreatedBy, value))
                    return;
                Entity.CreatedBy = value;
                OnPropertyChanged();
            }
        }
        
        public System.DateTime CreatedDateTime 
        {
            get => Entity.CreatedDateTime;
            set
            {
                // DateTime equality compares ticks only, so a value with the same ticks but a
                // different Kind counts as unchanged and is not written.
                if (object.Equals(Entity.CreatedDateTime, value))
                    return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }
        
        public string UpdatedBy 
        {
            get => Entity.UpdatedBy;
            set
            {
                if (object.Equals(Entity.UpdatedBy, value))
                    return;
                Entity.UpdatedBy = value;
                OnPropertyChanged();
            }
        }
        
        public System.DateTime? UpdatedDateTime 
        {
            get => Entity.UpdatedDateTime;
            set
            {
                // Null to null is treated as unchanged, while null to a value or back counts as a
                // change, since object.Equals handles null on either side.
                if (object.Equals(Entity.UpdatedDateTime, value))
                    return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged();
            }
        }
        
        public string Password 
        {
            get => Entity.Password;
            set
            {
                // The value is stored in the entity exactly as given, with no transformation here.
                if (object.Equals(Entity.Password, value))
                    return;
                Entity.Password = value;
                OnPropertyChanged();
            }
        }
        
        public string FieldSetting 
        {
            get => Entity.FieldSetting;
            set
            {
                if (object.Equals(Entity.FieldSetting, value))
                    return;
                Entity.FieldSetting = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// The two receipt flags are independent booleans with the same write-through pattern.
        /// </summary>
        public bool ReceiptsRequireApproval 
        {
            get => Entity.ReceiptsRequireApproval;
            set
            {
                if (object.Equals(Entity.ReceiptsRequireApproval, value))
                    return;
                Entity.ReceiptsRequireApproval = value;
                OnPropertyChanged();
            }
        }
        
        public bool ReceiptsRequireImage 
        {
            get => Entity.ReceiptsRequireImage;
            set
            {
                if (object.Equals(Entity.ReceiptsRequireImage, value))
                    return;
                Entity.ReceiptsRequireImage = value;
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// Only forwards the entity to the base class; it exposes no properties of its own.
    /// </summary>
    public class ObservableUserLevel : Observable<Models.UserLevel>
    {
        public ObservableUserLevel(Models.UserLevel entity) : base(entity) { }
    }
}
