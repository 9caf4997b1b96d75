/*
 * Wraps a ReceiptWithPoint entity and exposes six of its values as properties that read and write
 * Entity directly. Each setter returns early when object.Equals finds the new value equal to the
 * stored one. Otherwise it assigns to Entity first and only then calls OnPropertyChanged with the
 * property's name.
 */
using Apollo.Observables;
using Models;
using System;

namespace Apollo.Observables
{
    public class ObservableReceiptWithPoint : Observable<ReceiptWithPoint>
    {
        public ObservableReceiptWithPoint(ReceiptWithPoint entity) : base(entity)
        {


        }
        /// <summary>
        /// Decimal equality ignores trailing zeros: with 5.0 stored, assigning 5.00 counts as
        /// equal, so nothing is written and the stored scale stays.
        /// </summary>
        public decimal Amount
        {
            get { return Entity.Amount; }
            set
            {
                if (object.Equals(Entity.Amount, value)) return;
                Entity.Amount = value;
                OnPropertyChanged("Amount");
            }
        }
        public int CampaignId
        {
            get { return Entity.CampaignId; }
            set
            {
                if (object.Equals(Entity.CampaignId, value)) return;
                Entity.CampaignId = value;
                OnPropertyChanged("CampaignId");
            }
        }
        /// <summary>
        /// Two nulls compare equal, so assigning null while Point is already null raises nothing.
        /// </summary>
        public decimal? Point
        {
            get { return Entity.Point; }
            set
            {
                if (object.Equals(Entity.Point, value)) return;
                Entity.Point = value;
                OnPropertyChanged("Point");
            }
        }
        /// <summary>
        /// DateTime equality compares ticks only, so a value that differs just in Kind is skipped.
        /// </summary>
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
        public DateTime RecordDateTime
        {
            get { return Entity.RecordDateTime; }
            set
            {
                if (object.Equals(Entity.RecordDateTime, value)) return;
                Entity.RecordDateTime = value;
                OnPropertyChanged("RecordDateTime");
            }
        }
        public string ShopName
        {
            get { return Entity.ShopName; }
            set
            {
                if (object.Equals(Entity.ShopName, value)) return;
                Entity.ShopName = value;
                OnPropertyChanged("ShopName");
            }
        }
    }
}
