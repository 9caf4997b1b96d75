/*
 * Wraps a CatchmentArea entity. Every property passes reads through to it; on write, a setter
 * skips a value equal to the stored one and otherwise stores it and calls OnPropertyChanged with
 * its name. There are no validation attributes, so any id, name, type text or timestamp is
 * accepted as given. Nothing here fills the created or updated fields automatically.
 */
using System;
using Models;

namespace Apollo.Observables
{
    public class ObservableCatchmentArea
        : Observable<CatchmentArea>
    {
        #region Constructors

        public ObservableCatchmentArea(CatchmentArea entity)
            : base(entity)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Id is writable like any other field; changing it only stores the value and calls
        /// OnPropertyChanged with "Id", without touching other fields.
        /// </summary>
        public int Id
        {
            get { return Entity.Id; }
            set
            {
                if (object.Equals(Entity.Id, value))
                    return;
                Entity.Id = value;
                OnPropertyChanged("Id");
            }
        }

        public string Name
        {
            get { return Entity.Name; }
            set
            {
                if (object.Equals(Entity.Name, value))
                    return;
                Entity.Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Plain text rather than an enum, so any string, including null or empty, is stored.
        /// </summary>
        public string CatchmentType
        {
            get { return Entity.CatchmentType; }
            set
            {
                if (object.Equals(Entity.CatchmentType, value))
                    return;
                Entity.CatchmentType = value;
                OnPropertyChanged("CatchmentType");
            }
        }

        public string CreatedBy
        {
            get { return Entity.CreatedBy; }
            set
            {
                if (object.Equals(Entity.CreatedBy, value))
                    return;
                Entity.CreatedBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }

        public string UpdatedBy
        {
            get { return Entity.UpdatedBy; }
            set
            {
                if (object.Equals(Entity.UpdatedBy, value))
                    return;
                Entity.UpdatedBy = value;
                OnPropertyChanged("UpdatedBy");
            }
        }

        public DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set
            {
                if (object.Equals(Entity.CreatedDateTime, value))
                    return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged("CreatedDateTime");
            }
        }

        /// <summary>
        /// Nullable, so setting null over a stored time is a change and is stored, while null over
        /// null is skipped.
        /// </summary>
        public DateTime? UpdatedDateTime
        {
            get { return Entity.UpdatedDateTime; }
            set
            {
                if (object.Equals(Entity.UpdatedDateTime, value))
                    return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged("UpdatedDateTime");
            }
        }

        #endregion
    }
}
