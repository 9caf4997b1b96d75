/*
 * Wraps a MinimumReasonType entity in the Observable base without adding any properties.
 */
using Apollo.Annotations;
using Models;

namespace Apollo.Observables {
    public class ObservableMinimumReasonType : Observable<Models.MinimumReasonType> {
        public ObservableMinimumReasonType(MinimumReasonType entity) : base(entity) { }
    }
}
