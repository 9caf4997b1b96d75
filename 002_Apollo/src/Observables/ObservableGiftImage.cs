/*
 * Wraps a GiftImage entity for binding: each property reads from the entity and, when a different
 * value is written, stores it and raises a change notification. The audit fields are ordinary
 * settable properties; nothing here fills CreatedBy, CreatedDateTime, UpdatedBy or
 * UpdatedDateTime, so callers set them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Models;

namespace Apollo.Observables
{
	public class ObservableGiftImage : Observable<GiftImage>
	{
		public ObservableGiftImage(GiftImage entity) : base(entity)
		{
		}

		public int Id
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

		/// <summary>
		/// Required cannot fail on a non-nullable int, so a GiftId of 0 still passes this
		/// annotation.
		/// </summary>
		[Required]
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

		public int VisualId
		{
			get => Entity.VisualId;
			set
			{
				if (Equals(Entity.VisualId, value))
					return;

				Entity.VisualId = value;

				OnPropertyChanged(nameof(VisualId));
			}
		}

		public string Title
		{
			get => Entity.Title;
			set
			{
				if (Equals(Entity.Title, value))
					return;

				Entity.Title = value;

				OnPropertyChanged(nameof(Title));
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

		public string UpdatedBy
		{
			get => Entity.UpdatedBy;
			set
			{
				if (Equals(Entity.UpdatedBy, value))
					return;

				Entity.UpdatedBy = value;

				OnPropertyChanged(nameof(UpdatedBy));
			}
		}

		/// <summary>
		/// Nullable, unlike CreatedDateTime, so null can be stored; writing null over a stored null
		/// raises no notification.
		/// </summary>
		public DateTime? UpdatedDateTime
		{
			get => Entity.UpdatedDateTime;
			set
			{
				if (Equals(Entity.UpdatedDateTime, value))
					return;

				Entity.UpdatedDateTime = value;

				OnPropertyChanged(nameof(UpdatedDateTime));
			}
		}
	}
}
