/*
 * Wraps a GiftCustomSerialNumber entity for binding, passing CouponNumber, CustomSerialNumber and
 * GiftId through to it and raising a change notification only when a written value differs from
 * the stored one.
 */
using System.ComponentModel.DataAnnotations;
using Models;

namespace Apollo.Observables
{
	public class ObservableGiftCustomSerialNumber : Observable<GiftCustomSerialNumber>
	{
		public ObservableGiftCustomSerialNumber(GiftCustomSerialNumber entity) : base(entity)
		{
		}

		public int? CouponNumber
		{
			get => Entity.CouponNumber;
			set
			{
				if (Equals(Entity.CouponNumber, value))
					return;

				Entity.CouponNumber = value;

				OnPropertyChanged(nameof(CouponNumber));
			}
		}

		[Required]
		public string CustomSerialNumber
		{
			get => Entity.CustomSerialNumber;
			set
			{
				if (Equals(Entity.CustomSerialNumber, value))
					return;

				Entity.CustomSerialNumber = value;

				OnPropertyChanged(nameof(CustomSerialNumber));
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
	}
}
