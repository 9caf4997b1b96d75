/*
 * Wraps an Education entity in the Observable base and adds no properties.
 */
using Models;
using Apollo.Properties;

namespace Apollo.Observables
{
    public class ObservableEducation : Observable<Education>
    {
        public ObservableEducation(Education entity)
            : base(entity)
        {
        }
    }
}
