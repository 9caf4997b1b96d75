/*
 * Wraps one CampaignImage entity for binding and editing. Each getter reads the wrapped Entity,
 * and each setter writes back only when object.Equals finds the value different, then calls
 * OnPropertyChanged. The wrapper keeps no state of its own and computes nothing; CampaignId links
 * the image to its campaign by integer id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Models;

namespace Apollo.Observables
{
    public class ObservableCampaignImage: Observable<CampaignImage>
    {
        public ObservableCampaignImage(CampaignImage entity) : base(entity) { }

        public int Id
        {
            get => Entity.Id;
            set
            {
                if (object.Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The setter accepts any int, including 0. The Required attribute is the only rule
        /// attached, and nothing here checks it.
        /// </summary>
        [Required]
        public int CampaignId
        {
            get => Entity.CampaignId;
            set
            {
                if (object.Equals(Entity.CampaignId, value)) return;
                Entity.CampaignId = value;
                OnPropertyChanged();
            }
        }

        public int VisualId
        {
            get => Entity.VisualId;
            set
            {
                if (object.Equals(Entity.VisualId, value)) return;
                Entity.VisualId = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get => Entity.Title;
            set
            {
                if (object.Equals(Entity.Title, value)) return;
                Entity.Title = value;
                OnPropertyChanged();
            }
        }

        public string CreatedBy
        {
            get => Entity.CreatedBy;
            set
            {
                if (object.Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged();
            }
        }

        public DateTime CreatedDateTime
        {
            get => Entity.CreatedDateTime;
            set
            {
                if (object.Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged();
            }
        }

        public string UpdatedBy
        {
            get => Entity.UpdatedBy;
            set
            {
                if (object.Equals(Entity.UpdatedBy, value)) return;
                Entity.UpdatedBy = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A nullable date with no value boxes to null, so assigning null over an unset value
        /// counts as no change and raises nothing.
        /// </summary>
        public DateTime? UpdatedDateTime
        {
            get => Entity.UpdatedDateTime;
            set
            {
                if (object.Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged();
            }
        }
    }
}
