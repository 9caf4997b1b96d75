/*
 * Shows the list of surveys. Each time the sheet gets focus it fetches the active surveys from the
 * service, sorts them, and builds a new SurveyListModel that becomes the DataContext. The model's
 * PropertyChanged handler filters the list by title as the search text changes. Keyboard,
 * double-click and context-menu handlers open, toggle or clone the selected survey, mostly through
 * the model's OpenSelectedItemInNewTab or NavigationManager with a SurveySheet. The _isLoading
 * queue is shared between the property-change handler and the Enter key handler, so Enter can wait
 * for a pending search change before opening the selection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using RoutedEventArgs = System.Windows.RoutedEventArgs;
using TextBox = System.Windows.Controls.TextBox;

namespace Apollo.Windows.Main.Screens.Survey.Sheets
{
    /// <summary>
    /// Interaction logic for SurveyListSheet.xaml
    /// </summary>
    public partial class SurveyListSheet : Sheet, ISavable
    {
        private SurveyListModel _surveyListModel;
        /// <summary>
        /// One marker is enqueued for each search-string change, and every model PropertyChanged
        /// call first dequeues one. The queue is therefore empty again only after a later
        /// notification, and the Enter handler polls for that state.
        /// </summary>
        private readonly ConcurrentQueue<bool> _isLoading = new ConcurrentQueue<bool>();
        
        public SurveyListSheet()
        {
            SheetName = Globalization.Translate("List").ToUpper();
            SheetId = Constants.SurveyListTabIdentifier;
            // Not closable, so the list tab stays in the tab control.
            IsClosable = false;
            InitializeComponent();
        }

        public string IconText
        {
            get => PublicBase.ActionButtonTextAddNew;
            // The setter always throws, so IconText is effectively read-only and always returns
            // the add-new action text.
            set => throw new NotSupportedException();
        }

        public override void OnFocusSheet()
        {
            // Reloads from the service on every focus, replacing the model along with any search
            // text and selection.
            LoadFirstData();
        }

        #region Event Handling

        /// <summary>
        /// - Click on New opens new survey sheet in tab control
        /// </summary>
        public void OnSaveClick()
        {
            // On this sheet the ISavable save action means "new": it opens an empty SurveySheet
            // and saves nothing.
            ShowNewSurveyTab();
        }

        public void ShowNewSurveyTab()
        {
            NavigationManager.SetActiveSheet<SurveySheet>(new SurveySheet());
        }

        /// <summary>
        /// - Double Click on list opens new survey sheet in tab control
        /// </summary>
        private void GridSearchResultsOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _surveyListModel.OpenSelectedItemInNewTab();
        }


        /// <summary>
        /// Loads active surveys into the list
        /// </summary>
        private async void LoadFirstData()
        {
            var resp = await ApolloServiceProxy.Survey.GetSurveyList(ActivenessFilter.OnlyActives);
            // Sort order is active surveys first, then those whose InTimeInterval is true, then by
            // title; for example, an inactive "A" lands after an active "Z". On a failed response
            // Result is not read and the list is empty.
            var surveys = new ObservableCollection<ObservableSurvey>(resp.IsSuccessStatusCode
                ? resp.Result.Select(x => new ObservableSurvey(x))
                    .OrderByDescending(x => x.IsActive)
                    .ThenByDescending(x => x.InTimeInterval)
                    .ThenBy(x => x.Title)
                    .ToList()
                : Enumerable.Empty<ObservableSurvey>().ToList());

            // Surveys and SearchResults start as the same collection. Searching later replaces
            // SearchResults while Surveys keeps the full list to filter from.
            _surveyListModel = new SurveyListModel
            {
                Surveys = surveys,
                SearchResults = surveys
            };
            // Preselecting the first item lets Enter on an empty search box open it. The selection
            // is null when the list is empty.
            _surveyListModel.SelectedSurvey = _surveyListModel.Surveys.FirstOrDefault();
            DataContext = _surveyListModel;
            // Subscribes to the freshly created model, because the previous model instance is no
            // longer the DataContext.
            SetEventListeners();
        }

        #region Right Menu Operations

        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Assumes the sender is a TextBlock. Setting the placement target and IsOpen makes its
            // context menu open on a left click, anchored to that TextBlock.
            var contextMenu = ((TextBlock) sender).ContextMenu;
            if (contextMenu == null) return;
            contextMenu.PlacementTarget = (UIElement) sender;
            contextMenu.IsOpen = true;
        }

        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            var clickedItem = (MenuItem) sender;
            // The menu item's DataContext is the row's survey. Making it SelectedSurvey first
            // makes OpenSelectedItemInNewTab act on the clicked row rather than the highlighted
            // one.
            _surveyListModel.SelectedSurvey = (ObservableSurvey) clickedItem.DataContext;
            _surveyListModel.OpenSelectedItemInNewTab();
        }

        private void OnSurveyListModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Runs for every notification, whatever the property name, which is what drains the
            // marker left by an earlier search change.
            _isLoading.TryDequeue(out _);

            if (!(sender is SurveyListModel model)) return;

            if (e.PropertyName != nameof(SurveyListModel.SurveySearchString))
                return;

            if (string.IsNullOrWhiteSpace(model.SurveySearchString))
                model.SearchResults = _surveyListModel.SearchResults;
            _isLoading.Enqueue(true);

            // An empty or whitespace search restores the full list. Clearing the search box on
            // becoming visible relies on this path.
            if (string.IsNullOrWhiteSpace(model.SurveySearchString))
            {
                model.SearchResults = _surveyListModel.Surveys;
                return;
            }

            // Both the title and the search text pass through ComparableSituation and are then
            // compared with an ordinal substring test. A match is therefore only as loose as that
            // normalization makes it.
            var filteredList = _surveyListModel.Surveys.Where(x => x.Title.ComparableSituation().IndexOf(
                model.SurveySearchString.ComparableSituation(),
                StringComparison.Ordinal) != -1).ToList();

            model.SearchResults = filteredList;

            if (!filteredList.Any())
                return;

            // Selects the first match in both the model and the grid, so Enter opens the top
            // result. With no matches, the previous selection is left as it was.
            model.SelectedSurvey = filteredList.FirstOrDefault();
            GridSearchResults.SelectedIndex = 0;
        }

        private async void OnMakePassiveClick(object sender, RoutedEventArgs e)
        {
            var clickedItem = (MenuItem) sender;
            _surveyListModel.SelectedSurvey = (ObservableSurvey) clickedItem.DataContext;
            bool newState = !_surveyListModel.SelectedSurvey.IsActive;
            // The header is changed before the request and whatever its outcome. It names the next
            // action, so when newState is true (becoming active) it reads ToPassive.
            clickedItem.Header = newState ? Globalization.Translate("ToPassive") : Globalization.Translate("ToActive");
            var changes = new Dictionary<string, object>() { { "IsActive", newState } };
            var resp = await ApolloServiceProxy.Survey.Update(_surveyListModel.SelectedSurvey.Id, changes);

            if (resp.IsSuccessStatusCode)
            {
                // The local IsActive flips only after the server accepts the change.
                _surveyListModel.SelectedSurvey.IsActive = newState;
            }
        }

        #endregion

        /// <summary>
        /// General Hot Key Handling
        ///		- Enter key opens the selected survey
        ///		- Down & Up keys change selected
        /// </summary>
        private async void SearchBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            if (e.Key == Key.Enter)
            {
                // Selected anyway, so move to edit page
                if (textBox != null && string.IsNullOrWhiteSpace(textBox.Text))
                {
                    // With an empty box, this opens the selected survey directly, or a new survey
                    // when nothing is selected, for example when the list is empty.
                    var selected = _surveyListModel?.SelectedSurvey;
                    if (selected != null)
                    {
                        NavigationManager.SetActiveSheet<SurveySheet>(new SurveySheet(selected));
                    }
                    else
                    {
                        OnSaveClick();
                    }
                }
                else
                {
                    // With search text present, this polls every 100 ms on a worker thread until
                    // _isLoading is empty, then resumes here to open the selection and clear the
                    // box.
                    await Task.Run(() =>
                    {
                        while (!_isLoading.IsEmpty)
                            Thread.Sleep(100);
                    });
                    _surveyListModel.OpenSelectedItemInNewTab();
                    if (textBox != null) textBox.Text = string.Empty;
                }
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // Arrow keys do nothing when there are no results, which also avoids a modulo over
                // zero items below.
                if (_surveyListModel.SearchResults == null ||
                    !_surveyListModel.SearchResults.Any())
                    return;

                var selectedIndex = GridSearchResults.SelectedIndex;
                switch (e.Key)
                {
                    case Key.Up:
                        selectedIndex--;
                        break;
                    case Key.Down:
                        selectedIndex++;
                        break;
                }

                var maxCount = _surveyListModel.SearchResults.Count;
                // Selection wraps around. With 3 results, Up at index 0 gives -1, which becomes 2;
                // Down at 2 gives 3, which becomes 0; with no selection (-1), Down gives 0.
                if (selectedIndex < 0)
                    selectedIndex = maxCount - 1;
                else if (selectedIndex >= maxCount)
                    selectedIndex = 0;

                GridSearchResults.SelectedIndex = selectedIndex;

                // Keeps the newly selected row visible when the list is scrolled.
                if (GridSearchResults.SelectedItem != null)
                    GridSearchResults.ScrollIntoView(GridSearchResults.SelectedItem);
            }
        }

        /// <summary>
        /// Subscribes to model changes and focuses the search box when the sheet is shown
        /// </summary>
        private void SetEventListeners()
        {
            _surveyListModel.PropertyChanged += OnSurveyListModelPropertyChanged;
            Loaded += (s, e) => SearchBox.Focus();
            IsVisibleChanged += (s, e) =>
            {
                if (Visibility != Visibility.Visible) return;
                // At Render priority, each time the sheet becomes visible, the search string is
                // reset, which restores the full list through the property-change handler, and
                // focus returns to the search box.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    _surveyListModel.SurveySearchString = "";
                    SearchBox.Focus();
                }), DispatcherPriority.Render);
            };
        }

        #endregion

        #region Clone Functionality
        
        /// <summary>
        /// Event handler for clone click
        /// </summary>
        private void OnCloneClick(object sender, RoutedEventArgs e)
        {
            SetSelectedWithRightMenu(sender);
            OpenClonePopUp();
        }

        /// <summary>
        /// Helper function to set the selected survey according to right menu activation
        /// </summary>
        private void SetSelectedWithRightMenu(object sender)
        {
            var clickedItem = (MenuItem)sender;
            // The survey comes from the clicked menu item's DataContext, so the clone targets that
            // row.
            _surveyListModel.SelectedSurvey = (ObservableSurvey) clickedItem.DataContext;
        }

        /// <summary>
        /// Function that opens clone popup
        /// </summary>
        private void OpenClonePopUp()
        {
            var stackPanel = new StackPanel();
            var titleTextBox = new TextBox();
            stackPanel.Children.Add(new MaterialBox
            {
                Header = Globalization.Translate("Title"),
                Content = titleTextBox
            });

            // The cancel callback does nothing. The clone callback rejects an empty or whitespace
            // title with an error alert. When the clone succeeds, the whole list is reloaded so
            // the copy appears.
            AlertManager.ShowAlert(301,
                Globalization.Translate("Clone"),
                stackPanel,
                Globalization.Translate("Cancel"),
                Globalization.Translate("Clone"),
                _ => { },
                async _ =>
                {
                    if (string.IsNullOrWhiteSpace(titleTextBox.Text))
                    {
                        AlertManager.ShowAlert(170, Globalization.Translate("Error"), Globalization.Translate("MissingOrIncorrectData"),
                            Globalization.Translate("Ok"), ok => { }, true);
                        return;
                    }

                    var resp = await ApolloServiceProxy.Survey.Clone(_surveyListModel.SelectedSurvey.Id, titleTextBox.Text);
                    if (resp.IsSuccessStatusCode)
                    {
                        LoadFirstData();
                    }
                    else
                    {
                        AlertManager.ShowAlert(-1, Globalization.Translate("Error"), Globalization.Translate("AnErrorOccurred"),
                            Globalization.Translate("Ok"), ok => { }, true);
                    }
                }, true, true);
        }

        #endregion
    }
}
