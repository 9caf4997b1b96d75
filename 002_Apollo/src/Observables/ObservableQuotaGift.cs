/*
 * Wraps a QuotaGift for editing, writing each property through to the entity and raising
 * OnPropertyChanged only when the value differs from what is stored. Two setters reshape their
 * input so that a quota covers whole days: the start date is cut to midnight and the end date is
 * pushed to 23:59:59 of the same day. The Range and Required attributes mark the fields validation
 * must check.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Models;

namespace Apollo.Observables
{
	public class ObservableQuotaGift: Observable<QuotaGift>
	{
		public ObservableQuotaGift(QuotaGift entity) : base(entity) {}


		[Range(0, int.MaxValue)]
		public int CampaignId
		{
			get => Entity.CampaignId;

			set
			{
				if (Equals(Entity.CampaignId, value))
					return;

				Entity.CampaignId = value;
				OnPropertyChanged();
			}
		}


		public string CreatedBy
		{
			get => Entity.CreatedBy;

			set
			{
				if (Equals(Entity.CreatedBy, value))
					return;

				Entity.CreatedBy = value;
				OnPropertyChanged();
			}
		}


		public DateTime CreatedDateTime
		{
			get => Entity.CreatedDateTime;

			set
			{
				if (Equals(Entity.CreatedDateTime, value))
					return;

				Entity.CreatedDateTime = value;
				OnPropertyChanged();
			}
		}


		[Required]
		public DateTime EndDateTime
		{
			get => Entity.EndDateTime;

			set
			{
				if (Equals(Entity.EndDateTime, value))
					return;

				// The time of day in value is discarded, e.g. a value at 10:30 is stored as
				// 23:59:59 that day, with DateTimeKind.Unspecified. The guard compares the raw
				// value with the stored, normalized one. Setting 23:59:59 again is therefore a
				// no-op, but any other time on the same day still rewrites the field and notifies.
				Entity.EndDateTime = new DateTime(value.Year, value.Month, value.Day, 23, 59, 59);
				OnPropertyChanged();
			}
		}


		public int Id
		{
			get => Entity.Id;

			set
			{
				if (Equals(Entity.Id, value))
					return;

				Entity.Id = value;
				OnPropertyChanged();
			}
		}


		public string MallCode
		{
			get => Entity.MallCode;

			set
			{
				if (Equals(Entity.MallCode, value))
					return;

				Entity.MallCode = value;
				OnPropertyChanged();
			}
		}


		[Required]
		public string Name
		{
			get => Entity.Name;

			set
			{
				if (Equals(Entity.Name, value))
					return;

				Entity.Name = value;
				OnPropertyChanged();
			}
		}


		[Required]
		public int Period
		{
			get => Entity.Period;

			set
			{
				if (Equals(Entity.Period, value))
					return;

				Entity.Period = value;
				OnPropertyChanged();
			}
		}


		[Required]
		public int? Quota
		{
			get => Entity.Quota;

			set
			{
				if (Equals(Entity.Quota, value))
					return;

				// A null Quota is stored as 0 by GetValueOrDefault, so after clearing the field
				// the getter reports 0 rather than null.
				Entity.Quota = value.GetValueOrDefault();
				OnPropertyChanged();
			}
		}


		[Required]
		public int Scope
		{
			get => Entity.Scope;

			set
			{
				if (Equals(Entity.Scope, value))
					return;

				Entity.Scope = value;
				OnPropertyChanged();
			}
		}

		public Guid? MemberFilterId
		{
			get => Entity.MemberFilterId;

			set
			{
				if (Equals(Entity.MemberFilterId, value))
					return;

				Entity.MemberFilterId = value;
				OnPropertyChanged();
			}
		}


		[Required]
		public DateTime StartDateTime
		{
			get => Entity.StartDateTime;

			set
			{
				if (Equals(Entity.StartDateTime, value))
					return;

				// Keeps only the date part, e.g. a value at 10:30 becomes midnight of that day.
				Entity.StartDateTime = new DateTime(value.Year, value.Month, value.Day);
				OnPropertyChanged();
			}
		}


		public int GiftId
		{
			get => Entity.GiftId;

			set
			{
				if (Equals(Entity.GiftId, value))
					return;

				Entity.GiftId = value;
				OnPropertyChanged();
			}
		}

        public int GiftQuotaCalculatingType
        {
			get => Entity.GiftQuotaCalculatingType;

            set
            {
				if (Equals(Entity.GiftQuotaCalculatingType, value))
					return;

				Entity.GiftQuotaCalculatingType = value;
				OnPropertyChanged();
			}
        }

        public bool AreSelectedGiftsIncluded
        {
            get => Entity.AreSelectedGiftsIncluded;
            set
            {
                if (Equals(Entity.AreSelectedGiftsIncluded, value))
                    return;

                Entity.AreSelectedGiftsIncluded = value;
                OnPropertyChanged();
            }
        }
    }
}
