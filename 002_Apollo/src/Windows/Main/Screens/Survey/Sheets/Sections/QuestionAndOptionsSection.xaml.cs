/*
 * Code-behind for the questions-and-options section of a survey sheet, which takes its
 * SurveySheetModel from DataContext on each RefreshData. RefreshData loads the survey's questions
 * from the service into the shared QuestionAndOptionsModel. SetOptions then fills the option list
 * for the selected question, or selects the first question, which re-enters SetOptions through the
 * property-changed handler. Edits to questions and options stamp the survey's UpdatedDateTime.
 * Delete handlers remove unsaved items (id zero or below) locally; for stored items they ask for
 * confirmation, call the service and reload everything through RefreshData.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using LocalizationService;
using Models;

namespace Apollo.Windows.Main.Screens.Survey.Sheets.Sections
{
    public partial class QuestionAndOptionsSection
    {
        /// <summary>
        /// Set at the start of each refresh; every other member reaches the survey and the
        /// QuestionAndOptionsModel through it, so the click handlers depend on a prior RefreshData.
        /// </summary>
        private SurveySheetModel _parentModel;

        public QuestionAndOptionsSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// async void, so callers cannot await it, and code that runs right after a call may see
        /// the data before the reload finishes.
        /// </summary>
        public async void RefreshData()
        {
            _parentModel = (SurveySheetModel)DataContext;

            await InitSurveyQuestions();
            SetOptions();
        }

        private async System.Threading.Tasks.Task InitSurveyQuestions()
        {
            // Fetches the questions for the current survey id; Function.Waiter also receives both
            // list controls.
            var surveyQuestions = await Function.Waiter(() => ApolloServiceProxy.SurveyQuestion.GetSurveyQuestionList(
                    _parentModel.Survey.Id, (DateTime?)null),
                LwQuestions, LwOptions);

            // A failed call yields an empty collection rather than null, so the assignment below
            // never stores null.
            var newQuestions = surveyQuestions.IsSuccessStatusCode
                ? new ObservableCollection<ObservableSurveyQuestion>(surveyQuestions.Result.Select(x =>
                    new ObservableSurveyQuestion(x)))
                : new ObservableCollection<ObservableSurveyQuestion>();

            // Only an empty non-null result takes this path; a null Result makes the ?. comparison
            // false and falls through with the empty collection built above.
            if (surveyQuestions.Result?.Count() == 0)
            {
                _parentModel.QuestionAndOptionsModel.SurveyQuestions = new ObservableCollection<ObservableSurveyQuestion>();
                SetOptions();
                return;
            }
            
            var model = _parentModel.QuestionAndOptionsModel;

            // Removing before adding keeps a single subscription of this handler, even though
            // RefreshData runs many times on the same model.
            model.PropertyChanged -= OnSelectedSurveyChanged;
            model.PropertyChanged += OnSelectedSurveyChanged;
            
            // Assigned after the handler is attached, so this raises a SurveyQuestions
            // notification, which the switch below ignores.
            model.SurveyQuestions = newQuestions;

            // Attached to the new collection instance. An added question gets the current survey
            // id and marks the survey as updated; removals carry no NewItems and are ignored.
            model.SurveyQuestions.CollectionChanged += (s, e) =>
            {
                if (e.NewItems == null)
                {
                    return;
                }

                ((ObservableSurveyQuestion) e.NewItems[0]).SurveyId = _parentModel.Survey.Id;
                _parentModel.Survey.UpdatedDateTime = DateTime.Now;
            };
        }

        /// <summary>
        /// A new SelectedQuestion rebuilds the option list. A non-null SelectedOption gets a
        /// listener that stamps the survey's update time on any change to that option.
        /// </summary>
        private void OnSelectedSurveyChanged(object o, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case nameof(_parentModel.QuestionAndOptionsModel.SelectedQuestion):
                    SetOptions();
                    break;

                // Selecting the same option again adds one more listener, so one edit can run
                // several identical stamps.
                case nameof(_parentModel.QuestionAndOptionsModel.SelectedOption) when _parentModel.QuestionAndOptionsModel.SelectedOption != null:
                    _parentModel.QuestionAndOptionsModel.SelectedOption.PropertyChanged += (s, e) =>
                    {
                        _parentModel.Survey.UpdatedDateTime = DateTime.Now;
                    };
                    break;
            }
        }

        /// <summary>
        /// Three cases. With a selected question, its options are shown sorted by DisplayOrder.
        /// With none selected but questions present, the first is selected, which raises
        /// PropertyChanged and re-enters this method through OnSelectedSurveyChanged. With no
        /// questions, the options are cleared.
        /// </summary>
        private void SetOptions()
        {
            var model = _parentModel.QuestionAndOptionsModel;
            var selectedQuestion = model.SelectedQuestion;
            if (selectedQuestion != null)
            {
                // The bound list is a sorted copy, so items added through the view reach the
                // question only through the handler below.
                model.SurveyOptions = new ObservableCollection<ObservableSurveyOption>(selectedQuestion
                    .SurveyOptions.OrderBy(x => x.DisplayOrder));

                model.SurveyOptions.CollectionChanged += (s, e) =>
                {
                    if (e.NewItems == null)
                    {
                        return;
                    }

                    var item = (ObservableSurveyOption) e.NewItems[0];

                    var surveyOptions = selectedQuestion.SurveyOptions;
                    surveyOptions.Add(item);
                    selectedQuestion.SurveyOptions = surveyOptions;

                    _parentModel.Survey.UpdatedDateTime = DateTime.Now;
                };

                // Another listener is added each time this question becomes selected again.
                selectedQuestion.PropertyChanged += (s, e) =>
                {
                    _parentModel.Survey.UpdatedDateTime = DateTime.Now;
                };
            }
            else if (model.SurveyQuestions.Any())
            {
                model.SelectedQuestion = model.SurveyQuestions.FirstOrDefault();
            }
            else
            {
                model.SurveyOptions = new ObservableCollection<ObservableSurveyOption>();
            }
        }

        /// <summary>
        /// Ids of zero or below mark options not yet stored; these are removed from the question
        /// and from the displayed list without a server call. Stored options need confirmation and
        /// a service delete, after which the whole section reloads.
        /// </summary>
        private void OptionDelete_Click(object sender, RoutedEventArgs e)
        {
            var optionId = _parentModel.QuestionAndOptionsModel.SelectedOption.Id;
            if (optionId <= 0)
            {
                var surveyOptions = _parentModel.QuestionAndOptionsModel.SelectedQuestion.SurveyOptions;
                surveyOptions.Remove(_parentModel.QuestionAndOptionsModel.SelectedOption);
                _parentModel.QuestionAndOptionsModel.SelectedQuestion.SurveyOptions = surveyOptions;
                _parentModel.QuestionAndOptionsModel.SurveyOptions.Remove(
                    _parentModel.QuestionAndOptionsModel.SelectedOption);
                return;
            }

            // The confirm callback warns when the delete fails but reloads either way, so the list
            // reflects what the server returns.
            AlertManager.ShowAlert(256, Globalization.Translate("Warning"),
                Globalization.Translate("AnswersWillDeleted") + " " + Globalization.Translate("AreYouSureDelete"),
                Globalization.Translate("Delete"), Globalization.Translate("Cancel"), async d =>
                {
                    if ((await ApolloServiceProxy.SurveyOption.Delete(optionId)).HasError)
                    {
                        WarningAlert();
                    }

                    RefreshData();
                }, c => { c.Close(); }, true, true);
        }

        /// <summary>
        /// Same split as option deletion: an unsaved question is removed only from the local list,
        /// while a stored one is deleted on the server after confirmation.
        /// </summary>
        private void QuestionDelete_Click(object sender, RoutedEventArgs e)
        {
            var questionId = _parentModel.QuestionAndOptionsModel.SelectedQuestion.Id;

            if (questionId <= 0)
            {
                _parentModel.QuestionAndOptionsModel.SurveyQuestions.Remove(
                    _parentModel.QuestionAndOptionsModel.SelectedQuestion);
                return;
            }

            AlertManager.ShowAlert(302, Globalization.Translate("Warning"),
                Globalization.Translate("AnswerAndOptionWilDeleted") + " " + Globalization.Translate("AreYouSureDelete"),
                Globalization.Translate("Delete"), Globalization.Translate("Cancel"), async a =>
                {
                    if ((await ApolloServiceProxy.SurveyQuestion.Delete(questionId)).HasError)
                    {
                        WarningAlert();
                    }

                    RefreshData();
                    // Runs right after the unawaited RefreshData starts, so it may apply before
                    // the reload has completed.
                    LwOptions.SelectedItem = 0;

                }, b => { b.Close(); }, true, true);
        }

        /// <summary>
        /// Failure notice shared by both delete paths.
        /// </summary>
        private void WarningAlert()
        {
            AlertManager.ShowAlert(-1, Globalization.Translate("Warning"),
                Globalization.Translate("AnErrorOccurred") + "," + Globalization.Translate("TryAgainLater"),
                Globalization.Translate("Ok"), a => { a.Close(); }, true);
        }
    }
}
