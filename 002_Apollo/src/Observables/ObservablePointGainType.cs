/*
 * Wraps a PointGainType entity in the Observable base without adding any properties.
 */
using Apollo.Annotations;
using Models;

namespace Apollo.Observables {
    public class ObservablePointGainType : Observable<Models.PointGainType> {
        public ObservablePointGainType(PointGainType entity) : base(entity) { }
    }
}
