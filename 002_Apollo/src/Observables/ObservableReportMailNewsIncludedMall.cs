/*
 * Wraps a ReportMailNewsIncludedMall entity, passing each property through to Entity. Setters skip
 * unchanged values by object.Equals; otherwise they assign and then call OnPropertyChanged with
 * the property's name.
 */
using Models;
using System;

namespace Apollo.Observables
{
    public class ObservableReportMailNewsIncludedMall : Observable<ReportMailNewsIncludedMall>
    {
        public ObservableReportMailNewsIncludedMall(ReportMailNewsIncludedMall entity) : base(entity)
        {
        }
        /// <summary>
        /// Guid equality compares the full 128-bit value, so only a different identifier is
        /// written.
        /// </summary>
        public Guid Id
        {
            get { return Entity.Id; }
            set
            {
                if (object.Equals(Entity.Id, value)) return;
                Entity.Id = value;
                OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// Stored as given; nothing here checks that it matches the Id of any ReportMailNews.
        /// </summary>
        public int ReportMailNewsId
        {
            get { return Entity.ReportMailNewsId; }
            set
            {
                if (object.Equals(Entity.ReportMailNewsId, value)) return;
                Entity.ReportMailNewsId = value;
                OnPropertyChanged("ReportMailNewsId");
            }
        }
        /// <summary>
        /// MallCode comparison is ordinal and case-sensitive.
        /// </summary>
        public string MallCode
        {
            get { return Entity.MallCode; }
            set
            {
                if (object.Equals(Entity.MallCode, value)) return;
                Entity.MallCode = value;
                OnPropertyChanged("MallCode");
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
        public DateTime CreatedDateTime
        {
            get { return Entity.CreatedDateTime; }
            set
            {
                if (object.Equals(Entity.CreatedDateTime, value)) return;
                Entity.CreatedDateTime = value;
                OnPropertyChanged("CreatedDateTime");
            }
        }
    }
}
