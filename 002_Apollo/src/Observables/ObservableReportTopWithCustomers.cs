/*
 * Wraps a MembersOfReportTop entity with properties passing through to Entity. Setters skip
 * unchanged values by object.Equals; otherwise they assign and call OnPropertyChanged with the
 * property name. Gender alone is altered on read, where it is returned through
 * Globalization.Translate.
 */
using LocalizationService;
using Models;
using System;

namespace Apollo.Observables
{
    public class ObservableReportTopWithCustomers : Observable<MembersOfReportTop>
    {
        public ObservableReportTopWithCustomers(MembersOfReportTop entity) : base(entity)
        {

        }
        public string MobilePhone
        {
            get { return Entity.MobilePhone; }
            set
            {
                if (object.Equals(Entity.MobilePhone, value)) return;
                Entity.MobilePhone = value;
                OnPropertyChanged("MobilePhone");
            }
        } 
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
        public string Surname
        {
            get { return Entity.Surname; }
            set
            {
                if (object.Equals(Entity.Surname, value)) return;
                Entity.Surname = value;
                OnPropertyChanged("Surname");
            }
        }
        /// <summary>
        /// Nullable: null and null compare equal and raise nothing, while null against a date
        /// counts as a change.
        /// </summary>
        public DateTime? BirthDate
        {
            get { return Entity.BirthDate; }
            set
            {
                if (object.Equals(Entity.BirthDate, value)) return;
                Entity.BirthDate = value;
                OnPropertyChanged("BirthDate");
            }
        }
        public string Gender
        {
            // Reads translate, but writes store the given text as is and compare it against the
            // raw stored value. So assigning back the translated text, where it differs from what
            // is stored, writes the translated form into Entity.
            get { return Globalization.Translate(Entity.Gender); }
            set
            {
                if (object.Equals(Entity.Gender, value)) return;
                Entity.Gender = value;
                OnPropertyChanged("Gender");
            }
        }
        public string Type
        {
            get { return Entity.Type; }
            set
            {
                if (object.Equals(Entity.Type, value)) return;
                Entity.Type = value;
                OnPropertyChanged("Type");
            }
        }
        public decimal TotalSpending
        {
            get { return Entity.TotalSpending; }
            set
            {
                if (object.Equals(Entity.TotalSpending, value)) return;
                Entity.TotalSpending = value;
                OnPropertyChanged("TotalSpending");
            }
        }
    }
}
