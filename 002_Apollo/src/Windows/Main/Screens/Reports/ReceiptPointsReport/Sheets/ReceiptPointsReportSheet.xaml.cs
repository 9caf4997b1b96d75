/*
 * Drives the receipt points report: a bindable model holds the filters (date range, campaign,
 * phone list), paging position and the current page of rows, and a sheet uses it to query the
 * server. Each time the sheet gains focus it loads the points and gift campaigns and binds a fresh
 * model. Save runs a paged on-screen query through that model. Two extra actions ask for recipient
 * e-mails and then request either a receipt points or a member points Excel report by mail. The
 * model field is shared by all these paths and stays null until campaign loading succeeds, so the
 * actions depend on that load having finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using LocalizationService;
using Models;

namespace Apollo.Windows.Main.Screens.Reports.ReceiptPointsReport.Sheets
{
    /// <summary>
    /// Filter and paging state bound to the sheet; the date setters normalise times so the range
    /// always covers whole days.
    /// </summary>
    public sealed class ReportReceiptPointsModel : ValidatableObservable
    {
        private DateTime _endDate;
        private DateTime _startDate;
        private int _selectedCampaignId;
        private ObservableCollection<ObservableCampaign> _campaigns;
        private ObservablePagedCollection<ObservableReportReceiptPoints> _reportReceiptPointses;
        private int _skip;
        private int _take;
        private string _mobilePhones;

        /// <summary>
        /// Default range runs from one month before today to the same day next month; EndDate's own
        /// arithmetic reaches 23:59:59 of that day, which its setter then keeps.
        /// </summary>
        public ReportReceiptPointsModel()
        {
            StartDate = DateTime.Today.AddMonths(-1);
            EndDate = DateTime.Today.AddMonths(1).AddDays(1).AddSeconds(-1);
        }

        [Required]
        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                // The time is forced to 23:59:59 so the last chosen day is included in full,
                // whatever time the picker supplies.
                _endDate = new DateTime(value.Year, value.Month, value.Day, 23, 59, 59);
                OnPropertyChanged("EndDate");
            }
        }

        [Required]
        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                // The time is forced to midnight so the first chosen day is included in full.
                _startDate = new DateTime(value.Year, value.Month, value.Day, 0, 0, 0);
                OnPropertyChanged("StartDate");
            }
        }

        public string MobilePhones
        {
            get => _mobilePhones;
            set
            {
                // Keeps only digits, whitespace, commas and semicolons, then strips leading zeros
                // from the whole string only. For example "0532-111 22,0544" becomes "532111
                // 22,0544": the dash goes, the first zero goes, and the zero after the comma
                // stays. The value must not be null, since Where throws on a null source.
                var cleanedField = new string(value.Where(x => char.IsDigit(x) || char.IsWhiteSpace(x) || x.Equals(',') || x.Equals(';')).ToArray()).TrimStart('0');

                _mobilePhones = cleanedField;
                OnPropertyChanged("MobilePhones");
            }
        }

        /// <summary>
        /// Offset of the current page; the query sets it to 0 and the paging commands copy it from
        /// the paged collection.
        /// </summary>
        public int Skip
        {
            get => _skip;
            set
            {
                _skip = value;
                OnPropertyChanged("Skip");
            }
        }

        /// <summary>
        /// Page size; the query sets it to 20 before fetching the first page.
        /// </summary>
        public int Take
        {
            get => _take;
            set
            {
                _take = value;
                OnPropertyChanged("Take");
            }
        } 

        /// <summary>
        /// Zero means no campaign chosen, and both Excel actions and the send path refuse to
        /// proceed on it.
        /// </summary>
        public int SelectedCampaignId
        {
            get => _selectedCampaignId;
            set
            {
                _selectedCampaignId = value;
                OnPropertyChanged("SelectedCampaignId");
            }
        }

        public ObservableCollection<ObservableCampaign> Campaigns
        {
            get => _campaigns;
            set
            {
                _campaigns = value;
                OnPropertyChanged("Campaigns");
            }
        }

        public ObservablePagedCollection<ObservableReportReceiptPoints> ReportReceiptPointses
        {
            get => _reportReceiptPointses;
            set
            {
                _reportReceiptPointses = value;
                OnPropertyChanged("ReportReceiptPointses");
            }
        }
    }

    public partial class ReportReceiptPointsSheet : ISavable
    {
        /// <summary>
        /// Null until DataInitializer finds at least one campaign; the actions and queries
        /// dereference it without checking.
        /// </summary>
        private ReportReceiptPointsModel _reportReceiptPointsModel;

        public ReportReceiptPointsSheet()
        {
            SheetName = LocalizationService.Globalization.Translate("ReceiptPointsReport");
            SheetId = Constants.TabIdentifierReportReceiptPoints;
            IsClosable = false;

            // Both actions check the campaign first and then pass their translated name to the
            // dialog, which later uses that exact text to pick the report to request.
            ExtraActions.Add(new ExtraAction()
            {
                IconText = "\uF2A6",
                ActionName = LocalizationService.Globalization.Translate("ReceiptPointsExcelReport"),
                ClickCommand = new RelayCommand<object>(o =>
                {
                    if (_reportReceiptPointsModel.SelectedCampaignId == 0)
                    {
                        AlertManager.ShowAlert(294, LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("PleaseChooseCampaign"),
                                LocalizationService.Globalization.Translate("Ok"), p => { });
                        return;
                    }

                    CreateExcelReportAlert(LocalizationService.Globalization.Translate("ReceiptPointsExcelReport"));
                })
            });

            ExtraActions.Add(new ExtraAction()
            {
                IconText = "\uF2A6",
                ActionName = LocalizationService.Globalization.Translate("MemberPointsExcelReport"),
                ClickCommand = new RelayCommand<object>(o =>
                {
                    if (_reportReceiptPointsModel.SelectedCampaignId == 0)
                    {
                        AlertManager.ShowAlert(294, LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("PleaseChooseCampaign"),
                                LocalizationService.Globalization.Translate("Ok"), p => { });
                        return;
                    }

                    CreateExcelReportAlert(LocalizationService.Globalization.Translate("MemberPointsExcelReport"));
                })
            });

            // Focus is set only after InitializeComponent, because MaterialBoxStartDate does not
            // exist before it runs.
            InitializeComponent();
            Keyboard.Focus((IInputElement)MaterialBoxStartDate.Content);
        }

        /// <summary>
        /// Shows a dialog with one text box for recipient e-mails; validation and the request
        /// happen only in the Send callback, while Cancel does nothing.
        /// </summary>
        private void CreateExcelReportAlert(string actionName)
        {
            var inputPanel = new StackPanel();
            var recipientEMailsBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("RecipientEMails"),
            };

            // Prefilled with the current user's e-mail so sending to oneself needs no typing.
            var txtRecipientEMails = new TextBox()
            {
                Height = 68,
                Text = State.CurrentUserTokenInfo.Email
            };
            recipientEMailsBox.Content = txtRecipientEMails;
            inputPanel.Children.Add(recipientEMailsBox);

            AlertManager.ShowAlert(260,
                LocalizationService.Globalization.Translate("ReceiptPointsReport"),
                inputPanel,
                LocalizationService.Globalization.Translate("Cancel"),
                LocalizationService.Globalization.Translate("Send"),
                a => { },
                a =>
                {
                    // A blank box is rejected before the validator runs.
                    if (string.IsNullOrWhiteSpace(txtRecipientEMails.Text))
                    {
                        AlertManager.ShowAlert(170, LocalizationService.Globalization.Translate("Error"),
                                LocalizationService.Globalization.Translate("MissingOrIncorrectData"),
                                LocalizationService.Globalization.Translate("Close"), s => { });
                        return;
                    }

                    // The validator returns a non-empty message listing the problems, and that
                    // message is shown under the translated hint.
                    var emailValidationResult = RecipientEMailsValidator.ValidateEMails(txtRecipientEMails.Text);
                    if (!string.IsNullOrEmpty(emailValidationResult))
                    {
                        AlertManager.ShowAlert(0,
                            LocalizationService.Globalization.Translate("EMailValidationError"),
                             LocalizationService.Globalization.Translate("CheckMailAddresses") + Environment.NewLine + Environment.NewLine + emailValidationResult,
                            LocalizationService.Globalization.Translate("Close"),
                            s => { });
                        return;
                    }

                    // The action name is compared with freshly translated text, so it must come
                    // from the same translations; if neither name matches, nothing is sent.
                    if (actionName.Equals(LocalizationService.Globalization.Translate("MemberPointsExcelReport")))
                    {
                        OnClickSendReport(txtRecipientEMails.Text, actionName);
                    }
                    else if (actionName.Equals(LocalizationService.Globalization.Translate("ReceiptPointsExcelReport")))
                    {
                        OnClickSendReport(txtRecipientEMails.Text, actionName);
                    }

                });
        }

        /// <summary>
        /// Checks run in order: model validation errors, then a start after the end, then a missing
        /// campaign; the first failure shows a warning and stops.
        /// </summary>
        private async void OnClickSendReport(string recipients, string actionName)
        {
            if (_reportReceiptPointsModel.HasErrors)
            {
                AlertManager.ShowAlert(151, LocalizationService.Globalization.Translate("Warning"),
                        LocalizationService.Globalization.Translate("MissingOrIncorrectData") + "\r\n" + LocalizationService.Globalization.Translate("FieldValidError"),
                        LocalizationService.Globalization.Translate("Ok"), p => { });
                return;
            }


            if (_reportReceiptPointsModel.StartDate > _reportReceiptPointsModel.EndDate)
            {
                AlertManager.ShowAlert(153, LocalizationService.Globalization.Translate("Warning"),
                        LocalizationService.Globalization.Translate("GreatStartDateError"),
                        LocalizationService.Globalization.Translate("Ok"),
                        p => { });
                return;
            }

            if (_reportReceiptPointsModel.SelectedCampaignId == 0)
            {
                AlertManager.ShowAlert(294, LocalizationService.Globalization.Translate("Warning"),
                        LocalizationService.Globalization.Translate("PleaseChooseCampaign"),
                        LocalizationService.Globalization.Translate("Ok"), p => { });
                return;
            }

            // The loading overlay is hidden in finally, so it goes away even if a request throws.
            var mainWindow = App.GetMainWindow();
            mainWindow.ShowLoading();

            try
            {
                // The member points request takes only the campaign and recipients, while the
                // receipt points request also sends the date range.
                var result = new ApiResult<bool>();
                if (actionName.Equals(LocalizationService.Globalization.Translate("MemberPointsExcelReport")))
                {
                    result = await Report.MemberPointsExcelReport(_reportReceiptPointsModel.SelectedCampaignId,  recipients);
                }

                if (actionName.Equals(LocalizationService.Globalization.Translate("ReceiptPointsExcelReport")))
                {
                    result = await Report.ReceiptPointsExcelReport(_reportReceiptPointsModel.SelectedCampaignId,_reportReceiptPointsModel.StartDate, _reportReceiptPointsModel.EndDate, recipients);
                }

                // Accepted means the report was queued for mailing; AlreadyReported means one is
                // already in progress; any other status shows a generic error that points to the
                // addresses.
                if (result.StatusCode == HttpStatusCode.Accepted)
                {
                    AlertManager.ShowAlert(119, LocalizationService.Globalization.Translate("Information"),
                        LocalizationService.Globalization.Translate("ActionWasTaken"),
                        LocalizationService.Globalization.Translate("Close"), p =>
                 {
                     // Focus returns to the start date once the confirmation is closed.
                     Keyboard.Focus((IInputElement)MaterialBoxStartDate.Content);
                 });
                }
                else if (result.StatusCode == HttpStatusCode.AlreadyReported)
                {
                    AlertManager.ShowAlert(119, LocalizationService.Globalization.Translate("Information"),
                        LocalizationService.Globalization.Translate("ProgressAlreadyExists"),
                        LocalizationService.Globalization.Translate("Close"), p => { });
                }
                else
                {
                    AlertManager.ShowAlert(0, LocalizationService.Globalization.Translate("Error"),
                        LocalizationService.Globalization.Translate("UnableToProcess") + " " + LocalizationService.Globalization.Translate("CheckMailAddresses") ,
                        LocalizationService.Globalization.Translate("Close"), p => { });
                }

            }
            finally
            {
                mainWindow.HideLoading();
            }
        }

        /// <summary>
        /// Runs on every focus and rebuilds the model, so dates, phones and results entered earlier
        /// are discarded.
        /// </summary>
        private async void DataInitializer()
        {
            // Fetches campaigns of every activeness and keeps only points and gift types; a failed
            // call yields an empty list.
            var campaignResult = await ApolloServiceProxy.Campaign.GetList(ActivenessFilter.All);
            var campaigns = campaignResult.IsSuccessStatusCode ? new ObservableCollection<ObservableCampaign>(campaignResult.Result.Where(x => x.Type == (int)CampaignType.Points || x.Type == (int)CampaignType.Gift).Select(x => new ObservableCampaign(x))) : new ObservableCollection<ObservableCampaign>(new List<ObservableCampaign>());

            // With no usable campaign the model is not created, and closing the warning sends the
            // user to the information screen.
            if (!campaigns.Any())
            {
                AlertManager.ShowAlert(259, LocalizationService.Globalization.Translate("Warning"),
                    LocalizationService.Globalization.Translate("AvailableCampaignModelWasNotFound") ?? "",
                    LocalizationService.Globalization.Translate("Ok"), a =>
                    {
                        NavigationManager.SetActiveScreen<Information.InformationScreen>();
                        a.Close();
                    });
                return;
            }

            // The first campaign in list order becomes the default selection, so
            // SelectedCampaignId is non-zero after a successful load.
            _reportReceiptPointsModel = new ReportReceiptPointsModel
            {
                Campaigns = new ObservableCollection<ObservableCampaign>(campaigns),
                SelectedCampaignId = campaigns.Select(x => x.Id).First()
            };

            DataContext = _reportReceiptPointsModel;
        }

        /// <summary>
        /// isFirstActivation is ignored, so campaigns reload on each focus.
        /// </summary>
        public override void OnFocusScreen(bool isFirstActivation)
        {
            DataInitializer();
        }

        /// <summary>
        /// Validates like the send path but does not require a campaign, then loads the first page
        /// and wires paging commands.
        /// </summary>
        private async void OnClickGetReport()
        {
            if (_reportReceiptPointsModel.HasErrors)
            {
                AlertManager.ShowAlert(151, LocalizationService.Globalization.Translate("Warning"),
                        LocalizationService.Globalization.Translate("MissingOrIncorrectData") + "\r\n" + LocalizationService.Globalization.Translate("FieldValidError"),
                        LocalizationService.Globalization.Translate("Ok"), p => { });
                return;
            }


            if (_reportReceiptPointsModel.StartDate > _reportReceiptPointsModel.EndDate)
            {
                AlertManager.ShowAlert(153, LocalizationService.Globalization.Translate("Warning"),
                        LocalizationService.Globalization.Translate("GreatStartDateError"),
                        LocalizationService.Globalization.Translate("Ok"),
                        p => { });
                return;
            }

            var mainWindow = App.GetMainWindow();
            mainWindow.ShowLoading();

            try
            {
                // This unpaged call is used only to count the matching rows, which become the
                // paged collection's total.
                var reportResultInitial = await Report.GetList(_reportReceiptPointsModel.SelectedCampaignId, _reportReceiptPointsModel.StartDate, _reportReceiptPointsModel.EndDate, mobilePhones: _reportReceiptPointsModel.MobilePhones);

                if (!reportResultInitial.IsSuccessStatusCode)
                {
                    AlertManager.ShowAlert(0, LocalizationService.Globalization.Translate("Error"),
                        LocalizationService.Globalization.Translate("UnableToProcess"),
                        LocalizationService.Globalization.Translate("Close"), p => { });
                    return;
                }

                // The count comes from the unpaged result; for example 45 rows with Take 20 are
                // covered by Skip values 0, 20 and 40.
                var totalCount = reportResultInitial.Result.Count();

                _reportReceiptPointsModel.Skip = 0;
                _reportReceiptPointsModel.Take = 20;
               
                // The first page always starts at Skip 0, whatever page was shown before.
                var reportResult = await Function.Waiter(() => Report.GetList(_reportReceiptPointsModel.SelectedCampaignId,
                            _reportReceiptPointsModel.StartDate, _reportReceiptPointsModel.EndDate, _reportReceiptPointsModel.Skip, _reportReceiptPointsModel.Take, mobilePhones: _reportReceiptPointsModel.MobilePhones));

                // A failed page request shows an empty page while the total from the count call
                // stays.
                IEnumerable<ObservableReportReceiptPoints> receiptPointses = reportResult.IsSuccessStatusCode ? reportResult.Result.Select(x => new ObservableReportReceiptPoints(x)) : new List<ObservableReportReceiptPoints>();

                _reportReceiptPointsModel.ReportReceiptPointses =
                        new ObservablePagedCollection<ObservableReportReceiptPoints>(receiptPointses, totalCount, _reportReceiptPointsModel.Take);

                // Each page change copies the collection's Skip into the model and fetches with
                // the model's current filters, which are read at that moment rather than captured
                // when the query ran.
                _reportReceiptPointsModel.ReportReceiptPointses.Next = new RelayCommand<IPagedCollection>(async y =>
                {
                    _reportReceiptPointsModel.Skip = y.Skip;
                    reportResult = await Function.Waiter(() => Report.GetList(_reportReceiptPointsModel.SelectedCampaignId, _reportReceiptPointsModel.StartDate, _reportReceiptPointsModel.EndDate, _reportReceiptPointsModel.Skip, _reportReceiptPointsModel.Take, mobilePhones: _reportReceiptPointsModel.MobilePhones));
                    _reportReceiptPointsModel.ReportReceiptPointses.CurrentPageElements =
                        new ObservableCollection<ObservableReportReceiptPoints>(reportResult.IsSuccessStatusCode ? reportResult.Result.Select(x => new ObservableReportReceiptPoints(x)) : new List<ObservableReportReceiptPoints>());
                });

                // Same as Next: only the offset differs, and the page's rows are replaced.
                _reportReceiptPointsModel.ReportReceiptPointses.Previous = new RelayCommand<IPagedCollection>(async y =>
                {
                    _reportReceiptPointsModel.Skip = y.Skip;
                    reportResult = await Function.Waiter(() => Report.GetList(_reportReceiptPointsModel.SelectedCampaignId, _reportReceiptPointsModel.StartDate, _reportReceiptPointsModel.EndDate, _reportReceiptPointsModel.Skip, _reportReceiptPointsModel.Take, mobilePhones: _reportReceiptPointsModel.MobilePhones));
                    _reportReceiptPointsModel.ReportReceiptPointses.CurrentPageElements =
                        new ObservableCollection<ObservableReportReceiptPoints>(reportResult.IsSuccessStatusCode ? reportResult.Result.Select(x => new ObservableReportReceiptPoints(x)) : new List<ObservableReportReceiptPoints>());
                });

            }
            finally
            {
                mainWindow.HideLoading();
            }

        }

        /// <summary>
        /// Always returns the chart button text; assignments are ignored.
        /// </summary>
        public string IconText
        {
            get => PublicBase.ActionButtonTextChart;
            set { }
        }

        /// <summary>
        /// Save runs the on-screen paged query; it does not send any e-mail report.
        /// </summary>
        public void OnSaveClick()
        {
            OnClickGetReport();
        }
    }
}
