/*
 * Provides the on-demand general Excel report tab. The constructor focuses the start date box and
 * schedules loading of member filter and campaign options, with DataContext bound only after both
 * requests finish. Sending goes through ISavable: OnSaveClick calls OnClickSendReport. That method
 * checks validation errors, then each recipient address, then the date order, and stops at the
 * first failure with an alert. It calls Report.GlobalExcelReport under a loading overlay, then
 * resets the form when the request is accepted or a matching job already exists.
 */
namespace Apollo.Windows.Main.Screens.Reports.ExcelReport.Sheets
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Mail;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Windows;
    using System.Windows.Input;
    using Apollo.NavigationBases;
    using Apollo.Observables;
    using Apollo.User_Controls;
    using ApolloServiceProxy;
    using ExcelReport;
    using LocalizationService;
    using Models;

    /// <summary>
    /// Interaction logic for GeneralExcelReportSheet.xaml
    /// </summary>
    public partial class GeneralExcelReportSheet : Sheet, ISavable
    {

        #region Fields

        private readonly GeneralExcelReportModel _generalExcelReportModel;

        #endregion Fields

        #region Constructors

        public GeneralExcelReportSheet()
        {
            SheetName = Globalization.Translate("WantNow");
            SheetId = Constants.TabIdentifierGeneralExcelReport;
            IsClosable = false;
            InitializeComponent();
            _generalExcelReportModel = new GeneralExcelReportModel();

            // The two requests run one after the other inside the deferred callback. DataContext
            // is set even if either request fails.
            Dispatcher!.BeginInvoke(new Action(async () =>
            {
                var result = await ApolloServiceProxy.MemberFilter.GetList();
                if (result.IsSuccessStatusCode)
                {
                    // A prompt with a null key comes first, followed by member filters marked
                    // IsReady.
                    _generalExcelReportModel.MemberFilters = new List<Tuple<string, string?>> { new(Globalization.Translate("PleaseChoose"), null) };
                    _generalExcelReportModel.MemberFilters.AddRange(result.Result.Where(x => x.IsReady).Select(x => new Tuple<string, string?>(x.Name, x.Guid)));
                }

                var campaigns = await ApolloServiceProxy.Campaign.GetList();
                if (campaigns.IsSuccessStatusCode)
                    _generalExcelReportModel.Campaigns = new List<ObservableCampaign>(campaigns.Result.Where(x => !x.DontShowOnReport).Select(x => new ObservableCampaign(x)));
                DataContext = _generalExcelReportModel;
            }));

            // Runs during construction, before the deferred loading callback.
            Keyboard.Focus((UIElement)MaterialBoxStartDate.Content);
        }

        #endregion Constructors

        #region Methods

        async void OnClickSendReport()
        {
            if (_generalExcelReportModel.HasErrors)
            {
                AlertManager.ShowAlert(151, Globalization.Translate("Warning"),
                    $"{Globalization.Translate("MissingOrIncorrectData")}\r\n{Globalization.Translate("FieldValidError")}",
                    Globalization.Translate("Ok"), _ => { });
                return;
            }

            var eMails = _generalExcelReportModel.RecipientEMails.Split((",;:*|/+# " + Environment.NewLine).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            var mailFormatError = new List<string>();
            foreach (var email in eMails)
            {
                // An address that MailAddress cannot parse is collected and listed in the error
                // alert.
                try { _ = new MailAddress(email); }
                catch { mailFormatError.Add(email); }
            }

            if (mailFormatError.Any())
            {
                AlertManager.ShowAlert(293, Globalization.Translate("Error"),
                    $"{Globalization.Translate("UnableToProcess")}{Environment.NewLine}{Environment.NewLine}{Globalization.Translate("EMailValidationError")}{Environment.NewLine}{Environment.NewLine}{string.Join(Environment.NewLine, mailFormatError)}",
                    Globalization.Translate("Ok"), _ => { });
                return;
            }

            // Lifted comparison on nullable dates: the result is false when either date is null,
            // so a missing date passes this check and falls back to fixed wide bounds below.
            if (_generalExcelReportModel.StartDate > _generalExcelReportModel.EndDate)
            {
                AlertManager.ShowAlert(153, Globalization.Translate("Warning"),
                    Globalization.Translate("GreatStartDateError"),
                    Globalization.Translate("Ok"), _ => { });
                return;
            }

            // The overlay is shown before the try block, and the finally clause hides it even if
            // the request throws.
            App.GetMainWindow().ShowLoading();
            try { 
            // The raw recipient string is sent, not the split list. Null dates are replaced by
            // fixed far-past and far-future bounds.
            var result = await Report.GlobalExcelReport(_generalExcelReportModel.StartDate ?? new DateTime(2000, 1, 1),
                _generalExcelReportModel.EndDate ?? new DateTime(2100, 1, 1),
                _generalExcelReportModel.RecipientEMails, _generalExcelReportModel.SelectedMemberFilter, _generalExcelReportModel.SelectedCampaignId);
            
            // Accepted means the report job was queued. Closing the alert resets the form to its
            // defaults and refocuses the start date.
            if (result.StatusCode == HttpStatusCode.Accepted)
            {
                AlertManager.ShowAlert(119, Globalization.Translate("Information"), Globalization.Translate("ActionWasTaken"), Globalization.Translate("Close"), _ =>
                {
                    _generalExcelReportModel.InitGeneralExcelReportModel();
                    Keyboard.Focus((UIElement)MaterialBoxStartDate.Content);
                });
            }
            else if (result.StatusCode == HttpStatusCode.AlreadyReported)
            {
                // AlreadyReported means a matching job is already in progress. The form is reset
                // the same way as on success.
                AlertManager.ShowAlert(119, Globalization.Translate("Information"), Globalization.Translate("ProgressAlreadyExists"), Globalization.Translate("Close"), _ =>
                {
                    _generalExcelReportModel.InitGeneralExcelReportModel();
                    Keyboard.Focus((UIElement)MaterialBoxStartDate.Content);
                });
            }
            else
            {
                // Any other status keeps the inputs, so the user can correct the addresses and
                // retry.
                AlertManager.ShowAlert(0, Globalization.Translate("Error"), $"{Globalization.Translate("UnableToProcess")} {Globalization.Translate("CheckMailAddresses")}", Globalization.Translate("Close"), _ =>
                {
                });
            }
            }
            finally
            {
                App.GetMainWindow().HideLoading();
            }
        }

        #endregion Methods

        /// <summary>
        /// The IconText of the sheet we are calling the save function from.
        /// </summary>
        public string IconText
        {
            // Shows the chart label on the shared action button; assignments are ignored.
            get => PublicBase.ActionButtonTextChart;
            set { }
        }

        /// <summary>
        /// The function that is run when the save icon is clicked.
        /// </summary>
        public void OnSaveClick()
        {
            // Called without awaiting, so the button click returns while the report request is
            // still running.
            OnClickSendReport();
        }
    }
}
