/*
 * Wraps a CampaignType entity in the Observable base and adds no members of its own.
 */
using Models;

namespace Apollo.Observables
{
    public class ObservableCampaignType
        : Observable<CampaignType>
    {
        #region Constructors

        public ObservableCampaignType(CampaignType entity)
            : base(entity)
        {
        }

        #endregion
    }
}
