/*
 * Wraps a ContentPage entity. Most properties pass straight through, with setters that return when
 * object.Equals finds the value unchanged and otherwise write the entity and call
 * OnPropertyChanged. The four date setters normalize before storing: start dates are cut to
 * midnight, and end dates are moved to 23:59:59 of the same day, so a range spans whole days. Tags
 * reads build a new ObservableList over Entity.Tags, and writes store a ToList copy. Validation
 * attributes only declare limits; the setters don't enforce them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Models;

namespace Apollo.Observables
{
    public class ObservableContentPage
        : Observable<ContentPage>
    {
        #region Constructors

        public ObservableContentPage(ContentPage entity)
            : base(entity)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null and a number are distinct, so clearing a stored order to null is stored and
        /// OnPropertyChanged is called.
        /// </summary>
        public int? VisibilityOrder
        {
            get { return Entity.VisibilityOrder; }
            set
            {
                if (object.Equals(Entity.VisibilityOrder, value))
                    return;
                Entity.VisibilityOrder = value;
                OnPropertyChanged("VisibilityOrder");
            }
        }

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

        [Required]
        [MaxLength(100)]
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

        public bool IsActive
        {
            get { return Entity.IsActive; }
            set
            {
                if (object.Equals(Entity.IsActive, value))
                    return;
                Entity.IsActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        /// <summary>
        /// The check compares the raw incoming value with the already truncated stored value. So
        /// setting 14:30 on a day whose midnight is already stored is not equal: the setter
        /// rewrites the same midnight and still calls OnPropertyChanged.
        /// </summary>
        public DateTime? StartDateTime
        {
            get { return Entity.StartDateTime; }
            set
            {
                if (object.Equals(Entity.StartDateTime, value))
                    return;
                // The raw value is written first and then replaced when it has a value; for null,
                // this single write is what clears the field.
                Entity.StartDateTime = value;
                // Rebuilding from year, month and day drops the time, so 14:30:15 becomes 00:00:00
                // of that day. The new value's Kind is Unspecified, whatever the input's Kind was.
                if (value.HasValue)
                    Entity.StartDateTime = new DateTime(value.Value.Year, value.Value.Month, value.Value.Day);
                OnPropertyChanged("StartDateTime");
            }
        }

        public DateTime? EndDateTime
        {
            get { return Entity.EndDateTime; }
            set
            {
                if (object.Equals(Entity.EndDateTime, value))
                    return;
                Entity.EndDateTime = value;
                // For example, 08:00 becomes 23:59:59.000 of the same day, with zero milliseconds
                // and Kind Unspecified.
                if (value.HasValue)
                    Entity.EndDateTime = new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 23, 59, 59);
                OnPropertyChanged("EndDateTime");
            }
        }

        public DateTime? VisibilityStartDateTime
        {
            get { return Entity.VisibilityStartDateTime; }
            set
            {
                if (object.Equals(Entity.VisibilityStartDateTime, value))
                    return;
                Entity.VisibilityStartDateTime = value;
                // Applies the same midnight truncation as StartDateTime to the start of the
                // visibility window.
                if (value.HasValue)
                    Entity.VisibilityStartDateTime =
                        new DateTime(value.Value.Year, value.Value.Month, value.Value.Day);
                OnPropertyChanged("VisibilityStartDateTime");
            }
        }

        public DateTime? VisibilityEndDateTime
        {
            get { return Entity.VisibilityEndDateTime; }
            set
            {
                if (object.Equals(Entity.VisibilityEndDateTime, value))
                    return;
                Entity.VisibilityEndDateTime = value;
                // Applies the same end-of-day rule as EndDateTime. The start and end setters are
                // independent, so nothing here stops an end that falls before its start.
                if (value.HasValue)
                    Entity.VisibilityEndDateTime =
                        new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 23, 59, 59);
                OnPropertyChanged("VisibilityEndDateTime");
            }
        }
        
        /// <summary>
        /// Required on a non-nullable int always passes, so 0 is accepted.
        /// </summary>
        [Required]
        public int ContentCategoryId
        {
            get { return Entity.ContentCategoryId; }
            set
            {
                if (object.Equals(Entity.ContentCategoryId, value))
                    return;
                Entity.ContentCategoryId = value;
                OnPropertyChanged("ContentCategoryId");
            }
        }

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
        /// Validators cap ShortDescription at 500 characters, while Description above has no length
        /// attribute.
        /// </summary>
        [MaxLength(500)]
        public string ShortDescription
        {
            get { return Entity.ShortDescription; }
            set
            {
                if (object.Equals(Entity.ShortDescription, value))
                    return;
                Entity.ShortDescription = value;
                OnPropertyChanged("ShortDescription");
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

        [MaxLength(1000)]
        public string TicketLink
        {
            get { return Entity.TicketLink; }
            set
            {
                if (object.Equals(Entity.TicketLink, value))
                    return;
                Entity.TicketLink = value;
                OnPropertyChanged("TicketLink");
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
        
        public ObservableList<Tag> Tags
        {
            // A new ObservableList<Tag> is built over Entity.Tags on every read, so reads never
            // return the same instance.
            get { return new ObservableList<Tag>(Entity.Tags); }
            set
            {
                if (object.Equals(new ObservableList<Tag>(Entity.Tags), value))
                    return;
                // ToList stores a new List of the given items, separate from the caller's
                // collection. A null value gets past the equality check, and ToList then throws
                // ArgumentNullException.
                Entity.Tags = value.ToList();
                OnPropertyChanged("Tags");
            }
        }

        public string DateInfo
        {
            get { return Entity.DateInfo; }
            set
            {
                if (object.Equals(Entity.DateInfo, value))
                    return;
                Entity.DateInfo = value;
                OnPropertyChanged("DateInfo");
            }
        }

        /// <summary>
        /// Null over null is skipped. Any change is stored without checking it against other fields
        /// such as IsMatchedMemberFilter.
        /// </summary>
        public Guid? MemberFilterId
        {
            get { return Entity.MemberFilterId; }
            set
            {
                if (object.Equals(Entity.MemberFilterId, value))
                    return;
                Entity.MemberFilterId = value;
                OnPropertyChanged("MemberFilterId");
            }
        }
        
        public bool IsMatchedMemberFilter
        {
            get { return Entity.IsMatchedMemberFilter; }
            set
            {
                if (object.Equals(Entity.IsMatchedMemberFilter, value))
                    return;
                Entity.IsMatchedMemberFilter = value;
                OnPropertyChanged("IsMatchedMemberFilter");
            }
        }

        /// <summary>
        /// Free text with no length attribute, stored as given.
        /// </summary>
        public string CustomVariable
        {
            get { return Entity.CustomVariable; }
            set
            {
                if (object.Equals(Entity.CustomVariable, value))
                    return;
                Entity.CustomVariable = value;
                OnPropertyChanged("CustomVariable");
            }
        }
        
        #endregion
    }
}
