/*
 * Wraps a PointQuota entity so a bound view can edit it. Each property reads straight from the
 * wrapped entity. Its setter writes the value back and calls OnPropertyChanged, but returns early
 * when the new value equals the stored one, so listeners hear only of real changes. No state is
 * kept here beyond the entity held by the base Observable. Id, Value and Period go through the
 * same entity viewed as PointQuotaSummary, and the DataAnnotations attributes mark which fields
 * are required or bounded for validation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Models;

namespace Apollo.Observables
{
	public sealed class ObservablePointQuota : Observable<PointQuota>
	{
		public ObservablePointQuota(PointQuota entity) : base(entity)
		{
		}

		public bool IsActive
		{
			get => Entity.IsActive;

			set
			{
				// Every setter below repeats this guard; without it, assigning the value already
				// stored would raise a change notification for a value that did not change.
				if (value == Entity.IsActive)
					return;

				Entity.IsActive = value;
				OnPropertyChanged();
			}
		}


		public int CampaignId
		{
			get => Entity.CampaignId;

			set
			{
				if (value == Entity.CampaignId)
					return;

				Entity.CampaignId = value;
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

		public string Comments
		{
			get => Entity.Comments;

			set
			{
				if (value == Entity.Comments)
					return;

				Entity.Comments = value;
				OnPropertyChanged();
			}
		}

		public DateTime StartDate
		{
			get => Entity.StartDate;

			set
			{
				if (value == Entity.StartDate)
					return;

				Entity.StartDate = value;
				OnPropertyChanged();
			}
		}

		public DateTime EndDate
		{
			get => Entity.EndDate;

			set
			{
				if (value == Entity.EndDate)
					return;

				Entity.EndDate = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Nullable hours: the lifted == treats two nulls as equal, so clearing an already empty
		/// hour raises no notification, while null against a number counts as a change.
		/// </summary>
		public int? DayStartHour
		{
			get => Entity.DayStartHour;

			set
			{
				if (value == Entity.DayStartHour)
					return;

				Entity.DayStartHour = value;
				OnPropertyChanged();
			}
		}

		public int? DayEndHour
		{
			get => Entity.DayEndHour;

			set
			{
				if (value == Entity.DayEndHour)
					return;

				Entity.DayEndHour = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// The seven weekday flags are separate booleans, each stored and notified on its own.
		/// </summary>
		public bool IsValidOnMonday
		{
			get => Entity.IsValidOnMonday;

			set
			{
				if (value == Entity.IsValidOnMonday)
					return;

				Entity.IsValidOnMonday = value;
				OnPropertyChanged();
			}
		}

		public bool IsValidOnTuesday
		{
			get => Entity.IsValidOnTuesday;

			set
			{
				if (value == Entity.IsValidOnTuesday)
					return;

				Entity.IsValidOnTuesday = value;
				OnPropertyChanged();
			}
		}

		public bool IsValidOnWednesday
		{
			get => Entity.IsValidOnWednesday;

			set
			{
				if (value == Entity.IsValidOnWednesday)
					return;

				Entity.IsValidOnWednesday = value;
				OnPropertyChanged();
			}
		}

		public bool IsValidOnThursday
		{
			get => Entity.IsValidOnThursday;

			set
			{
				if (value == Entity.IsValidOnThursday)
					return;

				Entity.IsValidOnThursday = value;
				OnPropertyChanged();
			}
		}

		public bool IsValidOnFriday
		{
			get => Entity.IsValidOnFriday;

			set
			{
				if (value == Entity.IsValidOnFriday)
					return;

				Entity.IsValidOnFriday = value;
				OnPropertyChanged();
			}
		}

		public bool IsValidOnSaturday
		{
			get => Entity.IsValidOnSaturday;

			set
			{
				if (value == Entity.IsValidOnSaturday)
					return;

				Entity.IsValidOnSaturday = value;
				OnPropertyChanged();
			}
		}

		public bool IsValidOnSunday
		{
			get => Entity.IsValidOnSunday;

			set
			{
				if (value == Entity.IsValidOnSunday)
					return;

				Entity.IsValidOnSunday = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Only the flag is held here; the selected shops themselves are not part of this wrapper.
		/// </summary>
		public bool AreSelectedShopsIncluded
		{
			get => Entity.AreSelectedShopsIncluded;

			set
			{
				if (value == Entity.AreSelectedShopsIncluded)
					return;

				Entity.AreSelectedShopsIncluded = value;
				OnPropertyChanged();
			}
		}

		public bool AreSelectedQrCodesIncluded
		{
			get => Entity.AreSelectedQrCodesIncluded;

			set
			{
				if (value == Entity.AreSelectedQrCodesIncluded)
					return;

				Entity.AreSelectedQrCodesIncluded = value;
				OnPropertyChanged();
			}
		}

		public string CreatedBy
		{
			get => Entity.CreatedBy;

			set
			{
				if (value == Entity.CreatedBy)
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
				if (value == Entity.CreatedDateTime)
					return;

				Entity.CreatedDateTime = value;
				OnPropertyChanged();
			}
		}

		public string UpdatedBy
		{
			get => Entity.UpdatedBy;

			set
			{
				if (value == Entity.UpdatedBy)
					return;

				Entity.UpdatedBy = value;
				OnPropertyChanged();
			}
		}

		public DateTime? UpdatedDateTime
		{
			get => Entity.UpdatedDateTime;

			set
			{
				if (value == Entity.UpdatedDateTime)
					return;

				Entity.UpdatedDateTime = value;
				OnPropertyChanged();
			}
		}

		public Guid? MemberFilterId
		{
			get => Entity.MemberFilterId;

			set
			{
				if (value == Entity.MemberFilterId)
					return;

				Entity.MemberFilterId = value;
				OnPropertyChanged();
			}
		}



		/// <summary>
		/// Id, Value and Period require the wrapped entity to be a PointQuotaSummary at runtime;
		/// otherwise each cast throws InvalidCastException.
		/// </summary>
		public new int Id
		{
			get => ((PointQuotaSummary)Entity).Id;

			set
			{
				if (Equals(((PointQuotaSummary)Entity).Id, value))
					return;

				((PointQuotaSummary)Entity).Id = value;
				OnPropertyChanged();
			}
		}


		/// <summary>
		/// The Range is declared in doubles up to 999999.9999 while the property is int, so the
		/// values that can actually pass are 0 through 999999. If the summary's Value holds a
		/// non-integer type, the (int) cast in the getter drops any fractional part toward zero.
		/// </summary>
		[Required, Range(0d, 999999.9999d)]
		public new int Value
		{
			get => (int)((PointQuotaSummary)Entity).Value;

			set
			{
				if (value == ((PointQuotaSummary)Entity).Value)
					return;

				((PointQuotaSummary)Entity).Value = value;
				OnPropertyChanged();
			}
		}


		[Required]
		public new int Period
		{
			get => ((PointQuotaSummary)Entity).Period;

			set
			{
				if (value == ((PointQuotaSummary)Entity).Period)
					return;

				((PointQuotaSummary)Entity).Period = value;
				OnPropertyChanged();
			}
		}


		public bool ForOneReceiptOnly
		{
			get => Entity.ForOneReceiptOnly;

			set
			{
				if (value == Entity.ForOneReceiptOnly)
					return;

                Entity.ForOneReceiptOnly = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// The getter builds a fresh ObservableList over Entity.Tags on every read, so two reads
		/// give two different list objects. Whether the early return fires depends on how
		/// ObservableList defines Equals. The setter stores a new List copied from the incoming
		/// items by ToList, which throws ArgumentNullException for a null value.
		/// </summary>
		public ObservableList<Tag> Tags
		{
			get => new ObservableList<Tag>(Entity.Tags);

			set
			{
				if (Equals(new ObservableList<Tag>(Entity.Tags), value))
					return;

				Entity.Tags = value.ToList();
				OnPropertyChanged();
			}
		}

	}
}
