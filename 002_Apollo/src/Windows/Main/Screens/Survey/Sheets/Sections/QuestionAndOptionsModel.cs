/*
 * Bindable state for the survey question editor: the question list, the options shown for the
 * selected question, and the current question and option selections. Each setter stores the value
 * and raises PropertyChanged for that property. QuestionAndOptionsSection listens to these
 * notifications to rebuild the option list when SelectedQuestion changes. Replacing a collection
 * swaps the instance, so CollectionChanged handlers attached to the old instance stay with it.
 */
using System.Collections.ObjectModel;
using Apollo.Observables;
using Models;

namespace Apollo.Windows.Main.Screens.Survey.Sheets.Sections
{
    public class QuestionAndOptionsModel : Observable
    {
        private ObservableCollection<ObservableSurveyQuestion> _surveyQuestions;
        public ObservableCollection<ObservableSurveyQuestion> SurveyQuestions
        {
            get => _surveyQuestions;
            set
            {
                _surveyQuestions = value;
                OnPropertyChanged(nameof(SurveyQuestions));
            }
        }
        
        
        private ObservableSurveyQuestion _selectedQuestion;
        public ObservableSurveyQuestion SelectedQuestion
        {
            get => _selectedQuestion;
            set
            {
                _selectedQuestion = value;
                OnPropertyChanged(nameof(SelectedQuestion));
            }
        }

        private ObservableSurveyOption _selectedOption;
        public ObservableSurveyOption SelectedOption
        {
            get => _selectedOption;
            set
            {
                _selectedOption = value;
                OnPropertyChanged(nameof(SelectedOption));
            }
        }

        /// <summary>
        /// Holds a sorted copy of the selected question's options rather than the question's own
        /// collection; the section copies additions back to the question.
        /// </summary>
        private ObservableCollection<ObservableSurveyOption> _surveyOptions;
        public ObservableCollection<ObservableSurveyOption> SurveyOptions
        {
            get => _surveyOptions;
            set
            {
                _surveyOptions = value;
                OnPropertyChanged(nameof(SurveyOptions));
            }
        }
    }
}
