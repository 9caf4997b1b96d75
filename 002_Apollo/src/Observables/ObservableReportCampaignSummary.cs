/*
 * Wraps a ReportCampaignSummary entity so each of its values can be read and set through a
 * property backed directly by Entity. Setters skip the write when object.Equals reports the new
 * value equal to the current one. Otherwise they assign to Entity and then call OnPropertyChanged
 * with the property's name. No setter checks any value against another, so dates, counts and
 * totals are stored exactly as given.
 */
using Models;
using System;

namespace Apollo.Observables
{
    public class ObservableReportCampaignSummary : Observable<ReportCampaignSummary>
    {
        public ObservableReportCampaignSummary(ReportCampaignSummary entity) : base(entity)
        {

        }
        /// <summary>
        /// Nothing here keeps EndDateTime after StartDateTime; either can be set to a value that
        /// puts the two out of order.
        /// </summary>
        public DateTime EndDateTime
        {
            get { return Entity.EndDateTime; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so the same ticks tagged Utc
                // instead of Local are treated as unchanged and not written.
                if (object.Equals(Entity.EndDateTime, value)) return;
                Entity.EndDateTime = value;
                OnPropertyChanged("EndDateTime");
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

        /// <summary>
        /// NumberOfCoupons and TotalNumberOfCoupons are separate entity members. Setting one never
        /// updates or validates the other, and the same holds for the member and revoked-coupon
        /// counts below.
        /// </summary>
        public int NumberOfCoupons
        {
            get { return Entity.NumberOfCoupons; }
            set
            {
                if (object.Equals(Entity.NumberOfCoupons, value)) return;
                Entity.NumberOfCoupons = value;
                OnPropertyChanged("NumberOfCoupons");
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
       
        /// <summary>
        /// Stored as given, not computed here from TotalRecordedReceiptAmount and NumberOfMembers.
        /// </summary>
        public decimal ReceiptAmountPerMember
        {
            get { return Entity.ReceiptAmountPerMember; }
            set
            {
                if (object.Equals(Entity.ReceiptAmountPerMember, value)) return;
                Entity.ReceiptAmountPerMember = value;
                OnPropertyChanged("ReceiptAmountPerMember");
            }
        }

        public DateTime StartDateTime
        {
            get { return Entity.StartDateTime; }
            set
            {
                if (object.Equals(Entity.StartDateTime, value)) return;
                Entity.StartDateTime = value;
                OnPropertyChanged("StartDateTime");
            }
        }

        public int TotalNumberOfCoupons
        {
            get { return Entity.TotalNumberOfCoupons; }
            set
            {
                if (object.Equals(Entity.TotalNumberOfCoupons, value)) return;
                Entity.TotalNumberOfCoupons = value;
                OnPropertyChanged("TotalNumberOfCoupons");
            }
        }

        public int TotalNumberOfMembers
        {
            get { return Entity.TotalNumberOfMembers; }
            set
            {
                if (object.Equals(Entity.TotalNumberOfMembers, value)) return;
                Entity.TotalNumberOfMembers = value;
                OnPropertyChanged("TotalNumberOfMembers");
            }
        }

        public int TotalNumberOfRevokedCoupons
        {
            get { return Entity.TotalNumberOfRevokedCoupons; }
            set
            {
                if (object.Equals(Entity.TotalNumberOfRevokedCoupons, value)) return;
                Entity.TotalNumberOfRevokedCoupons = value;
                OnPropertyChanged("TotalNumberOfRevokedCoupons");
            }
        }
        /// <summary>
        /// Decimal comparison ignores scale, so 100.0 replacing 100.00 is skipped and the stored
        /// form stays.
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
