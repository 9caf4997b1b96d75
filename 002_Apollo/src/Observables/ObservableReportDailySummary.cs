/*
 * Wraps a ReportDailySummary entity, exposing its date, counts and amounts as properties that read
 * from and write to Entity. Each setter leaves Entity untouched and raises nothing when
 * object.Equals says the value is unchanged. Otherwise it assigns and then calls OnPropertyChanged
 * with the property's name.
 */
using Models;
using System;

namespace Apollo.Observables
{
    public class ObservableReportDailySummary : Observable<ReportDailySummary>
    {
        public ObservableReportDailySummary(ReportDailySummary entity) : base(entity)
        {
        }
        /// <summary>
        /// Date is a full DateTime, so the time part counts: midnight and noon of the same day
        /// compare unequal, and the new value is written.
        /// </summary>
        public DateTime Date
        {
            get { return Entity.Date; }
            set
            {
                if (object.Equals(Entity.Date, value)) return;
                Entity.Date = value;
                OnPropertyChanged("Date");
            }
        }
        public int NumberOfMembers
        {
            get { return Entity.NumberOfMembers; }
            set
            {
                if (object.Equals(Entity.NumberOfMembers, value)) return;
                Entity.NumberOfMembers = value;
                OnPropertyChanged("NumberOfMembers");
            }
        }
        public int NumberOfNewMembers
        {
            get { return Entity.NumberOfNewMembers; }
            set
            {
                if (object.Equals(Entity.NumberOfNewMembers, value)) return;
                Entity.NumberOfNewMembers = value;
                OnPropertyChanged("NumberOfNewMembers");
            }
        }
        public int NumberOfReceipts
        {
            get { return Entity.NumberOfReceipts; }
            set
            {
                if (object.Equals(Entity.NumberOfReceipts, value)) return;
                Entity.NumberOfReceipts = value;
                OnPropertyChanged("NumberOfReceipts");
            }
        }
        /// <summary>
        /// Not checked against NumberOfReceipts. A recorded count larger than the total is stored
        /// as given, as is any negative count.
        /// </summary>
        public int NumberOfRecordedReceipts
        {
            get { return Entity.NumberOfRecordedReceipts; }
            set
            {
                if (object.Equals(Entity.NumberOfRecordedReceipts, value)) return;
                Entity.NumberOfRecordedReceipts = value;
                OnPropertyChanged("NumberOfRecordedReceipts");
            }
        }
        public int NumberOfShoppers
        {
            get { return Entity.NumberOfShoppers; }
            set
            {
                if (object.Equals(Entity.NumberOfShoppers, value)) return;
                Entity.NumberOfShoppers = value;
                OnPropertyChanged("NumberOfShoppers");
            }
        }
        public decimal TotalReceiptAmount
        {
            get { return Entity.TotalReceiptAmount; }
            set
            {
                if (object.Equals(Entity.TotalReceiptAmount, value)) return;
                Entity.TotalReceiptAmount = value;
                OnPropertyChanged("TotalReceiptAmount");
            }
        }
        /// <summary>
        /// Held separately from TotalReceiptAmount with no link between them; setting either leaves
        /// the other as it was. Decimal equality ignores scale, so 10.0 over 10.00 is skipped.
        /// </summary>
        public decimal TotalRecordedReceiptAmount
        {
            get { return Entity.TotalRecordedReceiptAmount; }
            set
            {
                if (object.Equals(Entity.TotalRecordedReceiptAmount, value)) return;
                Entity.TotalRecordedReceiptAmount = value;
                OnPropertyChanged("TotalRecordedReceiptAmount");
            }
        }
    }
}
