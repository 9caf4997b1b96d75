/*
 * Wraps a GiftStockMovement entity for binding; each setter writes through to the entity and
 * raises a change notification only when the value differs.
 */
using System;
using Models;

namespace Apollo.Observables
{
	public class ObservableGiftStockMovement : Observable<GiftStockMovement>
	{
		public ObservableGiftStockMovement(GiftStockMovement entity) : base(entity)
		{
		}

		/// <summary>
		/// No range check is made here, so zero or negative counts are stored as given.
		/// </summary>
		public int Count
		{
			get => Entity.Count;
			set
			{
				if (Equals(Entity.Count, value))
					return;

				Entity.Count = value;

				OnPropertyChanged(nameof(Count));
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

		/// <summary>
		/// The Guid is compared by value, so assigning an equal Guid raises no notification; no new
		/// Guid is generated here.
		/// </summary>
		public Guid Id
		{
			get => Entity.Id;
			set
			{
				if (Equals(Entity.Id, value))
					return;

				Entity.Id = value;

				OnPropertyChanged(nameof(Id));
			}
		}
	}
}
