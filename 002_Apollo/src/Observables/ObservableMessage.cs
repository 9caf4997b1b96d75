/*
 * Wraps a Message entity so each field is a bindable property that reads straight from Entity.
 * Each setter first compares the incoming value with the stored one and returns without notifying
 * when they are equal. Otherwise it writes the value to Entity and raises a change notification.
 * Because of the early return, a binding that writes the same value back stops there instead of
 * notifying again. Nothing is kept on the wrapper itself, so all state lives on the entity passed
 * to the constructor.
 */
using Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Apollo.Observables {
    public class ObservableMessage : Observable<Models.Message> {

        /// <summary>
        /// The entity goes to the base constructor, and every property below reads and writes
        /// through Entity.
        /// </summary>
        public ObservableMessage(Message entity) : base(entity) { }
        /// <summary>
        /// The new modifier hides an inherited Id member. Code that holds this object as its base
        /// type reaches the base member. Code typed as ObservableMessage reaches Entity.Id through
        /// this property.
        /// </summary>
        public new int Id {
            get => Entity.Id;
            set {
                // The static Equals compares by value for this boxed int and for the strings,
                // dates, Guids and bools below. Two nulls count as equal, so clearing a field that
                // is already null raises nothing.
                if (Equals(Entity.Id, value)) return;
                Entity.Id = value;
                // The property name is passed as a literal string, so renaming a property means
                // updating its literal too. Otherwise listeners would wait for a name that is
                // never raised.
                OnPropertyChanged("Id");
            }
        }
        public string MallCode {
            get => Entity.MallCode;
            set {
                if (Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged("MallCode");
            }
        }
        public string Title {
            get => Entity.Title;
            set {
                if (Equals(Entity.Title, value)) return;
                Entity.Title = value;
                OnPropertyChanged("Title");
            }
        }
        public string Content {
            get => Entity.Content;
            set {
                if (Equals(Entity.Content, value)) return;
                Entity.Content = value;
                OnPropertyChanged("Content");
            }
        }
        public DateTime StartDate {
            get => Entity.StartDate;
            set {
                // DateTime equality compares ticks only. Setting the same instant with a different
                // Kind therefore returns early and keeps the stored Kind.
                if (Equals(Entity.StartDate, value)) return;
                Entity.StartDate = value;
                OnPropertyChanged("StartDate");
            }
        }
        public DateTime? EndDate {
            get => Entity.EndDate;
            set {
                // EndDate is nullable: writing null over a date raises a change, while writing
                // null over null does not.
                if (Equals(Entity.EndDate, value)) return;
                Entity.EndDate = value;
                OnPropertyChanged("EndDate");
            }
        }
        public Guid? MemberFilterId {
            get => Entity.MemberFilterId;
            set {
                if (Equals(Entity.MemberFilterId, value)) return;
                Entity.MemberFilterId = value;
                OnPropertyChanged("MemberFilterId");
            }
        }
        public bool ShowOnInfo {
            get => Entity.ShowOnInfo;
            set {
                if (Equals(Entity.ShowOnInfo, value)) return;
                Entity.ShowOnInfo = value;
                OnPropertyChanged("ShowOnInfo");
            }
        }
        public bool ShowOnKiosk {
            get => Entity.ShowOnKiosk;
            set {
                if (Equals(Entity.ShowOnKiosk, value)) return;
                Entity.ShowOnKiosk = value;
                OnPropertyChanged("ShowOnKiosk");
            }
        }
        public bool ShowOnMobile {
            get => Entity.ShowOnMobile;
            set {
                if (Equals(Entity.ShowOnMobile, value)) return;
                Entity.ShowOnMobile = value;
                OnPropertyChanged("ShowOnMobile");
            }
        }
        public bool ShowOnWeb {
            get => Entity.ShowOnWeb;
            set {
                if (Equals(Entity.ShowOnWeb, value)) return;
                Entity.ShowOnWeb = value;
                OnPropertyChanged("ShowOnWeb");
            }
        }
        public bool ShowOnce {
            get => Entity.ShowOnce;
            set {
                if (Equals(Entity.ShowOnce, value)) return;
                Entity.ShowOnce = value;
                OnPropertyChanged("ShowOnce");
            }
        }

        /// <summary>
        /// The created and updated fields are plain pass-throughs, and nothing here fills them in
        /// automatically.
        /// </summary>
        public string CreatedBy {
            get => Entity.CreatedBy;
            set {
                if (Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }
        public DateTime CreatedDateTime {
            get => Entity.CreatedDateTime;
            set {
                if (Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged("CreatedDateTime");
            }
        }
        public string UpdatedBy {
            get => Entity.UpdatedBy;
            set {
                if (Equals(Entity.UpdatedBy, value)) return;
                Entity.UpdatedBy = value;
                OnPropertyChanged("UpdatedBy");
            }
        }

        public DateTime? UpdatedDateTime {
            get => Entity.UpdatedDateTime;
            set {
                if (Equals(Entity.UpdatedDateTime, value)) return;
                Entity.UpdatedDateTime = value;
                OnPropertyChanged("UpdatedDateTime");
            }
        }
    }
}
