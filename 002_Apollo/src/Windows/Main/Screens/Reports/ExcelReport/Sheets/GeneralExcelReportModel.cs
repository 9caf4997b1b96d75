/*
 * Holds the inputs for the on-demand general Excel report: a date range, a recipient address
 * string, the chosen member filter and campaign, and the option lists those choices come from.
 * Dates are normalized to whole days, with the start at 00:00:00 and the end at 23:59:59.
 * InitGeneralExcelReportModel sets the defaults; the constructor calls it, and the sheet calls it
 * again to reset the form after a request.
 */
namespace Apollo.Windows.Main.Screens.Reports.ExcelReport.Sheets
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Apollo.Observables;

    /// <summary>
    /// The model class for the general excel report.
    /// </summary>
    public sealed class GeneralExcelReportModel : ValidatableObservable
    {

        #region Fields
        private DateTime? _endDate;
        private string _recipientEMails;
        private DateTime? _startDate;
        private List<Tuple<string, string?>>? _memberFilters;
        private Guid? _selectedMemberFilter;
        private List<ObservableCampaign>? _campaigns;
        private int? _selectedCampaignId;
        #endregion Fields

        #region Constructors

        public GeneralExcelReportModel()
        {
            InitGeneralExcelReportModel();
        }

        #endregion Constructors


        #region Properties

        /// <summary>
        /// Report end date
        /// </summary>
        [Required]
        public DateTime? EndDate
        {
            get => _endDate;
            set
            {
                // Moves the end bound to 23:59:59 of the chosen day, so a one-day range includes
                // that whole day.
                _endDate = value == null ? null : new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 23, 59, 59);
                OnPropertyChanged(nameof(EndDate));
            }
        }

        /// <summary>
        /// The e-mails that the report will be sent to.
        /// </summary>
        [Required]
        public string RecipientEMails
        {
            get => _recipientEMails;
            set
            {
                // Holds the raw text as typed; the sheet splits it on separators and validates
                // each address before sending.
                _recipientEMails = value;
                OnPropertyChanged(nameof(RecipientEMails));
            }
        }

        /// <summary>
        /// Report start date.
        /// </summary>
        [Required]
        public DateTime? StartDate
        {
            get => _startDate;
            set
            {
                // Moves the start bound to midnight of the chosen day.
                _startDate = value == null ? null : new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 0, 0, 0);
                OnPropertyChanged(nameof(StartDate));
            }
        }

        /// <summary>
        /// Pairs of display text and key. The sheet puts a prompt paired with a null key first,
        /// followed by the ready member filters.
        /// </summary>
        public List<Tuple<string, string?>> MemberFilters
        {
            get => _memberFilters;
            set
            {
                _memberFilters = value;
                OnPropertyChanged(nameof(MemberFilters));
            }
        }

        public Guid? SelectedMemberFilter
        {
            get => _selectedMemberFilter;
            set
            {
                _selectedMemberFilter = value;
                OnPropertyChanged(nameof(SelectedMemberFilter));
            }
        }

        public List<ObservableCampaign>? Campaigns
        {
            get => _campaigns;
            set
            {
                _campaigns = value;
                OnPropertyChanged(nameof(Campaigns));
            }
        }

        public int? SelectedCampaignId
        {
            get => _selectedCampaignId;
            set
            {
                _selectedCampaignId = value;
                OnPropertyChanged(nameof(SelectedCampaignId));
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Reset to a single-day range. Both dates are set to today, which the setters turn into
        /// 00:00:00 through 23:59:59. Member filter and campaign selections are left untouched.
        /// </summary>
        public void InitGeneralExcelReportModel()
        {
            StartDate = DateTime.Today;
            EndDate = DateTime.Today;
            // Defaults the recipient to the signed-in user's address. This assumes
            // CurrentUserTokenInfo is already set.
            RecipientEMails = State.CurrentUserTokenInfo!.Email;
        }



        #endregion Methods


    }
}
