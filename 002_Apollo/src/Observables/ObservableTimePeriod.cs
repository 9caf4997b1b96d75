/*
 * Wraps a TimePeriod model, adding no properties beyond the base.
 */
namespace Apollo.Observables
{
    public class ObservableTimePeriod : Observable<Models.TimePeriod>
    {
        public ObservableTimePeriod(Models.TimePeriod entity) : base(entity)
        {
        }
    }
}
