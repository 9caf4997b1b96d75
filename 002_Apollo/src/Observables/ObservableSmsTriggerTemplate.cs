/*
 * Wraps an SmsTriggerTemplate entity for data binding. Every property passes through to Entity,
 * and each setter returns early when object.Equals finds the new value equal to the stored one.
 * Otherwise it writes and calls OnPropertyChanged. Nothing here links one field to another or
 * checks a value's range, so any combination of values can be stored.
 */
using Models;

namespace Apollo.Observables
{
    /// <summary>
    /// ObservableClass for SmsTriggerTemplate
    /// </summary>
    public class ObservableSmsTriggerTemplate : Observable<SmsTriggerTemplate>
    {
        public ObservableSmsTriggerTemplate(SmsTriggerTemplate entity) : base(entity)
        {
        }

        public int Id
        {
            get { return Entity.Id; }
            set
            {
                // For an int, equality is by value, so only a different number reaches the entity
                // and triggers a notice.
                if (object.Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged();
            }
        }

        public int TriggerTypeId
        {
            get { return Entity.TriggerTypeId; }
            set
            {
                if (object.Equals(Entity.TriggerTypeId, value)) return;
                Entity.TriggerTypeId = value;
                OnPropertyChanged();
            }
        }

        public string Field
        {
            get { return Entity.Field; }
            set
            {
                // String equality here is ordinal and case-sensitive, so "Name" replacing "name"
                // counts as a change and notifies.
                if (object.Equals(Entity.Field, value)) return;
                Entity.Field = value;
                OnPropertyChanged();
            }
        }

        public string FromValue
        {
            get { return Entity.FromValue; }
            set
            {
                if (object.Equals(Entity.FromValue, value)) return;
                Entity.FromValue = value;
                OnPropertyChanged();
            }
        }

        public string ToValue
        {
            get { return Entity.ToValue; }
            set
            {
                if (object.Equals(Entity.ToValue, value)) return;
                Entity.ToValue = value;
                OnPropertyChanged();
            }
        }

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

        public int? CampaignId
        {
            get { return Entity.CampaignId; }
            set
            {
                // Null and 0 are distinct: a boxed int? with no value is null, so switching
                // between them stores the value and notifies.
                if (object.Equals(Entity.CampaignId, value)) return;
                Entity.CampaignId = value;
                OnPropertyChanged();
            }
        }

        public string TemplateContent
        {
            get { return Entity.TemplateContent; }
            set
            {
                // Whitespace and case matter in this comparison, so adding a trailing space to the
                // content is stored and notified.
                if (object.Equals(Entity.TemplateContent, value)) return;
                Entity.TemplateContent = value;
                OnPropertyChanged();
            }
        }

        public System.Guid? MemberFilterId
        {
            get { return Entity.MemberFilterId; }
            set
            {
                // Guid? is compared by value. A filter id equal to the stored one, even from a
                // separate Guid instance, returns early.
                if (object.Equals(Entity.MemberFilterId, value)) return;
                Entity.MemberFilterId = value;
                OnPropertyChanged();
            }
        }

        public bool IsActive
        {
            get { return Entity.IsActive; }
            set
            {
                // Assigning the current flag again does nothing, so repeated toggles to the same
                // state raise no extra notice.
                if (object.Equals(Entity.IsActive, value)) return;
                Entity.IsActive = value;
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

        public System.DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set
            {
                // Ticks alone decide equality, so a change only in Kind is neither stored nor
                // notified.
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

        public System.DateTime? UpdatedDateTime
        {
            get { return Entity.UpdatedDateTime; }
            set
            {
                // Null compared with a stored date counts as a change, so clearing the update time
                // writes null and notifies.
                if (object.Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged();
            }
        }
    }
}
