/*
 * Wraps a Sector entity for data binding, passing each property through to Entity. A setter stores
 * the value and calls OnPropertyChanged only when it differs from the current one. The
 * DataAnnotations attributes describe limits for a validator to check; assignment itself does not
 * apply them.
 */
using Apollo.Annotations;
using Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Apollo.Observables
{
    /// <summary>
    /// ObservableClass for Sector
    /// </summary>
    public class ObservableSector : Observable<Sector>
    {
        public ObservableSector(Sector entity) : base(entity)
        {
        }

        /// <summary>
        /// The setter stores any string, including null or one longer than 50 characters. Required
        /// and MaxLength take effect only where a validator reads them.
        /// </summary>
        [Required]
        [MaxLength(50)]
        public string Name
        {
            get { return Entity.Name; }
            set
            {
                if (object.Equals(Entity.Name, value)) return;
                Entity.Name = value;
                OnPropertyChanged();
            }
        }

        [MaxLength(250)]
        public string Description
        {
            get { return Entity.Description; }
            set
            {
                if (object.Equals(Entity.Description, value)) return;
                Entity.Description = value;
                OnPropertyChanged();
            }
        }

        public int? VisualId
        {
            get { return Entity.VisualId; }
            set
            {
                // Null and 0 count as different visual ids, so moving between them stores the
                // value and notifies.
                if (object.Equals(Entity.VisualId, value)) return;
                Entity.VisualId = value;
                OnPropertyChanged();
            }
        }

        [NotNull]
        [Required]
        [MaxLength(10)]
        public string MallCode
        {
            get { return Entity.MallCode; }
            set
            {
                if (object.Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged();
            }
        }

        public string CreatedBy
        {
            get { return Entity.CreatedBy; }
            set
            {
                if (object.Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged();
            }
        }

        public DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set
            {
                if (object.Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }

        public string UpdatedBy
        {
            get { return Entity.UpdatedBy; }
            set
            {
                if (object.Equals(Entity.UpdatedBy, value)) return;
                Entity.UpdatedBy = value;
                OnPropertyChanged();
            }
        }

        public DateTime? UpdatedDateTime
        {
            get { return Entity.UpdatedDateTime; }
            set
            {
                if (object.Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged();
            }
        }

        public ObservableList<Tag> Tags
        {
            // Each read builds a new ObservableList around Entity.Tags, so two reads never return
            // the same instance.
            get { return new ObservableList<Tag>(Entity.Tags); }
            set
            {
                // The comparison uses a freshly built wrapper, so whether an assignment counts as
                // unchanged depends on ObservableList's own Equals. When it goes ahead, the entity
                // gets a List built from value by ToList.
                if (object.Equals(new ObservableList<Tag>(Entity.Tags), value)) return;
                Entity.Tags = value.ToList();
                OnPropertyChanged();
            }
        }
    }
}
