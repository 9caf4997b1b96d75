/*
 * Wraps a ContentType entity. Scalar properties read and write through to it; their setters return
 * on values that object.Equals finds equal, and otherwise store them and call OnPropertyChanged.
 * Tags is rebuilt as a new ObservableList<Tag> on each read and stored as a ToList copy on write.
 * Required and MaxLength declare limits for validators; the setters don't apply them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Models;

namespace Apollo.Observables
{
    public class ObservableContentType
        : Observable<ContentType>
    {
        #region Constructors

        public ObservableContentType(ContentType entity)
            : base(entity)
        {
        }

        #endregion

        #region Properties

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

        /// <summary>
        /// Required rejects null and empty text when validated, and MaxLength allows up to 100
        /// characters.
        /// </summary>
        [Required]
        [MaxLength(100)]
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

        [MaxLength(250)]
        public string Description
        {
            get { return Entity.Description; }
            set
            {
                if (object.Equals(Entity.Description, value))
                    return;
                Entity.Description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Unlike the MallCode of CardHistory and Coupon, this one has no length attribute, so any
        /// string is stored.
        /// </summary>
        public string MallCode
        {
            get { return Entity.MallCode; }
            set
            {
                if (object.Equals(Entity.MallCode, value))
                    return;
                Entity.MallCode = value;
                OnPropertyChanged("MallCode");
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

        /// <summary>
        /// DateTime equality compares ticks only, so a value with the same ticks and a different
        /// Kind is skipped.
        /// </summary>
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
        
        public ObservableList<Tag> Tags
        {
            // Returns a new ObservableList<Tag> built over Entity.Tags on each read, never the
            // same instance twice.
            get { return new ObservableList<Tag>(Entity.Tags); }
            set
            {
                if (object.Equals(new ObservableList<Tag>(Entity.Tags), value))
                    return;
                // ToList gives the entity a new List of the given items, separate from the
                // caller's collection. A null value passes the equality check and then makes
                // ToList throw ArgumentNullException.
                Entity.Tags = value.ToList();
                OnPropertyChanged("Tags");
            }
        }
        
        #endregion
    }
}
