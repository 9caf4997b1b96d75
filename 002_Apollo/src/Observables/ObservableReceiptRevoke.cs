/*
 * Wraps a ReceiptRevoke record with four write-through properties, each raising OnPropertyChanged
 * only when the new value differs from the stored one by static Equals.
 */
using Models;

namespace Apollo.Observables
{
    public class ObservableReceiptRevoke : Observable<ReceiptRevoke>
    {
        public ObservableReceiptRevoke(ReceiptRevoke entity) : base(entity)
        { }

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
        /// Free text stored as given; null and empty are distinct, so changing one to the other
        /// notifies.
        /// </summary>
        public string Description
        {
            get => Entity.Description;

            set
            {
                if (Equals(Entity.Description, value))
                    return;

                Entity.Description = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Equals boxes both ints and compares them by value, so setting the same id again is a
        /// no-op.
        /// </summary>
        public int Id
        {
            get => Entity.Id;

            set
            {
                if (Equals(Entity.Id, value))
                    return;

                Entity.Id = value;
                OnPropertyChanged();
            }
        }
    }
}
