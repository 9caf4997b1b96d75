/*
 * Wraps a ReportTop row and turns its raw group name into display text according to the grouping
 * the row was built with. A row built with only an entity depends on call order: it takes its
 * grouping from an earlier row built with one. GroupName localizes on every read using the current
 * thread's culture and Globalization.Translate. GroupNameOriginal reads and writes the same stored
 * name without change. The remaining setters compare with object.Equals, write Entity, then call
 * OnPropertyChanged.
 */
using LocalizationService;
using Models;
using System;
using System.Threading;

namespace Apollo.Observables
{
    public class ObservableReportTop : Observable<ReportTop>
    {
        /// <summary>
        /// Static, so every instance shares it; the last instance built with a grouping decides the
        /// grouping taken by rows built later without one.
        /// </summary>
        private static BestOfGroup ReportGroup { get; set; }
        /// <summary>
        /// Per-instance copy taken at construction, so later changes to the static grouping do not
        /// alter how rows already built show GroupName.
        /// </summary>
        private BestOfGroup _reportGroup;
        public ObservableReportTop(ReportTop entity) : base(entity)
        {
            // Example: row A is built with TopCities, then row B built with only an entity also
            // uses TopCities. A later row C built with TopWeekDays changes the static but leaves A
            // and B on TopCities.
            _reportGroup = ReportGroup;
        }

        public ObservableReportTop(ReportTop entity, BestOfGroup bestOfGroup) : base(entity)
        {
            ReportGroup = bestOfGroup;
            _reportGroup = bestOfGroup;
        }
        public decimal AverageReceiptSpending
        {
            get { return Entity.AverageReceiptSpending; }
            set
            {
                if (object.Equals(Entity.AverageReceiptSpending, value)) return;
                Entity.AverageReceiptSpending = value;
                OnPropertyChanged("AverageReceiptSpending");
            }
        }
        public decimal AverageSpending
        {
            get { return Entity.AverageSpending; }
            set
            {
                if (object.Equals(Entity.AverageSpending, value)) return;
                Entity.AverageSpending = value;
                OnPropertyChanged("AverageSpending");
            }
        }
        public string GroupName
        {
            get 
            {
                // Culture is read on every get, so the same row shows day names in whichever
                // culture the reading thread has at that moment.
                var cultureInfo = Thread.CurrentThread.CurrentCulture;
                // A null stored name becomes the translated "Undefined" before the switch, so the
                // cases below receive that text instead of null.
                string localizedString = Entity.GroupName ?? Globalization.Translate("Undefined");
                switch (_reportGroup)
                {
                    case BestOfGroup.BySpendingRange:
                    case BestOfGroup.TopCities:
                        {
                            // The stored name itself is used as a translation key. A null name,
                            // already turned into the translated "Undefined", goes through
                            // Translate a second time.
                            localizedString = Globalization.Translate(localizedString);
                            break;
                        }
                    case BestOfGroup.TopWeekDays:
                        {
                            // Expects an English day name such as "Monday". A null name has
                            // already become the translated "Undefined" by this point and is kept
                            // as it is.
                            if (Entity.GroupName == null) break;
                            // Enum.Parse is case-sensitive here and throws ArgumentException for
                            // an unrecognized name. It also accepts a numeric string, so "1"
                            // parses as Monday.
                            DayOfWeek day = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), localizedString);
                            // Example: "Monday" read under the fr-FR culture returns "lundi".
                            localizedString = cultureInfo.DateTimeFormat.GetDayName(day);
                            break;
                        }
                    case BestOfGroup.TopActivePassiveMembers:
                        {
                            // Only the exact string "0" reads as Passive. Any other text,
                            // including the translated "Undefined" for a null name, reads as
                            // Active.
                            localizedString = localizedString == "0" ? Globalization.Translate("Passive") : Globalization.Translate("Active");
                            break;
                        }
                    default:
                        break;
                }
                // Fallback used when an earlier step left the text null.
                return localizedString ?? Globalization.Translate("Other");
            }
            set
            {
                // Compares against the raw stored name, not the localized text. It passes only
                // "GroupName" to OnPropertyChanged, although GroupNameOriginal reads the same
                // member.
                if (object.Equals(Entity.GroupName, value)) return;
                Entity.GroupName = value;
                OnPropertyChanged("GroupName");
            }
        }
        public string GroupNameOriginal
        {
            get { return Entity.GroupName; }
            set
            {
                // Shares Entity.GroupName with GroupName. A change made here passes only
                // "GroupNameOriginal" to OnPropertyChanged, not "GroupName".
                if (object.Equals(Entity.GroupName, value)) return;
                Entity.GroupName = value;
                OnPropertyChanged("GroupNameOriginal");
            }
        }
        public int NumberOfReceipt
        {
            get { return Entity.NumberOfReceipt; }
            set
            {
                if (object.Equals(Entity.NumberOfReceipt, value)) return;
                Entity.NumberOfReceipt = value;
                OnPropertyChanged("NumberOfReceipt");
            }
        }
        public int PercentOfMember
        {
            get { return Entity.PercentOfMember; }
            set
            {
                if (object.Equals(Entity.PercentOfMember, value)) return;
                Entity.PercentOfMember = value;
                OnPropertyChanged("PercentOfMember");
            }
        }

        public int PercentOfSpending
        {
            get { return Entity.PercentOfSpending; }
            set
            {
                if (object.Equals(Entity.PercentOfSpending, value)) return;
                Entity.PercentOfSpending = value;
                OnPropertyChanged("PercentOfSpending");
            }
        }

        public int TotalNumberOfPeople
        {
            get { return Entity.TotalNumberOfPeople; }
            set
            {
                if (object.Equals(Entity.TotalNumberOfPeople, value)) return;
                Entity.TotalNumberOfPeople = value;
                OnPropertyChanged("TotalNumberOfPeople");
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
