/*
 * Editor sheet for one survey, used both for a new unsaved survey and for an existing one, with an
 * information pane and a questions-and-options pane. Construction sets the sheet id and name, then
 * defers loading to the dispatcher. That deferred step fetches the survey and member filters,
 * fills the shared SurveySheetModel, attaches listeners and shows the information pane. Saving
 * validates first, then either inserts a new survey and replaces this tab with a sheet for the
 * stored one, or updates the existing survey. The survey's IsChanged flag drives IsDataDirty,
 * which gates switching between panes.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using LocalizationService;
using Models;

namespace Apollo.Windows.Main.Screens.Survey.Sheets
{
    public partial class SurveySheet : ISavable, IParentSheet
    {
        /// <summary>
        /// The pane currently shown; SetNavigation compares against it to skip reselecting the same
        /// item.
        /// </summary>
        public TreeViewItem ActiveTreeViewItem { get; set; }
        /// <summary>
        /// Created only by the parameterless constructor, so the save delay in OnSaveClick applies
        /// only to new surveys; for existing ones the ?. yields null and the comparison is false.
        /// </summary>
        private readonly Stopwatch _saveTimeStopwatch;
        private SurveySheetModel _surveySheetModel;

        /// <summary>
        /// The chained constructor runs first and queues its deferred load; this body then replaces
        /// the id derived from the unsaved survey with the placeholder tab id before that load
        /// runs.
        /// </summary>
        public SurveySheet() : this(CreateNewSurvey(), Globalization.Translate("NewSurvey"))
        {
            _saveTimeStopwatch = new Stopwatch();
            _saveTimeStopwatch.Start();
            SheetId = Constants.SurveyNewTabIdentifier;
            SheetName = "[" + Globalization.Translate("NewSurvey") + "]";
            // Stays disabled until the survey is stored; the deferred load keeps it inactive
            // because SheetId equals the new-tab identifier by then.
            QuestionAndOptionsNavigationItem.IsEnabled = false;
            QuestionAndOptionsNavigationItem.Opacity = 0.1;
        }

        private static ObservableSurvey CreateNewSurvey()
        {
            // Today plus one year plus one day, minus one second, makes the survey end at 23:59:59
            // on the same calendar day one year on.
            var survey = new Models.Survey
            {
                IsActive = true,
                MallCode = State.CurrentMallInfo.Code,
                CreatedDateTime = DateTime.Now,
                BeginDateTime = DateTime.Today,
                EndDateTime = DateTime.Today.AddYears(1).AddDays(1).AddSeconds(-1),
                IsInfoUsersAnswerTheQuestion = true
            };
            

            return new ObservableSurvey(survey);
        }
        
        public SurveySheet(ObservableSurvey survey) : this(survey, survey.Title)
        {
        }

        /// <summary>
        /// The survey id doubles as the tab id so an open survey can be found again; a null survey
        /// gives a null id.
        /// </summary>
        public static string GenerateSheetId(ObservableSurvey observableSurvey)
        {
            return observableSurvey?.Id.ToString();
        }

        private SurveySheet(ObservableSurvey survey, string sheetName)
        {
            SheetId = GenerateSheetId(survey);
            
            SheetName = sheetName;
            
            InitializeComponent();
            
            ChangeNavigationLinksActiveness(false);

            // Queued on the dispatcher so the constructor returns before the async service calls,
            // and so that for a new survey the placeholder id is already set when this runs.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                await ViewModelInitializer(survey);
                
                SetEventListeners();
         
                SetNavigation(InformationNavigationItem);
                
                ChangeNavigationLinksActiveness(SheetId != Constants.SurveyNewTabIdentifier);
            }));
        }

        public string IconText
        {
            get => PublicBase.ActionButtonTextSave;
            set { }
        }

        /// <summary>
        /// Returns true only for an existing survey with unsaved changes, which keeps SetNavigation
        /// on the current pane. The alert offers to save, but navigation is not retried afterwards.
        /// </summary>
        public bool CheckIsChangeData(TreeViewItem treeViewItem)
        {
            if (!IsDataDirty || SheetId == Constants.SurveyNewTabIdentifier)
            {
                return false;
            }

            AlertManager.ShowAlert(0,
                Globalization.Translate("HaveUnsavedChanges"), Globalization.Translate("SaveChanges"),
                Globalization.Translate("Cancel"), Globalization.Translate("Save"), n =>
                {
                }, p =>
                {
                    Save(() =>
                    {
                    });
                }, true, true);

            // Returned while the alert is still open, so the caller does not wait on the user's
            // choice.
            return IsDataDirty;
        }

        public void OnSaveClick()
        {
            // For a new survey, clicks within the first three seconds after opening are ignored.
            if (_saveTimeStopwatch?.ElapsedMilliseconds < 3000)
            {
                return;
            }

            // After a successful save the questions are reloaded from the service.
            Save(() =>
            {
                App.GetMainWindow().ShowSaveSuccessAnimation();
                QuestionAndOptionsPage.RefreshData();
            });
        }

        private bool CheckSurveyDateTime()
        {
            // A begin after the end blocks the save; equal times pass.
            if(_surveySheetModel.Survey.BeginDateTime > _surveySheetModel.Survey.EndDateTime)
            {
                AlertManager.ShowAlert(153, Globalization.Translate("Warning"), Globalization.Translate("GreatStartDateError") ?? "", Globalization.Translate("Ok"), p => { }, true);
                return false;
            }

            return true;
        }

        private async void Save(Action successAction)
        {
            if (_surveySheetModel == null)
            {
                return;
            }

            // Field validation errors stop the save and switch back to the information pane.
            if (_surveySheetModel.Survey != null && _surveySheetModel.Survey.HasErrors)
            {
                AlertManager.ShowAlert(151, Globalization.Translate("Warning"),
                    Globalization.Translate("MissingOrIncorrectData") + "\r\n" +
                    Globalization.Translate("FieldValidError"), Globalization.Translate("Ok"), p => { }, true);
                SetNavigation(InformationNavigationItem);
                return;
            }
            
            if (await SaveInner())
            {
                successAction?.Invoke();
            }
        }

        private async Task<bool> SaveInner()
        {
            if (!CheckSurveyDateTime())
            {
                return false;
            }

            // The finally below hides the loading overlay on every exit, including the early false
            // returns and exceptions.
            App.GetMainWindow().ShowLoading();

            try
            {
                // New survey: insert it, close the placeholder tab, and open a fresh sheet for the
                // returned survey, whose id becomes its tab id.
                if (SheetId == Constants.SurveyNewTabIdentifier)
                {
                    var surveyInsertResult = await _surveySheetModel.OnSave();

                    if (surveyInsertResult == null)
                    {
                        return false;
                    }
        
                    NavigationManager.GetActiveScreen().CloseSheet(Constants.SurveyNewTabIdentifier);
        
                    NavigationManager.SetActiveSheet(new SurveySheet(surveyInsertResult));
                }
                else
                {
                    var isSurveyUpdated = await _surveySheetModel.OnUpdate();

                    // A failed update shows a warning only when there were changes; with nothing
                    // dirty it returns false silently.
                    if (!isSurveyUpdated && IsDataDirty)
                    {
                        AlertManager.ShowAlert(-1,
                            Globalization.Translate("Warning"),
                            Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"),
                            Globalization.Translate("Ok"), p => { }, true);
                        return false;
                    }

                    if (!isSurveyUpdated)
                    {
                        return false;
                    }
                }

                return true;
            }
            finally
            {
                App.GetMainWindow().HideLoading();
            }
        }

        /// <summary>
        /// IsChanged is mirrored into IsDataDirty; a Title change renames the tab in upper case,
        /// except on the placeholder tab of an unsaved survey.
        /// </summary>
        public void SetEventListeners()
        {
            var survey = _surveySheetModel.Survey;
            survey.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case "IsChanged":
                        IsDataDirty = survey.IsChanged;
                        break;
                    case "Title":
                        if (SheetId != Constants.SurveyNewTabIdentifier)
                        {
                            Dispatcher.BeginInvoke(new Action(() => SheetName = survey.Title.ToUpper()));
                        }

                        break;
                }
            };
        }

        /// <summary>
        /// Ignores null and the already active item, and stays put when CheckIsChangeData reports
        /// unsaved changes. Switching to the questions pane reloads it first.
        /// </summary>
        public void SetNavigation(TreeViewItem treeViewItem)
        {
            if (treeViewItem == null || treeViewItem.Equals(ActiveTreeViewItem))
            {
                return;
            }

            if (CheckIsChangeData(treeViewItem))
            {
                return;
            }

            if (treeViewItem.Equals(InformationNavigationItem))
            {
                ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, treeViewItem);
            }
            else if (treeViewItem.Equals(QuestionAndOptionsNavigationItem))
            {
                QuestionAndOptionsPage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, QuestionAndOptionsPage, treeViewItem);
            }
        }

        /// <summary>
        /// If fetching the survey fails, the passed-in copy is used. Member filters start with a
        /// translated choose entry whose value is null, followed by one name/Guid pair per filter;
        /// if that call fails, MemberFilters is left as it was.
        /// </summary>
        public async Task ViewModelInitializer(ObservableSurvey survey)
        {
            _surveySheetModel = (SurveySheetModel)DataContext;

            var surveyGetResult = await ApolloServiceProxy.Survey.Get(survey.Id);
            var surveySheetSurvey = surveyGetResult.IsSuccessStatusCode
                ? new ObservableSurvey(surveyGetResult.Result)
                : survey;

            var memberFilterGetResult = await ApolloServiceProxy.MemberFilter.GetList();
            if (memberFilterGetResult.IsSuccessStatusCode)
            {
                _surveySheetModel.MemberFilters = new System.Collections.Generic.List<Tuple<string, string>>
                    {new Tuple<string, string>(LocalizationService.Globalization.Translate("PleaseChoose"), null)};

                foreach (var memberFilter in memberFilterGetResult.Result)
                {
                    _surveySheetModel.MemberFilters.Add(new Tuple<string, string>(memberFilter.Name, memberFilter.Guid));
                }
            }

            _surveySheetModel.Survey = surveySheetSurvey;
            // A fresh model drops any earlier selections before the section reloads from it.
            _surveySheetModel.QuestionAndOptionsModel = new Sections.QuestionAndOptionsModel();
            QuestionAndOptionsPage.RefreshData();
        }

        /// <summary>
        /// Navigates on mouse release using the tree's selected item; a selection that is not a
        /// TreeViewItem becomes null, which SetNavigation ignores.
        /// </summary>
        private void MouseLeftButtonUpNavigation(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TreeView treeView))
            {
                return;
            }

            var selectedTreeViewItem = treeView.SelectedItem as TreeViewItem;

            SetNavigation(selectedTreeViewItem);
        }

        /// <summary>
        /// Only the questions-and-options link is toggled; the information link stays usable.
        /// </summary>
        public void ChangeNavigationLinksActiveness(bool isActive)
        {
            SetControlStatus(QuestionAndOptionsNavigationItem, isActive);
        }
    }
}
