/*
 * Wraps a pending-receipt reject reason for editing. Each of the seven properties reads from the
 * entity, and its setter writes back and raises OnPropertyChanged, returning early when the static
 * Equals finds the value unchanged. The entity is held by the base Observable; no other state or
 * validation rules are added here.
 */
using Models;


namespace Apollo.Observables
{
    public class ObservableReceiptRejectReason : Observable<PendingReceiptRejectReason>
    {
        public ObservableReceiptRejectReason(PendingReceiptRejectReason entity) : base(entity)
        { }

        /// <summary>
        /// An empty string and null count as different values, so switching between them notifies.
        /// </summary>
        public string RejectReason
        {
            get => Entity.RejectReason;

            set
            {
                if (Equals(Entity.RejectReason, value))
                    return;

                Entity.RejectReason = value;
                OnPropertyChanged();
            }
        }
        
        public string CreatedBy
        {
            get => Entity.CreatedBy;

            set
            {
                if (Equals(Entity.CreatedBy, value))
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
                if (Equals(Entity.CreatedDateTime, value))
                    return;

                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Nullable time: two nulls compare equal, so clearing an already cleared value raises no
        /// notification.
        /// </summary>
        public System.DateTime? UpdatedDateTime
        {
            get => Entity.UpdatedDateTime;

            set
            {
                if (Equals(Entity.UpdatedDateTime, value))
                    return;

                Entity.UpdatedDateTime = value;
                OnPropertyChanged();
            }
        }

        public string UpdatedBy
        {
            get => Entity.UpdatedBy;

            set
            {
                if (Equals(Entity.UpdatedBy, value))
                    return;

                Entity.UpdatedBy = value;
                OnPropertyChanged();
            }
        }

        public string MallCode
        {
            get => Entity.MallCode;

            set
            {
                if (Equals(Entity.MallCode, value))
                    return;

                Entity.MallCode = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The flag is only stored here; nothing in this class filters on it.
        /// </summary>
        public bool IsActive
        {
            get => Entity.IsActive;

            set
            {
                if (Equals(Entity.IsActive, value))
                    return;

                Entity.IsActive = value;
                OnPropertyChanged();
            }
        }
    }
}
