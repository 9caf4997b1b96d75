/*
 * Shows the mall game list sheet. It loads mall games and game names from the service and binds
 * them through MallGameListModel. It filters them as the search text changes and opens a game in
 * its own sheet on double click, edit or Enter. Each time the sheet or screen gains focus, the
 * data is loaded again. The search handler and the Enter key share a queue, so Enter waits until
 * filtering has assigned its results.
 */
using Apollo.NavigationBases;
using Apollo.Observables;
using ApolloServiceProxy;
using Models;
using Localization = Apollo.PublicBase;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;

namespace Apollo.Windows.Main.Screens.MallGame.Sheets
{
    public partial class MallGameListSheet : Sheet, ISavable
    {
        private MallGameListModel _mallGameListModel;
        /// <summary>
        /// Works as a pending flag. The search handler adds an entry before it assigns new results.
        /// That assignment re-enters the handler, whose first step removes the entry. Enter waits
        /// until the queue is empty.
        /// </summary>
        private readonly ConcurrentQueue<bool> _isLoading = new ConcurrentQueue<bool>();

        public MallGameListSheet()
        {
            SheetName = LocalizationService.Globalization.Translate(nameof(Localization.List)).ToUpper();
            SheetId = Constants.MallGameListTabIdentifier;
            IsClosable = false;
            InitializeComponent();
        }
        
        /// <summary>
        /// Label for the sheet's action button. The setter ignores any value.
        /// </summary>
        public string IconText
        {
            get => PublicBase.ActionButtonTextAddNew;
            set { }
        }

        public override void OnFocusSheet()
        {
            LoadFirstData();
        }

        public override void OnFocusScreen(bool isFirstActivation)
        {
            LoadFirstData();
        }

        public void OnSaveClick()
        {
            ShowNewMallGameTab();
        }

        public void ShowNewMallGameTab()
        {
            NavigationManager.SetActiveSheet(new MallGameSheet());
        }

        private void GridSearchResultsOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _mallGameListModel.OpenSelectedItemInNewTab();
        }

        /// <summary>
        /// Each run builds a new model from fresh service data, makes it the DataContext and only
        /// then attaches listeners. Handlers that use _mallGameListModel rely on this having run.
        /// </summary>
        private async void LoadFirstData()
        {
            var mallGameResult = await ApolloServiceProxy.MallGame.GetList();
            // A failed list request gives an empty list. Later end dates come first. Among equal
            // end dates the higher Id comes first, so Ids 7 and 9 ending together list 9 first.
            var mallGames = new ObservableCollection<ObservableMallGame>(mallGameResult.IsSuccessStatusCode
                ? mallGameResult.Result.Select(x => new ObservableMallGame(x)).OrderByDescending(x=>x.EndDate).ThenByDescending(x=>x.Id).ToList()
                : Enumerable.Empty<ObservableMallGame>().ToList());

            var gamesResult = await ApolloServiceProxy.Game.GetList();
            // Names are matched by GameId. If the request fails, no names are assigned, and a game
            // with no match gets a null name.
            if (gamesResult.IsSuccessStatusCode)
            {
                foreach (var mallGame in mallGames)
                    mallGame.GameName = gamesResult.Result.FirstOrDefault(x => x.Id == mallGame.GameId)?.Name;
            }

            _mallGameListModel = new MallGameListModel
            {
                MallGames = mallGames,
                SearchResults = mallGames
            };
            // Selects the first game so that Enter on an empty search box opens it.
            _mallGameListModel.SelectedMallGame = _mallGameListModel.MallGames.FirstOrDefault();

            DataContext = _mallGameListModel;
            SetEventListeners();
        }

        /// <summary>
        /// Opens the text block's context menu on left click, anchored to that block. A block
        /// without a menu is ignored.
        /// </summary>
        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var element = (TextBlock)sender;
            var menu = element.ContextMenu;
            if (menu == null)
                return;

            menu.PlacementTarget = element;
            menu.IsOpen = true;
        }

        private void OnEditClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var target = (MenuItem)sender;
            _mallGameListModel.SelectedMallGame = (ObservableMallGame) target.DataContext;
            _mallGameListModel.OpenSelectedItemInNewTab();
        }

        private void OnMallGameListModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Any property change removes one pending entry, including the SearchResults
            // assignment this handler makes. That re-entry is what empties the queue for a waiting
            // Enter.
            _isLoading.TryDequeue(out _);

            if (!(sender is MallGameListModel model))
                return;

            // Only search text changes filter the list.
            if (propertyChangedEventArgs.PropertyName != nameof(MallGameListModel.MallGameSearchString))
                return;

            if (string.IsNullOrWhiteSpace(model.MallGameSearchString))
                model.SearchResults = _mallGameListModel.SearchResults;

            _isLoading.Enqueue(true);
            // Blank or whitespace text restores the full list.
            if (string.IsNullOrWhiteSpace(model.MallGameSearchString))
            {
                model.SearchResults = _mallGameListModel.MallGames;
                return;
            }

            // A game matches when the search text appears anywhere in its game name. Both sides
            // are passed through ComparableSituation and compared ordinally.
            var result = _mallGameListModel.MallGames.Where(x => x.GameName.ComparableSituation().IndexOf(model.MallGameSearchString.ComparableSituation(), StringComparison.Ordinal) != -1).ToList();
            model.SearchResults = result;

            // The first match becomes the selection and grid row 0 is highlighted. No match clears
            // the selection.
            if (result.Any())
            {
                model.SelectedMallGame = result.FirstOrDefault();
                GridSearchResults.SelectedIndex = 0;
            }
            else
            {
                model.SelectedMallGame = null;
            }
        }

        private async void SearchBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;

            switch (e.Key)
            {
                // Enter in an empty box opens the selection in a new sheet, or a blank new game
                // sheet when nothing is selected.
                case Key.Enter when textBox != null && string.IsNullOrWhiteSpace(textBox.Text):
                {
                    var selected = _mallGameListModel?.SelectedMallGame;
                    if (selected != null)
                        NavigationManager.SetActiveSheet(new MallGameSheet(selected));
                    else
                        OnSaveClick();
                    break;
                }
                // Enter after typing waits off the UI thread, polling every 100 ms, until the
                // results are assigned. It then opens the selection and clears the box.
                case Key.Enter:
                    {
                        await Task.Run(() =>
                        {
                            while (!_isLoading.IsEmpty)
                                Thread.Sleep(100);
                        });

                        _mallGameListModel.OpenSelectedItemInNewTab();
                        if (textBox != null)
                            textBox.Text = string.Empty;
                        break;
                    }
                case Key.Up:
                case Key.Down:
                    {
                        if (_mallGameListModel.SearchResults == null || !_mallGameListModel.SearchResults.Any())
                            break;

                        var index = GridSearchResults.SelectedIndex;
                        switch (e.Key)
                        {
                            case Key.Up:
                                index--;
                                break;
                            case Key.Down:
                                index++;
                                break;
                        }

                        // The selection wraps around at both ends. With 5 results, Up from row 0
                        // gives -1 and moves to row 4, and Down from row 4 gives 5 and moves to
                        // row 0.
                        var totalCount = _mallGameListModel.SearchResults.Count;
                        if (index < 0)
                            index = totalCount - 1;
                        else if (index >= totalCount)
                            index = 0;

                        GridSearchResults.SelectedIndex = index;
                        if (GridSearchResults.SelectedItem != null)
                            GridSearchResults.ScrollIntoView(GridSearchResults.SelectedItem);
                        break;
                    }
            }
        }
        
        private void SetEventListeners()
        {
            _mallGameListModel.PropertyChanged += OnMallGameListModelPropertyChanged;
            
            Loaded += (s, e) => { SearchBox.Focus(); };

            // When the sheet becomes visible, the search text is cleared at Render priority, which
            // restores the full list through the search handler. The search box is then refocused.
            IsVisibleChanged += (s, e) =>
            {
                if (Visibility == System.Windows.Visibility.Visible)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _mallGameListModel.MallGameSearchString = "";
                        SearchBox.Focus();
                    }), System.Windows.Threading.DispatcherPriority.Render);
                }
            };
        }
    }
}
