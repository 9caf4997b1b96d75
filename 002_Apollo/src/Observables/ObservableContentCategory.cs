/*
 * Wraps a ContentCategory entity with pass-through properties. Their setters skip values that
 * object.Equals finds equal, and otherwise write the entity and call OnPropertyChanged. Tags works
 * differently: each read builds an ObservableList<Tag> over Entity.Tags, and each write stores a
 * new List made by ToList from the given collection. The attributes declare limits for validators
 * but are not checked in the setters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Models;

namespace Apollo.Observables
{
    public class ObservableContentCategory
        : Observable<ContentCategory>
    {
        #region Constructors

        public ObservableContentCategory(ContentCategory entity)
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
        /// Required rejects null and empty text when validated, and MaxLength caps the name at 100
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
        /// Required on a non-nullable int never fails, so 0 passes validation.
        /// </summary>
        [Required]
        public int ContentTypeId
        {
            get { return Entity.ContentTypeId; }
            set
            {
                if (object.Equals(Entity.ContentTypeId, value))
                    return;
                Entity.ContentTypeId = value;
                OnPropertyChanged("ContentTypeId");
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
        
        /// <summary>
        /// Each read constructs a new ObservableList&lt;Tag&gt;, so two reads never return the same
        /// object reference.
        /// </summary>
        public ObservableList<Tag> Tags
        {
            get { return new ObservableList<Tag>(Entity.Tags); }
            set
            {
                // The check compares a freshly built list with the given value. ToList then copies
                // the items into a new List, so later changes to the caller's collection don't
                // reach the entity. A null value gets past the equality check, and ToList then
                // throws ArgumentNullException.
                if (object.Equals(new ObservableList<Tag>(Entity.Tags), value))
                    return;
                Entity.Tags = value.ToList();
                OnPropertyChanged("Tags");
            }
        }
        #endregion
    }
}
