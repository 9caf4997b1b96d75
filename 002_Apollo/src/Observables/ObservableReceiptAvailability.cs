/*
 * Wraps a ReceiptAvailability, adding nothing beyond what Observable provides.
 */
namespace Apollo.Observables
{
    using Models;

    public class ObservableReceiptAvailability : Observable<ReceiptAvailability>
    {
        public ObservableReceiptAvailability(ReceiptAvailability entity) : base(entity) { }

    }
}
