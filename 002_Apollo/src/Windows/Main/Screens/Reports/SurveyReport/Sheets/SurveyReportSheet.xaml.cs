/*
 * A WPF sheet lets the user pick a survey and an optional date range, then drill down from the
 * survey's questions to each question's options and from an option to a paged list of answers
 * fetched from the service. OnClickGetReport loads the questions and hooks two handlers to the
 * model's PropertyChanged. After that, choosing a question loads its options and choosing an
 * option loads its answers. A toolbar action collects recipient addresses and asks the service to
 * e-mail an Excel report of the selected survey. All of this shares one _surveyReportModel, which
 * is rebuilt and set as DataContext each time the screen gains focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ApolloServiceProxy;
using Apollo.Helpers;
using LocalizationService;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Function = Apollo.Function;
using System.Net;
using Apollo.Windows.Main.Screens.Information;
using Apollo.Windows.Main.Screens.Information.Sheets;
using Apollo.Windows.Main.Screens.Information.Sheets.Member;

namespace Apollo.Windows.Main.Screens.Reports.SurveyReport.Sheets
{
    using Survey = ApolloServiceProxy.Survey;

    public partial class SurveyReportSheet : Sheet, ISavable
    {
        /// <summary>
        /// Created in DataInitializer on each focus; the handlers and the toolbar action read it,
        /// so they depend on OnFocusScreen having run first.
        /// </summary>
        private SurveyReportModel _surveyReportModel;
        /// <summary>
        /// Sets the sheet's identity and registers the Excel action before InitializeComponent,
        /// then moves focus to the start date field, which exists only once the XAML tree is built.
        /// </summary>
        public SurveyReportSheet()
        {
            SheetName = Globalization.Translate("SurveyReport");
            SheetId = Constants.TabIdentifierSurveyReport;
            IsClosable = false;
            ExtraActions.Add(new ExtraAction
            {
                IconText = "\uF2A6",
                ActionName = Globalization.Translate("ExcelReport"),
                ClickCommand = new RelayCommand<object>(_ =>
                {
                    // The survey check runs before the address dialog, so the dialog never opens
                    // with nothing to report on.
                    if (_surveyReportModel.SelectedSurvey == null)
                    {
                        AlertManager.ShowAlert(258, Globalization.Translate("Warning"), Globalization.Translate("PleaseChooseSurvey"), Globalization.Translate("Ok"), p => { });
                        return;
                    }
                    #region recipient e-mails

                    // The recipient editor is built in code and handed to the alert as its
                    // content, prefilled with the current user's e-mail.
                    var panel = new StackPanel();
                    var recipientMailsBox = new MaterialBox
                    {
                        Header = Globalization.Translate("RecipientEMails")
                    };
                    var txtRecipientEMails = new TextBox
                    {
                        Height = 68,
                        Text = State.CurrentUserTokenInfo.Email
                    };
                    recipientMailsBox.Content = txtRecipientEMails;
                    panel.Children.Add(recipientMailsBox);

                    #endregion
                    // The first callback belongs to Cancel and does nothing; the second belongs to
                    // Send and runs the checks below before sending.
                    AlertManager.ShowAlert(295, Globalization.Translate("SurveyReport"), panel, Globalization.Translate("Cancel"), Globalization.Translate("Send"), a => { },
                        a =>
                        {
                            // Blank or whitespace-only text is rejected before the per-address
                            // validation runs.
                            if (string.IsNullOrWhiteSpace(txtRecipientEMails.Text))
                            {
                                AlertManager.ShowAlert(170, Globalization.Translate("Error"), Globalization.Translate("MissingOrIncorrectData"), Globalization.Translate("Close"), s => { }, true);
                                return;
                            }

                            // A null or empty message means every address passed; any other text
                            // is shown beneath the generic hint.
                            string errMessage = RecipientEMailsValidator.ValidateEMails(txtRecipientEMails.Text);
                            if (!string.IsNullOrEmpty(errMessage))
                            {
                                AlertManager.ShowAlert(0, Globalization.Translate("EMailValidationError"), $"{Globalization.Translate("CheckMailAddresses")}{Environment.NewLine}{Environment.NewLine}{errMessage}", Globalization.Translate("Close"), s => { }, true);
                                return;
                            }

                            OnClickSendReport(txtRecipientEMails.Text);
                        });
                })
            });
            InitializeComponent();
            Keyboard.Focus(MaterialBoxStartDate.Content as UIElement);
        }

        #region Functions

        /// <summary>
        /// Because this is async void, OnFocusScreen returns before the list arrives. DataContext
        /// is assigned only after the await, so bindings first see a model whose surveys are filled
        /// and whose first survey is selected.
        /// </summary>
        private async void DataInitializer()
        {
            _surveyReportModel = new SurveyReportModel
            {
                SelectedSurvey = null
            };

            var surveyListResult = await Survey.GetSurveyList();
            // A failed request gives an empty list, so the Any check below leaves SelectedSurvey
            // null.
            _surveyReportModel.Surveys = new System.Collections.ObjectModel.ObservableCollection<ObservableSurvey>(surveyListResult.IsSuccessStatusCode ? surveyListResult.Result.Select(x => new ObservableSurvey(x)) : new System.Collections.ObjectModel.ObservableCollection<ObservableSurvey>());

            if (_surveyReportModel.Surveys.Any())
            {
                _surveyReportModel.SelectedSurvey = _surveyReportModel.Surveys.FirstOrDefault();
            }


            DataContext = _surveyReportModel;
        }

        /// <summary>
        /// Runs on every activation, not only the first, so each return to the sheet discards
        /// earlier selections, dates and loaded results.
        /// </summary>
        public override void OnFocusScreen(bool isFirstActivation)
        {
            DataInitializer();
        }

        /// <summary>
        /// Checks run in a fixed order: validation errors first, then a start date after the end
        /// date, then a missing survey. Each check shows its alert and stops before the loading
        /// overlay appears.
        /// </summary>
        private async void OnClickGetReport()
        {
            if (_surveyReportModel.HasErrors)
            {
                AlertManager.ShowAlert(151, Globalization.Translate("Warning"), $"{Globalization.Translate("MissingOrIncorrectData")}\r\n{Globalization.Translate("FieldValidError")}", Globalization.Translate("Ok"), p => { });
                return;
            }

            if (_surveyReportModel.StartDate != null && _surveyReportModel.EndDate != null && _surveyReportModel.StartDate > _surveyReportModel.EndDate)
            {
                AlertManager.ShowAlert(153, Globalization.Translate("Warning"), Globalization.Translate("GreatStartDateError"), Globalization.Translate("Ok"), p => { });
                return;
            }
            if (_surveyReportModel.SelectedSurvey == null)
            {
                AlertManager.ShowAlert(258, Globalization.Translate("Warning"), Globalization.Translate("PleaseChooseSurvey"), Globalization.Translate("Ok"), p => { });
                return;
            }
            // The overlay is hidden in finally, so the early returns inside the try block also
            // clear it.
            Apollo.App.GetMainWindow().ShowLoading();
            try
            {

                // Open-ended bounds are filled in. A missing start becomes 1 Jan 2000, and a
                // missing end becomes a century after the start. For example, a start of 1 Mar
                // 2020 with no end gives an end of 1 Mar 2120.
                DateTime startDate = _surveyReportModel.StartDate ?? new DateTime(2000, 1, 1);
                DateTime endDate = _surveyReportModel.EndDate ?? startDate.AddYears(100);

                var surveyQuestionListResult = await Function.Waiter(() => SurveyQuestion.GetSurveyQuestionList(_surveyReportModel.SelectedSurvey.Id, startDate, endDate), SurveyQuestionsListView);
                _surveyReportModel.SurveyQuestions = new System.Collections.ObjectModel.ObservableCollection<ObservableSurveyQuestion>(surveyQuestionListResult.IsSuccessStatusCode ? surveyQuestionListResult.Result.Select(x => new ObservableSurveyQuestion(x)) : new List<ObservableSurveyQuestion>());

                if (!_surveyReportModel.SurveyQuestions.Any())
                {
                    // With no questions the method stops, leaving the earlier question, option and
                    // answer selections as they were.
                    return;
                }
                // Removing the handler before adding it keeps exactly one subscription however
                // often the report is fetched. Without the removal, each click would add a handler
                // and repeat the option request.
                _surveyReportModel.PropertyChanged -= SelectedSurveyQuestion_PropertyChanged;
                _surveyReportModel.PropertyChanged += SelectedSurveyQuestion_PropertyChanged;
                // The handler is attached before this assignment so that, when the model raises
                // PropertyChanged for it, the options for the first question start loading.
                _surveyReportModel.SelectedSurveyQuestion = _surveyReportModel.SurveyQuestions.FirstOrDefault();

                // The first option and its answer are preselected from the options that came with
                // the question itself, independently of the handler's separate options request.
                if (_surveyReportModel.SelectedSurveyQuestion == null || !_surveyReportModel.SelectedSurveyQuestion.SurveyOptions.Any())
                {
                    return;
                }

                _surveyReportModel.SelectedSurveyOption = _surveyReportModel.SelectedSurveyQuestion.SurveyOptions.FirstOrDefault();

                if (_surveyReportModel.SelectedSurveyOption != null)
                {
                    _surveyReportModel.SelectedSurveyAnswer = _surveyReportModel.SelectedSurveyOption.SurveyAnswer;
                }
            }
            finally
            {
                Apollo.App.GetMainWindow().HideLoading();
            }
        }

        /// <summary>
        /// Returns for any other property and when no question is selected. The options request
        /// passes the raw nullable dates, whereas questions and answers use the filled-in default
        /// range.
        /// </summary>
        async void SelectedSurveyQuestion_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (((e.PropertyName != "SelectedSurveyQuestion") || (_surveyReportModel.SelectedSurveyQuestion?.Id == default))) return;
            var surveyOptionListResult = await Function.Waiter(() => SurveyOption.GetSurveyOptionListWithPercent(_surveyReportModel.SelectedSurveyQuestion.Id, startDate: _surveyReportModel.StartDate, endDate: _surveyReportModel.EndDate), SurveyOptionsListView);
            _surveyReportModel.SurveyOptions = new System.Collections.ObjectModel.ObservableCollection<ObservableSurveyOption>(surveyOptionListResult.IsSuccessStatusCode ? surveyOptionListResult.Result.Select(x => new ObservableSurveyOption(x)) : new List<ObservableSurveyOption>());
            // The same remove-then-add keeps one option handler. It is attached before the first
            // option is assigned below, so that assignment starts the answer load.
            _surveyReportModel.PropertyChanged -= SelectedSurveyOption_PropertyChanged;
            _surveyReportModel.PropertyChanged += SelectedSurveyOption_PropertyChanged;
            if (_surveyReportModel.SurveyOptions.Any())
            {
                _surveyReportModel.SelectedSurveyOption = _surveyReportModel.SurveyOptions.FirstOrDefault();
            }
        }

        /// <summary>
        /// Ignores other properties and an empty option selection.
        /// </summary>
        async void SelectedSurveyOption_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (((e.PropertyName != "SelectedSurveyOption") || (_surveyReportModel.SelectedSurveyOption?.Id == default))) return;
            // Replacing SurveyAnswers with an empty collection at once clears the answers of the
            // previous option while the new requests are pending.
            _surveyReportModel.SurveyAnswers = new ObservablePagedCollection<ObservableSurveyAnswer>(20);
            DateTime startDate = _surveyReportModel.StartDate ?? new DateTime(2000, 1, 1);
            DateTime endDate = _surveyReportModel.EndDate ?? startDate.AddYears(100);
            // The total count is fetched first so the paged collection knows how many answers
            // exist. A failed count stops here and leaves the list empty.
            var countResult = await Function.Waiter(() => Survey.GetSurveyAnswersCount(_surveyReportModel.SelectedSurvey.Id, _surveyReportModel.SelectedSurveyOption.Id, startDate, endDate), SurveyAnswersListView);
            if (!countResult.IsSuccessStatusCode)
            {
                return;
            }
            var count = countResult.Result;
            const int skip = 0;
            // Only the first 25 answers (skip 0) are fetched now; later pages come through the
            // Next and Previous commands.
            var result = await Function.Waiter(() => Survey.GetSurveyAnswersByOptionId(_surveyReportModel.SelectedSurvey.Id, _surveyReportModel.SelectedSurveyOption.Id, startDate, endDate, skip, 25), SurveyAnswersListView);
            if (!result.IsSuccessStatusCode || result.Result == null)
            {
                return;
            }
            var models = result.Result.Select(x => new ObservableSurveyAnswer(x));
            _surveyReportModel.SurveyAnswers = new ObservablePagedCollection<ObservableSurveyAnswer>(models, count, 25);
            // Next and Previous keep the startDate and endDate of this selection, but read
            // SelectedSurvey and SelectedSurveyOption when clicked. Each fetches 25 answers from
            // y.Skip and replaces CurrentPageElements, and a failed call keeps the current page.
            _surveyReportModel.SurveyAnswers.Next = new RelayCommand<IPagedCollection>(async (y) =>
            {
                var skip = y.Skip;
                var result = await Function.Waiter(() => Survey.GetSurveyAnswersByOptionId(_surveyReportModel.SelectedSurvey.Id, _surveyReportModel.SelectedSurveyOption.Id, startDate, endDate, skip, 25), SurveyAnswersListView);
                if (!result.IsSuccessStatusCode || result.Result == null)
                {
                    return;
                }
                _surveyReportModel.SurveyAnswers.CurrentPageElements = new System.Collections.ObjectModel.ObservableCollection<ObservableSurveyAnswer>(result.Result.Select(x => new ObservableSurveyAnswer(x)));
            });
            _surveyReportModel.SurveyAnswers.Previous = new RelayCommand<IPagedCollection>(async (y) =>
            {
                var skip = y.Skip;
                var result = await Function.Waiter(() => Survey.GetSurveyAnswersByOptionId(_surveyReportModel.SelectedSurvey.Id, _surveyReportModel.SelectedSurveyOption.Id, startDate, endDate, skip, 25), SurveyAnswersListView);
                if (!result.IsSuccessStatusCode || result.Result == null)
                {
                    return;
                }
                _surveyReportModel.SurveyAnswers.CurrentPageElements = new System.Collections.ObjectModel.ObservableCollection<ObservableSurveyAnswer>(result.Result.Select(x => new ObservableSurveyAnswer(x)));
            });
        }

        /// <summary>
        /// Runs the same three checks as OnClickGetReport. Here a missing end date becomes 1 Jan
        /// 2100 rather than a century after the start.
        /// </summary>
        private async void OnClickSendReport(string recipients)
        {
            if (_surveyReportModel.HasErrors)
            {
                AlertManager.ShowAlert(151, Globalization.Translate("Warning"), $"{Globalization.Translate("MissingOrIncorrectData")}\r\n{Globalization.Translate("FieldValidError")}", Globalization.Translate("Ok"), p => { });
                return;
            }

            if (_surveyReportModel.StartDate != null && _surveyReportModel.EndDate != null && _surveyReportModel.StartDate > _surveyReportModel.EndDate)
            {
                AlertManager.ShowAlert(153, Globalization.Translate("Warning"), Globalization.Translate("GreatStartDateError"), Globalization.Translate("Ok"), p => { });
                return;
            }

            if (_surveyReportModel.SelectedSurvey == null)
            {
                AlertManager.ShowAlert(258, Globalization.Translate("Warning"), Globalization.Translate("PleaseChooseSurvey"), Globalization.Translate("Ok"), p => { });
                return;
            }
            Apollo.App.GetMainWindow().ShowLoading();
            try
            {
                DateTime startDate = _surveyReportModel.StartDate ?? new DateTime(2000, 1, 1);
                DateTime endDate = _surveyReportModel.EndDate ?? new DateTime(2100, 1, 1);
                
                var emailResult = await Report.SurveyExcelReport(_surveyReportModel.SelectedSurvey.Id, startDate, endDate, recipients);

                // HTTP 202 means the report was queued; the confirmation's close callback puts
                // focus back on the start date.
                if (emailResult.StatusCode == HttpStatusCode.Accepted)
                {
                    AlertManager.ShowAlert(171, Globalization.Translate("Information"), Globalization.Translate("ActionWasTaken"), Globalization.Translate("Close"), p => { Keyboard.Focus(MaterialBoxStartDate.Content as UIElement); });
                }
                else if (emailResult.StatusCode == HttpStatusCode.AlreadyReported)
                {
                    AlertManager.ShowAlert(119, Globalization.Translate("Information"), Globalization.Translate("ProgressAlreadyExists"), Globalization.Translate("Close"), p => { });
                }
                else
                    AlertManager.ShowAlert(0, Globalization.Translate("Error"), $"{Globalization.Translate("UnableToProcess")} {Globalization.Translate("CheckMailAddresses")}", Globalization.Translate("Close"), p => { });
            }
            finally
            {
                Apollo.App.GetMainWindow().HideLoading();
            }
        }

        #endregion

        #region ISavable

        /// <summary>
        /// The setter ignores its value; the getter supplies the shared chart glyph for the action
        /// button.
        /// </summary>
        public string IconText
        {
            set { }
            get => PublicBase.ActionButtonTextChart;
        }

        /// <summary>
        /// The ISavable save button shows the report on screen instead of saving. Because
        /// OnClickGetReport is async void, this returns before loading finishes.
        /// </summary>
        public void OnSaveClick()
        {
            OnClickGetReport();
        }
        #endregion
        /// <summary>
        /// The clicked button's CommandParameter carries a mobile number used to look up the
        /// member. A failed lookup or no match does nothing.
        /// </summary>
        private async void OnGoToCustomer(object sender, RoutedEventArgs e)
        {
            var result = await Member.GetByMobilePhone(((Button)sender).CommandParameter.ToString());
            if (!result.IsSuccessStatusCode || result.Result == null)
            {
                return;
            }
            ObservableMember member = new ObservableMember(result.Result);
            // If this sheet's id equals the new-member tab id, it closes itself before the member
            // sheet opens on the information screen.
            if (SheetId == Constants.MemberNewTabIdentifier)
            {
                NavigationManager.GetActiveScreen().CloseSheet(SheetId);
            }
            NavigationManager.SetActiveScreen<InformationScreen>().SetActiveSheet(new MemberSheet(member, MemberSheetSection.BasicInfo));
        }
    }
}
