/*
 * Wraps a ManualGain entity for binding and validation. Getters read the wrapped Entity, and
 * setters write through and raise a change notification only when the value differs. The
 * DataAnnotations attributes on the properties describe the rules a validator checks.
 */
using Apollo.Annotations;
using Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace Apollo.Observables
{
    public class ObservableManualGain : Observable<ManualGain>
    {
        public ObservableManualGain(ManualGain entity) : base(entity)
        {

        }

        public int Id
        {
            get { return Entity.Id; }
            set { if (Equals(Entity.Id, value)) return; Entity.Id = value; OnPropertyChanged(nameof(Id)); }
        }

        /// <summary>
        /// Required cannot detect a missing value on a non-nullable int, because an int is never
        /// null, so an unset CampaignId of 0 passes.
        /// </summary>
        [Required]
        public int CampaignId
        {
            get { return Entity.CampaignId; }
            set { if (Equals(Entity.CampaignId, value)) return; Entity.CampaignId = value; OnPropertyChanged(nameof(CampaignId)); }
        }

        /// <summary>
        /// The setter stores any string, so a 16-character number is still written to the entity.
        /// MaxLength(15) is reported only when something validates this property through its
        /// attributes.
        /// </summary>
        [Required, NotNull]
        [MaxLength(15)]
        public string MobilePhone
        {
            get { return Entity.MobilePhone; }
            set { if (Equals(Entity.MobilePhone, value)) return; Entity.MobilePhone = value; OnPropertyChanged(nameof(MobilePhone)); }
        }

        [Required, NotNull]
        [MaxLength(10)]
        public string MallCode
        {
            get { return Entity.MallCode; }
            set { if (Equals(Entity.MallCode, value)) return; Entity.MallCode = value; OnPropertyChanged(nameof(MallCode)); }
        }

        [Required]
        public decimal Points
        {
            get { return Entity.Points; }
            // Decimals compare by value, so assigning 5.0m when 5m is stored counts as equal. The
            // setter returns early, no notification is raised and the entity keeps 5m.
            set { if (Equals(Entity.Points, value)) return; Entity.Points = value; OnPropertyChanged(nameof(Points)); }
        }

        public DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set { if (Equals(Entity.CreatedDateTime, value)) return; Entity.CreatedDateTime = value; OnPropertyChanged(nameof(CreatedDateTime)); }
        }

        public string CreatedBy
        {
            get { return Entity.CreatedBy; }
            set { if (Equals(Entity.CreatedBy, value)) return; Entity.CreatedBy = value; OnPropertyChanged(nameof(CreatedBy)); }
        }

        public string Description
        {
            get { return Entity.Description; }
            set { if (Equals(Entity.Description, value)) return; Entity.Description = value; OnPropertyChanged(nameof(Description)); }
        }
    }
}
