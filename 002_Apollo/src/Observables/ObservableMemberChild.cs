/*
 * Wraps a MemberChild entity for binding with the same pattern as ObservableMember: getters read
 * from Entity, and setters return early on an equal value, otherwise writing through and calling
 * OnPropertyChanged. Nothing is cleaned or clamped here. ObservableMember.MemberChildren creates
 * these wrappers and writes their Entity objects back to the member.
 */
using Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace Apollo.Observables
{
    public class ObservableMemberChild : Observable<MemberChild>
    {
        public ObservableMemberChild(MemberChild entity) : base(entity)
        {
        }

        public Guid Id
        {
            get => Entity.Id;
            set
            {
                if (Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged();
            }
        }

        public string MobilePhone
        {
            get => Entity.MobilePhone;
            set
            {
                if (Equals(Entity.MobilePhone, value)) return;
                Entity.MobilePhone = value;
                OnPropertyChanged();
            }
        }

        public string MallCode
        {
            get => Entity.MallCode;
            set
            {
                if (Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The MaxLength attribute is declared here, but the setter does not check it and stores
        /// any length.
        /// </summary>
        [MaxLength(100)]
        public string Name
        {
            get => Entity.Name;
            set
            {
                if (Equals(Entity.Name, value)) return;
                Entity.Name = value;
                OnPropertyChanged();
            }
        }

        public int? Gender
        {
            get => Entity.Gender;
            set
            {
                if (Equals(Entity.Gender, value)) return;
                Entity.Gender = value;
                OnPropertyChanged();
            }
        }

        public DateTime? BirthDate
        {
            get => Entity.BirthDate;
            set
            {
                // The date is stored as given, keeping its time part and with no year floor,
                // unlike ObservableMember.BirthDate.
                if (Equals(Entity.BirthDate, value)) return;
                Entity.BirthDate = value;
                OnPropertyChanged();
            }
        }
    }
}
