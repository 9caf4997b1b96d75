/*
 * Wraps a GiftQuotaGift entity, exposing GiftId, QuotaGiftId and its creation fields as bindable
 * properties that notify only on real changes. Each id is set on its own; writing one never
 * touches the other.
 */
using System;
using Models;

namespace Apollo.Observables
{
	public class ObservableGiftQuotaGift : Observable<GiftQuotaGift>
	{
		public ObservableGiftQuotaGift(GiftQuotaGift entity) : base(entity)
		{
		}

		public string CreatedBy
		{
			get => Entity.CreatedBy;
			set
			{
				if (Equals(Entity.CreatedBy, value))
					return;

				Entity.CreatedBy = value;

				OnPropertyChanged(nameof(CreatedBy));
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

				OnPropertyChanged(nameof(CreatedDateTime));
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

				OnPropertyChanged(nameof(GiftId));
			}
		}
		
		public int QuotaGiftId
		{
			get => Entity.QuotaGiftId;
			set
			{
				if (Equals(Entity.QuotaGiftId, value))
					return;

				Entity.QuotaGiftId = value;

				OnPropertyChanged(nameof(QuotaGiftId));
			}
		}
	}
}
