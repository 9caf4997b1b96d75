/*
 * Provides the settings tab for the automatic report. The constructor schedules an asynchronous
 * load of member filter options and binds GeneralExcelReportSettingsModel only once that load has
 * been attempted. Saving goes through ISavable: OnSaveClick calls OnClickAutomaticReportSettings.
 * That method rejects input with validation errors, then checks each address in the mail list. It
 * sends only the five schedule fields to the mall update service and shows either a success
 * animation or an error alert.
 */
namespace Apollo.Windows.Main.Screens.Reports.ExcelReport.Sheets
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Mail;
    using System.Net.NetworkInformation;
    using Apollo.NavigationBases;
    using Apollo.User_Controls;
    using ApolloServiceProxy;
    using ExcelReport;
    using LocalizationService;
    using Models;
    using MallAutomaticReportModel = Models.Mall;

    /// <summary>
    /// Interaction logic for GeneralExcelReportSettingsSheet.xaml
    /// </summary>
    public partial class GeneralExcelReportSettingsSheet : Sheet, ISavable
    {

        #region Fields

        private readonly GeneralExcelReportSettingsModel _generalExcelReportSettingsModel;

        #endregion Fields


        #region Constructors

        public GeneralExcelReportSettingsSheet()
        {
            SheetName = Globalization.Translate("AutomaticReport");
            SheetId = Constants.TabIdentifierGeneralExcelReportSettings;
            IsClosable = false;
            InitializeComponent();
            _generalExcelReportSettingsModel = new GeneralExcelReportSettingsModel();

            // BeginInvoke defers the load until after construction. DataContext is assigned after
            // the await even when the request fails, in which case MemberFilters stays unset.
            Dispatcher!.BeginInvoke(new Action(async () =>
            {
                var result = await ApolloServiceProxy.MemberFilter.GetList();
                if (result.IsSuccessStatusCode)
                {
                    // The first entry is a prompt with a null key, giving a "none" choice. Items
                    // added afterwards raise no new notification, which is harmless because
                    // DataContext is bound only after the list is complete.
                    _generalExcelReportSettingsModel.MemberFilters = new List<Tuple<string, string?>> { new(Globalization.Translate("PleaseChoose"), null) };
                    // Only member filters marked IsReady are offered.
                    foreach (var mf in result.Result.Where(x => x.IsReady))
                        _generalExcelReportSettingsModel.MemberFilters.Add(new(mf.Name, mf.Guid));
                }
                DataContext = _generalExcelReportSettingsModel;
            }));
        }

        #endregion Constructors


        #region Methods

        async void OnClickAutomaticReportSettings()
        {
            // HasErrors comes from the validation base. Any field error stops the save here with a
            // warning.
            if (_generalExcelReportSettingsModel.HasErrors)
            {
                AlertManager.ShowAlert(151, Globalization.Translate("Warning"), $"{Globalization.Translate("MissingOrIncorrectData")}\r\n{Globalization.Translate("FieldValidError")}", Globalization.Translate("Ok"), _ => { });
                return;
            }

            var eMails = _generalExcelReportSettingsModel?.AutoReportMailList?.Split((",;:*|/+# " + Environment.NewLine).ToCharArray(), StringSplitOptions.RemoveEmptyEntries) ?? new[] { "" };
            var mailFormatError = new List<string>();
            foreach (var email in eMails)
            {
                // The MailAddress constructor serves only as a format check. If it throws, the
                // entry is collected as invalid.
                try { _ = new MailAddress(email); }
                catch { mailFormatError.Add(email); }
            }
            if (mailFormatError.Any())
                AlertManager.ShowAlert(293, Globalization.Translate("Error"),
                            $"{Globalization.Translate("UnableToProcess")}{Environment.NewLine}{Environment.NewLine}{Globalization.Translate("EMailValidationError")}{Environment.NewLine}{Environment.NewLine}{string.Join(Environment.NewLine, mailFormatError)}",
                            Globalization.Translate("Ok"), _ => { });
            else
            {
                // Only these five fields are sent, keyed by the Mall model's property names. The
                // mail list goes as typed, not in split form.
                var updatedProps = new Dictionary<string, object?>
                {
                    { nameof(MallAutomaticReportModel.AutoReportMailList), _generalExcelReportSettingsModel.AutoReportMailList },
                    { nameof(MallAutomaticReportModel.AutoReportHour),  _generalExcelReportSettingsModel.AutoReportHour },
                    { nameof(MallAutomaticReportModel.AutoReportMinute),  _generalExcelReportSettingsModel.AutoReportMinute },
                    { nameof(MallAutomaticReportModel.AutoReportIsActive),  _generalExcelReportSettingsModel.AutoReportIsActive },
                    { nameof(MallAutomaticReportModel.AutoReportMemberFilterId),  _generalExcelReportSettingsModel.AutoReportMemberFilterId }
                };
                // The update relies on CurrentMallInfo being set.
                var result = await ApolloServiceProxy.Mall.Update(State.CurrentMallInfo!.Code, updatedProps);
                if (result.IsSuccessStatusCode)
                    App.GetMainWindow().ShowSaveSuccessAnimation();
                else
                    AlertManager.ShowAlert(0, Globalization.Translate("Error"), $"{Globalization.Translate("UnableToProcess")}", Globalization.Translate("Close"), _ =>
                    {
                    });
            }
        }

        #endregion Methods
        /// <summary>
        /// The IconText of the sheet we are calling the save function from.
        /// </summary>
        public string IconText
        {
            // Always returns the save label; assignments are ignored.
            get => PublicBase.ActionButtonTextSave;
            set { }
        }

        /// <summary>
        /// The function that is run when the save icon is clicked.
        /// </summary>
        public void OnSaveClick()
        {
            // Called without awaiting, so the save click returns before validation or the update
            // request completes.
            OnClickAutomaticReportSettings();
        }
    }
}
