/*
 * Holds the filter inputs and the selection chain for the survey report sheet: a date range, then
 * surveys, questions, options and paged answers, each with a selected item. Every setter stores
 * its value and raises a change notification by name so bound controls refresh. The date
 * properties are marked Required for the validating base class. Dates are snapped to whole days.
 * Choosing a question replaces the option and answer collections with empty ones, so they must be
 * filled only after the question is set.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
namespace Apollo.Windows.Main.Screens.Reports.SurveyReport.Sheets
{
    public sealed class SurveyReportModel : ValidatableObservable
    {
        #region Private Fields

        private DateTime? _endDate;
        private DateTime? _startDate;
        private ObservableCollection<ObservableSurvey> _surveys;
        private ObservableSurvey _selectedSurvey;
        private ObservableCollection<ObservableSurveyQuestion> _surveyQuestions;
        private ObservableSurveyQuestion _selectedSurveyQuestion;
        private ObservableCollection<ObservableSurveyOption> _surveyOptions;
        private ObservableSurveyOption _selectedSurveyOption;
        private ObservableSurveyAnswer _selectedSurveyAnswer;
        private ObservablePagedCollection<ObservableSurveyAnswer> _surveyAnswers;
        #endregion Private Fields

        #region Public Constructors

        public SurveyReportModel()
        {
            // Données par défaut
            StartDate = DateTime.Today.AddMonths(-1);
            // Today plus one month, plus one day, minus one second, lands on 23:59:59 of the day
            // one month ahead. The EndDate setter rebuilds that same day at 23:59:59, so the
            // default range runs from midnight one month back to the end of the day one month
            // ahead.
            EndDate = DateTime.Today.AddMonths(1).AddDays(1).AddSeconds(-1);
        }

        #endregion Public Constructors

        #region Public Properties

        [Required]
        public DateTime? EndDate
        {
            get => _endDate;
            set
            {
                // The time of day is dropped and replaced with 23:59:59 so that a range ending on
                // a given day includes the whole day. The new DateTime has Unspecified kind, and
                // null stays null so Required validation can flag it.
                _endDate = value != null
                    ? new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 23, 59, 59)
                    : null;
                OnPropertyChanged("EndDate");
            }
        }

        [Required]
        public DateTime? StartDate
        {
            get => _startDate;
            set
            {
                // Snapped to midnight as the counterpart of EndDate, so any time that comes with
                // the picked date is ignored.
                _startDate = value != null
                    ? new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 0, 0, 0)
                    : null;
                OnPropertyChanged("StartDate");
            }
        }

        public ObservableCollection<ObservableSurvey> Surveys
        {
            get => _surveys;
            set
            {
                _surveys = value;
                OnPropertyChanged("Surveys");
            }
        }

        public ObservableSurvey SelectedSurvey
        {
            get => _selectedSurvey;
            // Unlike SelectedSurveyQuestion, changing the survey leaves the question list and the
            // selected question untouched.
            set
            {
                _selectedSurvey = value;
                OnPropertyChanged("SelectedSurvey");
            }
        }

        public ObservableCollection<ObservableSurveyQuestion> SurveyQuestions
        {
            get => _surveyQuestions;
            set
            {
                _surveyQuestions = value;
                OnPropertyChanged("SurveyQuestions");
            }
        }

        public ObservableSurveyQuestion SelectedSurveyQuestion
        {
            get => _selectedSurveyQuestion;
            set
            {
                _selectedSurveyQuestion = value;
                // Both collections are replaced even when the same question is picked again. This
                // happens before the notification below, so listeners of SelectedSurveyQuestion
                // already see empty options and answers.
                SurveyOptions = new ObservableCollection<ObservableSurveyOption>();
                SurveyAnswers = new ObservablePagedCollection<ObservableSurveyAnswer>(20);
                OnPropertyChanged("SelectedSurveyQuestion");
            }
        }

        public ObservableCollection<ObservableSurveyOption> SurveyOptions
        {
            get => _surveyOptions;
            set
            {
                _surveyOptions = value;
                OnPropertyChanged("SurveyOptions");
            }
        }

        public ObservableSurveyOption SelectedSurveyOption
        {
            get => _selectedSurveyOption;
            set
            {
                _selectedSurveyOption = value;
                OnPropertyChanged("SelectedSurveyOption");
            }
        }

        public ObservablePagedCollection<ObservableSurveyAnswer> SurveyAnswers
        {
            get => _surveyAnswers;
            set
            {
                _surveyAnswers = value;
                OnPropertyChanged("SurveyAnswers");
            }
        }

        public ObservableSurveyAnswer SelectedSurveyAnswer
        {
            get => _selectedSurveyAnswer;
            set
            {
                _selectedSurveyAnswer = value;
                OnPropertyChanged("SelectedSurveyAnswer");
            }
        }

        #endregion Public Properties
    }
}
