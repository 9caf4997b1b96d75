/*
 * Holds the state of one survey sheet and saves it through the service proxy, implementing
 * ISavableModel for both new and existing surveys. OnSave sends the survey entity to Create.
 * OnUpdate sends changed survey data to Update and then the error-free questions, with their
 * error-free options, to SurveyQuestion.CreateAndUpdate. Each property setter raises
 * PropertyChanged for binding, and survey changes are accepted only after every request that runs
 * has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Survey.Sheets.Sections;
using ApolloServiceProxy;
using LocalizationService;
using Models;

namespace Apollo.Windows.Main.Screens.Survey.Sheets
{
    public class SurveySheetModel : Observable, ISavableModel<ObservableSurvey>
    {
        public ObservableSurvey Survey
        {
            get => _survey;
            set
            {
                _survey = value;
                OnPropertyChanged();
            }
        }

        public List<Tuple<string, string>> MemberFilters
        {
            get => _memberFilters;
            set
            {
                _memberFilters = value;
                OnPropertyChanged();
            }
        }

        public QuestionAndOptionsModel QuestionAndOptionsModel
        {
            get => _questionAndOptionsModel;
            set
            {
                _questionAndOptionsModel = value;
                OnPropertyChanged();
            }
        }

        #region Event Handling

        /// <summary>
        /// ISavableModel Impl for new Survey
        ///		- Creates new survey from model
        /// </summary>
        public async Task<ObservableSurvey> OnSave()
        {
            var resp = await ApolloServiceProxy.Survey.Create(_survey.Entity);

            if (resp.StatusCode == HttpStatusCode.BadRequest)
            {
                AlertManager.ShowAlert(0, Globalization.Translate("Warning"), 
                        Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"),
                        Globalization.Translate("Ok"), p => {}, true);
            }

            // Always returns a wrapper; a failed request wraps null instead of returning null. The
            // warning is shown only for BadRequest, and other failures show nothing.
            return new ObservableSurvey(resp.IsSuccessStatusCode ? resp.Result : null);
        }

        /// <summary>
        /// ISavableModel Impl for old Survey
        ///		- Updates old survey with changes from the model
        /// </summary>
        public async Task<bool> OnUpdate()
        {
            // Returns false without sending any request when the question model, the survey or its
            // entity is missing.
            if (QuestionAndOptionsModel == null || Survey == null || _survey?.Entity == null) return false;

            // An unchanged survey skips the update request, but its questions are still saved.
            if (Survey.IsChanged)
            {
                var resp = await ApolloServiceProxy.Survey.Update(_survey.Entity);
                if (!resp.IsSuccessStatusCode)
                {
                    return false;
                }
            }

            // The expression `!x?.HasErrors ?? false` drops null questions as well as those with
            // errors: for null x, the negation stays null and ?? yields false. A null
            // SurveyQuestions gives null here and skips the question request.
            var questions = QuestionAndOptionsModel.SurveyQuestions?.Where(x => !x?.HasErrors ?? false)?.ToList();
            if (questions != null && questions.Any())
            {
                foreach (var question in questions.Where(x => x != null))
                {
                    // Replaces each question's option list in place, dropping null and errored
                    // options, so the model's own questions lose them before sending.
                    question.SurveyOptions = question.SurveyOptions.Where(x => !x?.HasErrors ?? false).ToList();
                }
                // A failed question save returns false and leaves the survey marked as changed.
                var questionResp = await ApolloServiceProxy.SurveyQuestion.CreateAndUpdate(questions.Select(x => x.Entity));
                if (!questionResp.IsSuccessStatusCode)
                {
                    return false;
                }
            }

            // Also reached when there are no valid questions, so such an update succeeds after the
            // survey request alone.
            Survey.AcceptChanges();
            return true;
        }

        #endregion

        #region Private
        
        private ObservableSurvey _survey;
        private QuestionAndOptionsModel _questionAndOptionsModel;
        private List<Tuple<string, string>> _memberFilters;

        #endregion
    }
}
