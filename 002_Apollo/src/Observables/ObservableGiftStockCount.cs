/*
 * Wraps a GiftStockCount entity with three bindable counts. The setters are independent: writing
 * GivenCount does not recompute RemainingCount or StockCount, so a caller that changes one must
 * set the others itself to keep them consistent.
 */
using Models;

namespace Apollo.Observables
{
	public class ObservableGiftStockCount : Observable<GiftStockCount>
	{
		public ObservableGiftStockCount(GiftStockCount entity) : base(entity)
		{
		}

		public int GivenCount
		{
			get => Entity.GivenCount;
			set
			{
				if (Equals(Entity.GivenCount, value))
					return;

				Entity.GivenCount = value;

				OnPropertyChanged(nameof(GivenCount));
			}
		}

		public int RemainingCount
		{
			get => Entity.RemainingCount;
			set
			{
				if (Equals(Entity.RemainingCount, value))
					return;

				Entity.RemainingCount = value;

				OnPropertyChanged(nameof(RemainingCount));
			}
		}

		public int StockCount
		{
			get => Entity.StockCount;
			set
			{
				if (Equals(Entity.StockCount, value))
					return;

				Entity.StockCount = value;

				OnPropertyChanged(nameof(StockCount));
			}
		}
	}
}
