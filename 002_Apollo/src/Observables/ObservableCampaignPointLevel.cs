/*
 * Wraps a CampaignPointLevel with pass-through properties whose setters skip equal values and
 * otherwise write the entity and call OnPropertyChanged. The Required and Range attributes only
 * declare limits for validators that read them. The setters accept any decimal, including 0 or
 * negative values, and don't compare StartAmount with EndAmount.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Models;

namespace Apollo.Observables
{
    public class ObservableCampaignPointLevel
        : Observable<CampaignPointLevel>
    {
        #region Constructors

        public ObservableCampaignPointLevel(CampaignPointLevel entity)
            : base(entity)
        {
        }

        #endregion

        #region Properties

        public Guid Id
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
        /// Required can't fail on a non-nullable decimal, so Range is what rejects values below 1
        /// when validation runs.
        /// </summary>
        [Required] [Range(1, int.MaxValue)]
        public decimal StartAmount
        {
            get { return Entity.StartAmount; }
            set
            {
                if (object.Equals(Entity.StartAmount, value))
                    return;
                Entity.StartAmount = value;
                OnPropertyChanged("StartAmount");
            }
        }

        [Required]
        [Range(1, int.MaxValue)]
        public decimal EndAmount
        {
            get { return Entity.EndAmount; }
            set
            {
                if (object.Equals(Entity.EndAmount, value))
                    return;
                Entity.EndAmount = value;
                OnPropertyChanged("EndAmount");
            }
        }

        /// <summary>
        /// Setting 10.0 when 10 is stored is skipped, because decimal equality ignores trailing
        /// zeros.
        /// </summary>
        [Required]
        [Range(1, int.MaxValue)]
        public decimal Point
        {
            get { return Entity.Point; }
            set
            {
                if (object.Equals(Entity.Point, value))
                    return;
                Entity.Point = value;
                OnPropertyChanged("Point");
            }
        }

        #endregion
    }
}
