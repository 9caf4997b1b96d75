/*
 * Wraps a ReportReceiptPoints entity holding name, surname and mobile phone strings together with
 * receipt amount, number, dates and points. Each of these is exposed through a property backed by
 * Entity. Setters return early when object.Equals reports no change; otherwise they assign and
 * call OnPropertyChanged with the property's name. Nothing derives one value from another, so
 * Points is not computed from ReceiptAmount here.
 */
using Models;
using System;

namespace Apollo.Observables
{
    public class ObservableReportReceiptPoints : Observable<ReportReceiptPoints>
    {
        public ObservableReportReceiptPoints(ReportReceiptPoints entity) : base(entity)
        {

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
        /// Kept as a plain string with no format check. Comparison is ordinal, so the same digits
        /// written with different spacing count as a change.
        /// </summary>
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
        /// <summary>
        /// Decimal equality ignores scale: 12.50 over 12.5 is skipped, and the stored form stays.
        /// </summary>
        public decimal Points
        {
            get { return Entity.Points; }
            set
            {
                if (object.Equals(Entity.Points, value)) return;
                Entity.Points = value;
                OnPropertyChanged("Points");
            }
        }
        public string ShopBoardName
        {
            get { return Entity.ShopBoardName; }
            set
            {
                if (object.Equals(Entity.ShopBoardName, value)) return;
                Entity.ShopBoardName = value;
                OnPropertyChanged("ShopBoardName");
            }
        }
        public decimal ReceiptAmount
        {
            get { return Entity.ReceiptAmount; }
            set
            {
                if (object.Equals(Entity.ReceiptAmount, value)) return;
                Entity.ReceiptAmount = value;
                OnPropertyChanged("ReceiptAmount");
            }
        }
        /// <summary>
        /// ReceiptNumber is a string, so leading zeros are kept and "007" differs from "7".
        /// </summary>
        public string ReceiptNumber
        {
            get { return Entity.ReceiptNumber; }
            set
            {
                if (object.Equals(Entity.ReceiptNumber, value)) return;
                Entity.ReceiptNumber = value;
                OnPropertyChanged("ReceiptNumber");
            }
        }
        public DateTime ReceiptDateTime
        {
            get { return Entity.ReceiptDateTime; }
            set
            {
                if (object.Equals(Entity.ReceiptDateTime, value)) return;
                Entity.ReceiptDateTime = value;
                OnPropertyChanged("ReceiptDateTime");
            }
        }
        /// <summary>
        /// ReceiptDateTime and ReceiptCreatedDateTime are independent members; neither setter
        /// touches or checks the other. Both compare by ticks and ignore Kind.
        /// </summary>
        public DateTime ReceiptCreatedDateTime
        {
            get { return Entity.ReceiptCreatedDateTime; }
            set
            {
                if (object.Equals(Entity.ReceiptCreatedDateTime, value)) return;
                Entity.ReceiptCreatedDateTime = value;
                OnPropertyChanged("ReceiptCreatedDateTime");
            }
        }
        public string CreatedBy
        {
            get { return Entity.CreatedBy; }
            set
            {
                if (object.Equals(Entity.CreatedBy, value)) return;
                Entity.CreatedBy = value;
                OnPropertyChanged("CreatedBy");
            }
        }
    }
}
