/*
 * Wraps a ReportMailNews entity and exposes its fields as properties backed by Entity, several of
 * them carrying DataAnnotations validation attributes. Setters compare with object.Equals and
 * return on no change; otherwise they assign and call OnPropertyChanged with the property's name.
 * The attributes are only metadata that setters do not enforce. A value breaking them is stored
 * and raised like any other, and is caught only where annotation validation runs.
 */
using Apollo.Observables;
using Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace Apollo.Observables
{
    public class ObservableReportMailNews : Observable<ReportMailNews>
    {
        public ObservableReportMailNews(ReportMailNews entity) : base(entity)
        {
        }
        public int Id
        {
            get { return Entity.Id; }
            set
            {
                if (object.Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// Under annotation validation, Name must not be null, empty or only whitespace, and must
        /// be at most 50 characters; a 51-character name fails MaxLength.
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
                OnPropertyChanged("Name");
            }
        }
        [Required]
        public string Message
        {
            get { return Entity.Message; }
            set
            {
                if (object.Equals(Entity.Message, value)) return;
                Entity.Message = value;
                OnPropertyChanged("Message");
            }
        }
        /// <summary>
        /// A non-nullable DateTime is never null, so Required is met by any value,
        /// default(DateTime) included. The same applies to EndDate and IsActive.
        /// </summary>
        [Required]
        public DateTime StartDate
        {
            get { return Entity.StartDate; }
            set
            {
                if (object.Equals(Entity.StartDate, value)) return;
                Entity.StartDate = value;
                OnPropertyChanged("StartDate");
            }
        }
        [Required]
        public DateTime EndDate
        {
            get { return Entity.EndDate; }
            set
            {
                if (object.Equals(Entity.EndDate, value)) return;
                Entity.EndDate = value;
                OnPropertyChanged("EndDate");
            }
        }
        [Required]
        public bool IsActive
        {
            get { return Entity.IsActive; }
            set
            {
                if (object.Equals(Entity.IsActive, value)) return;
                Entity.IsActive = value;
                OnPropertyChanged("IsActive");
            }
        }
        public string CreatedBy
        {
            get { return Entity.CreatedBy; }
            set
            {
                if (object.Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }
        public DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set
            {
                if (object.Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged("CreatedDateTime");
            }
        }
        public string UpdatedBy
        {
            get { return Entity.UpdatedBy; }
            set
            {
                if (object.Equals(Entity.UpdatedBy, value)) return;
                Entity.UpdatedBy = value;
                OnPropertyChanged("UpdatedBy");
            }
        }
        /// <summary>
        /// Nullable, so null is a valid stored value. Null against null compares equal and raises
        /// nothing.
        /// </summary>
        public DateTime? UpdatedDateTime
        {
            get { return Entity.UpdatedDateTime; }
            set
            {
                if (object.Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged("UpdatedDateTime");
            }
        }
    }
}
