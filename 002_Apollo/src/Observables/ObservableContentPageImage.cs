/*
 * Wraps a ContentPageImage entity with read-through properties. Each setter returns when
 * object.Equals finds the value equal to what the entity holds; otherwise it writes the value and
 * calls OnPropertyChanged with the property name. Only ContentPageId carries an attribute; the
 * other strings and ids are stored as given, null included.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Models;

namespace Apollo.Observables
{
    public class ObservableContentPageImage
        : Observable<ContentPageImage>
    {
        #region Constructors

        public ObservableContentPageImage(ContentPageImage entity)
            : base(entity)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Id is writable, and the setter stores any int, including 0 or negative values, without a
        /// check.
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

        /// <summary>
        /// Required on a non-nullable int never fails validation, so a page id of 0 passes; whether
        /// the page exists is not checked here.
        /// </summary>
        [Required]
        public int ContentPageId
        {
            get { return Entity.ContentPageId; }
            set
            {
                if (object.Equals(Entity.ContentPageId, value))
                    return;
                Entity.ContentPageId = value;
                OnPropertyChanged("ContentPageId");
            }
        }

        /// <summary>
        /// VisualId has no attribute and, like ContentPageId, is an int stored as given.
        /// </summary>
        public int VisualId
        {
            get { return Entity.VisualId; }
            set
            {
                if (object.Equals(Entity.VisualId, value))
                    return;
                Entity.VisualId = value;
                OnPropertyChanged("VisualId");
            }
        }

        public string Title
        {
            get { return Entity.Title; }
            set
            {
                if (object.Equals(Entity.Title, value))
                    return;
                Entity.Title = value;
                OnPropertyChanged("Title");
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
        /// String comparison is ordinal and case-sensitive, so changing only the letter case is
        /// treated as a change and OnPropertyChanged is called.
        /// </summary>
        public string Alt
        {
            get { return Entity.Alt; }
            set
            {
                if (object.Equals(Entity.Alt, value))
                    return;
                Entity.Alt = value;
                OnPropertyChanged("Alt");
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
        /// DateTime equality uses ticks only, so a value with equal ticks but a different Kind is
        /// skipped.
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

        /// <summary>
        /// Nullable: assigning null over a stored time is a change, while null over null is
        /// skipped.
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
