/*
 * Code-behind for a member's survey section. RefreshData must run first, because it stores the
 * MemberPageModel from DataContext that every other member uses. It loads the active and passive
 * surveys once and subscribes to the model's PropertyChanged event, so that each change of
 * SelectedSurvey reloads the questions through SetSurveys. Switching tabs selects the chosen
 * survey of the newly shown list, or else its first item.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Apollo.Observables;
using ApolloServiceProxy;
using LocalizationService;
using Models;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public partial class MemberSurveySection
    {
        private MemberPageModel _parentModel;
        public MemberSurveySection()
        {
            InitializeComponent();
        }


        public async void RefreshData()
        {
            _parentModel = (MemberPageModel)DataContext;
            await InitSurveys();
            await SetSurveys();
        }

        private async Task InitSurveys()
        {
            // Cached: once ActiveSurveys is set, neither list is fetched again, and the handler is
            // not re-attached.
            if (_parentModel.ActiveSurveys != null)  return;

            var activeData = await Function.Waiter(() => global::ApolloServiceProxy.Survey.GetSurveyList(ActivenessFilter.OnlyActives, _parentModel.Member.MobilePhone));
            // The active-survey call passes no control to Function.Waiter, while this one passes
            // PassiveSurveys.
            var passiveData = await Function.Waiter(() => global::ApolloServiceProxy.Survey.GetSurveyList(ActivenessFilter.OnlyPassives, _parentModel.Member.MobilePhone), PassiveSurveys);

            // A failed call yields an empty collection rather than null, so ActiveSurveys becomes
            // non-null and InitSurveys does not fetch again. Both lists are sorted by title.
            var actives = activeData.IsSuccessStatusCode ? new ObservableCollection<ObservableSurvey>(activeData.Result.Select(x => new ObservableSurvey(x)).OrderBy(x=>x.Title)) : new ObservableCollection<ObservableSurvey>();
            var passives = passiveData.IsSuccessStatusCode ? new ObservableCollection<ObservableSurvey>(passiveData.Result.Select(x => new ObservableSurvey(x)).OrderBy(x=>x.Title)) : new ObservableCollection<ObservableSurvey>();


            // Removing the handler before adding it keeps this section subscribed only once.
            _parentModel.PropertyChanged -= OnSelectedSurveyChanged;
            _parentModel.PropertyChanged += OnSelectedSurveyChanged;


            _parentModel.ActiveSurveys = actives;
            _parentModel.PassiveSurvey = passives;
        }

        private async void OnSelectedSurveyChanged(object o, PropertyChangedEventArgs args)
        {
            if (args.PropertyName== nameof(MemberPageModel.SelectedSurvey))
                await SetSurveys();
        }

        private async Task SetSurveys()
        {
            if (_parentModel.SelectedSurvey != null)
            {
                ObservableSurveyQuestionsItemsControl.IsEnabled = true;
                var sQuestionsResponse = await Function.Waiter(() =>
                    global::ApolloServiceProxy.SurveyQuestion.GetSurveyQuestionList(_parentModel.SelectedSurvey.Id, _parentModel.Member.MobilePhone, null, null, true), ObservableSurveyQuestionsItemsControl);

                // Questions with no survey options are dropped, and a failed call leaves an empty
                // collection.
                _parentModel.ObservableSurveyQuestions = sQuestionsResponse.IsSuccessStatusCode ? new ObservableCollection<ObservableSurveyQuestion>(sQuestionsResponse.Result.Where(x=>x.SurveyOptions.Any()).Select(x => new ObservableSurveyQuestion(x))) : new();
                
                // Questions of an inactive survey are still listed, but the control is disabled so
                // they cannot be answered.
                if (!_parentModel.SelectedSurvey.IsActive)
                {
                    ObservableSurveyQuestionsItemsControl.IsEnabled = false;
                }
            }
            else
            {
                // With nothing selected, the first active survey is chosen. If the model raises
                // PropertyChanged for that change, the handler calls SetSurveys again, which then
                // loads its questions. With no active surveys, the selection stays null.
                if (_parentModel.ActiveSurveys != null && _parentModel.ActiveSurveys.Any())
                    _parentModel.SelectedSurvey = _parentModel.ActiveSurveys.FirstOrDefault();
            }
        }

        private void OnTabChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_parentModel == null) return;
            // SelectionChanged also bubbles up from the ListViews inside the tabs, so only events
            // raised by the TabControl itself are handled.
            if (!(e.Source is TabControl)) return;

            // Expects each tab's content to be a Grid whose first child is the ListView of
            // surveys.
            var listView = (((((TabItem)e.AddedItems[0]).Content as Grid)?.Children[0]) as ListView);
            var selectedSurvey = listView?.SelectedItem as ObservableSurvey;

            
            if (selectedSurvey != null)
            {
                _parentModel.SelectedSurvey = selectedSurvey;
            }
            else
            {
                if (listView.Items.Count > 0)
                    _parentModel.SelectedSurvey = listView.Items[0] as ObservableSurvey;
                else
                    _parentModel.SelectedSurvey = null;
            }
        }


    }
}
