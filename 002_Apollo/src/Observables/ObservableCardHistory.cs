/*
 * Wraps a CardHistory entity with pass-through properties. Each setter compares with object.Equals
 * and returns when the values are equal; otherwise it writes the entity and calls
 * OnPropertyChanged with the property name. The NotNull, Required and MaxLength attributes are
 * metadata only here: the setters store null or over-long strings unchanged.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Apollo.Annotations;
using Models;

namespace Apollo.Observables
{
    public class ObservableCardHistory
        : Observable<CardHistory>
    {
        #region Constructors

        public ObservableCardHistory(CardHistory entity)
            : base(entity)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The attribute limits this to 16 characters. String equality is ordinal and
        /// case-sensitive, so changing only the letter case counts as a change.
        /// </summary>
        [NotNull]
        [MaxLength(16)]
        public string CardNumber
        {
            get { return Entity.CardNumber; }
            set
            {
                if (object.Equals(Entity.CardNumber, value))
                    return;
                Entity.CardNumber = value;
                OnPropertyChanged("CardNumber");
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
        /// DateTime equality compares ticks only, so a value with the same ticks but a different
        /// Kind is treated as unchanged and is not stored.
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

        [MaxLength(1000)]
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

        [NotNull]
        [MaxLength(10)]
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

        /// <summary>
        /// Required makes an empty string fail validation as well as null, unlike the NotNull
        /// fields here that lack Required.
        /// </summary>
        [NotNull]
        [Required]
        [MaxLength(15)]
        public string MobilePhone
        {
            get { return Entity.MobilePhone; }
            set
            {
                if (object.Equals(Entity.MobilePhone, value))
                    return;
                Entity.MobilePhone = value;
                OnPropertyChanged("MobilePhone");
            }
        }

        #endregion
    }
}
