/*
 * Collects points and a description for a manual point award and submits it for the page's member
 * and currently selected campaign.
 */
using Apollo.Observables;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public class MemberManualGainModel : ValidatableObservable
    {
        #region Private Fields

        private readonly MemberPageModel _parentModel;
        private string _description;
        private decimal? _points;

        #endregion Private Fields

        #region Public Constructors

        public MemberManualGainModel(MemberPageModel parentModel)
        {
            _parentModel = parentModel;
        }

        #endregion Public Constructors

        #region Public Properties

        [MaxLength(150)]
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        [Required]
        public decimal? Points
        {
            get => _points;
            set
            {
                _points = value;
                OnPropertyChanged(nameof(Points));
            }
        }

        #endregion Public Properties

        #region Public Methods

        public async Task<bool> GiveManualGain()
        {
            // A null Points becomes 0 here, and the parent must have both Member and
            // SelectedCampaignPoint set, since their values are read directly; the validation
            // attributes are not checked in this method.
            var observableManualGain = new ObservableManualGain(new Models.ManualGain
            {
                Points = Points.GetValueOrDefault(),
                Description = Description,
                MallCode = _parentModel.Member.MallCode,
                MobilePhone = _parentModel.Member.MobilePhone,
                CampaignId = _parentModel.SelectedCampaignPoint.CampaignId
            });

            var result = await ApolloServiceProxy.ManualGain.Create(observableManualGain.Entity);

            // Points is cleared whatever the outcome, so after a failed call the user must enter
            // the amount again, while Description is kept.
            Points = null;

            return result.IsSuccessStatusCode;
        }

        #endregion Public Methods
    }
}
