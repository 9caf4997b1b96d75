/*
 * Edits an existing mall game, or creates a new one, in a sheet with an information page and a
 * variables page. Construction sets the id and the name, then defers loading the model, the games
 * and the listeners to the dispatcher. The variables link stays disabled until that work finishes,
 * and stays off for a new game. Saving first validates, then either creates the game and swaps
 * this sheet for one showing the saved entity, or updates it through MallGameSheetModel. Unsaved
 * changes block page switches and offer to save.
 */
using Apollo.NavigationBases;
using Apollo.Observables;
using ApolloServiceProxy;
using Models;
using Localization = Apollo.PublicBase;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;

namespace Apollo.Windows.Main.Screens.MallGame.Sheets
{
    public partial class MallGameSheet : Sheet, ISavable, IParentSheet
    {
        /// <summary>
        /// Set only for a new-game sheet.
        /// </summary>
        private readonly Stopwatch _saveTimeStopwatch;
        private MallGameSheetModel _mallGameSheetModel;

        /// <summary>
        /// Chains to the private constructor first and then overrides SheetId. The dispatcher work
        /// queued there runs later, so it sees the new-tab SheetId and marks the model as a new
        /// tab.
        /// </summary>
        public MallGameSheet() : this(CreateNewMallGame(), LocalizationService.Globalization.Translate(nameof(Localization.NewMallGame)))
        {
            _saveTimeStopwatch = new Stopwatch();
            _saveTimeStopwatch.Start();
            SheetId = Constants.MallGameNewTabIdentifier;
            SheetName = $"[{LocalizationService.Globalization.Translate(nameof(Localization.NewMallGame))}]";

            // Disables the variables link for an unsaved game and fades it to 10% opacity.
            MallGameVariablesNavigationItem.IsEnabled = false;
            MallGameVariablesNavigationItem.Opacity = .1;
        }

        /// <summary>
        /// The sheet title becomes the game name followed by # and the Id.
        /// </summary>
        public MallGameSheet(ObservableMallGame mallGame) : this(mallGame, mallGame.GameName) { }

        private MallGameSheet(ObservableMallGame mallGame,string sheetName)
        {
            SheetId = mallGame.Id.ToString();
            SheetName = $"{sheetName} #{SheetId}";
            InitializeComponent();

            ChangeNavigationLinksActiveness(false);
            // Runs after construction finishes. It loads the model and games, attaches listeners,
            // shows the information page and enables the variables link only for a saved game.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                await ViewModelInitializer(mallGame);
                SetEventListeners();
                SetNavigation(InformationNavigationItem);
                _mallGameSheetModel.IsNewTab = SheetId == Constants.MallGameNewTabIdentifier;
                ChangeNavigationLinksActiveness(!_mallGameSheetModel.IsNewTab);
            }));
        }

        public TreeViewItem ActiveTreeViewItem { get; set; }

        /// <summary>
        /// The new game belongs to the current mall. It runs from midnight today to one year plus
        /// one day later minus one second, which is the last second of the same day next year.
        /// </summary>
        private static ObservableMallGame CreateNewMallGame() => new ObservableMallGame(
            new Models.MallGame()
            {
                MallCode = State.CurrentMallInfo.Code,
                CreatedDateTime = DateTime.Now,
                StartDate = DateTime.Today,
                EndDate = DateTime.Today.AddYears(1).AddDays(1).AddSeconds(-1)
            });

        public string IconText
        {
            get => PublicBase.ActionButtonTextSave;
            set { }
        }

        /// <summary>
        /// Returning true cancels a page switch. A dirty saved game prompts to save and blocks the
        /// switch. New-game sheets and clean data do not block.
        /// </summary>
        public bool CheckIsChangeData(TreeViewItem treeViewItem)
        {
            if (!IsDataDirty || SheetId == Constants.MallGameNewTabIdentifier)
                return false;

            AlertManager.ShowAlert(
                0,
                LocalizationService.Globalization.Translate(nameof(Localization.HaveUnsavedChanges)),
                LocalizationService.Globalization.Translate(nameof(Localization.SaveChanges)),
                LocalizationService.Globalization.Translate(nameof(Localization.Cancel)),
                LocalizationService.Globalization.Translate(nameof(Localization.Save)),
                n => { },
                p =>
                {
                    // Choosing save stores the changes with no success action.
                    Save(() => { });
                });

            return IsDataDirty;
        }

        public void OnSaveClick()
        {
            // Clicks are ignored while the stopwatch reads under 3000 ms. For an existing game the
            // stopwatch is null, so the lifted comparison is false and the save goes ahead.
            // Stopping the stopwatch freezes its reading, so later clicks pass.
            if (_saveTimeStopwatch?.ElapsedMilliseconds < 3000)
                return;
            
            _saveTimeStopwatch?.Stop();
            Save(() =>
            {
                App.GetMainWindow().ShowSaveSuccessAnimation();
                MallGameVariablePage.RefreshData();
            });
        }

        /// <summary>
        /// A game with validation errors shows a warning and returns to the information page.
        /// Otherwise successAction runs only if SaveInner reports success.
        /// </summary>
        private async void Save(Action successAction)
        {
            if (_mallGameSheetModel == null)
                return;

            if (_mallGameSheetModel.MallGame != null && _mallGameSheetModel.MallGame.HasErrors)
            {
                AlertManager.ShowAlert(code: 151,
                    LocalizationService.Globalization.Translate(nameof(Localization.Warning)),
                    LocalizationService.Globalization.Translate(nameof(Localization.MissingOrIncorrectData)) + "\r\n" + LocalizationService.Globalization.Translate(nameof(Localization.FieldValidError)),
                    LocalizationService.Globalization.Translate(nameof(Localization.Ok)),
                    p => { });

                SetNavigation(InformationNavigationItem);
                return;
            }

            if (await SaveInner())
                successAction?.Invoke();
        }

        /// <summary>
        /// The loading overlay is hidden in finally, whatever the outcome. A created game replaces
        /// this new-game sheet with a sheet for the returned entity. A failed update warns only
        /// while data is still dirty.
        /// </summary>
        private async Task<bool> SaveInner()
        {
            App.GetMainWindow().ShowLoading();
            try
            {
                if (SheetId == Constants.MallGameNewTabIdentifier)
                {
                    var newEntity = await _mallGameSheetModel.OnSave();
                    if (newEntity == null)
                        return false;

                    NavigationManager.GetActiveScreen().CloseSheet(Constants.MallGameNewTabIdentifier);
                    NavigationManager.SetActiveSheet(new MallGameSheet(newEntity));
                }
                else
                {
                    var isSuccess = await _mallGameSheetModel.OnUpdate();
                    if (!isSuccess && IsDataDirty)
                    {
                        AlertManager.ShowAlert(-1,
                            LocalizationService.Globalization.Translate(nameof(Localization.Warning)),
                            LocalizationService.Globalization.Translate(nameof(Localization.AnErrorOccurred)) + " " + LocalizationService.Globalization.Translate(nameof(Localization.TryAgainLater)),
                            LocalizationService.Globalization.Translate(nameof(Localization.Ok)),
                            p => { });
                        return false;
                    }

                    if (!isSuccess)
                        return false;
                }

                return true;
            }
            finally
            {
                App.GetMainWindow().HideLoading();
            }
        }

        public void SetEventListeners()
        {
            var mallGame = _mallGameSheetModel.MallGame;
            // Mirrors the game's IsChanged flag into IsDataDirty, which drives the unsaved-changes
            // prompt.
            mallGame.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ObservableMallGame.IsChanged))
                    IsDataDirty = mallGame.IsChanged;
            };
        }

        public void SetNavigation(TreeViewItem treeViewItem)
        {
            // Ignores null and the page already shown. Pending unsaved changes keep the current
            // page.
            if (treeViewItem == null || Equals(treeViewItem, ActiveTreeViewItem))
                return;

            if (CheckIsChangeData(treeViewItem))
                return;

            if (Equals(treeViewItem, InformationNavigationItem))
                ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, treeViewItem);
            else if (Equals(treeViewItem, MallGameVariablesNavigationItem))
            {
                // The variables page is refreshed before it is shown.
                MallGameVariablePage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, MallGameVariablePage, treeViewItem);
            }
        }

        public async Task ViewModelInitializer(ObservableMallGame mallGame)
        {
            // The model comes from DataContext. Games starts empty and is replaced only when the
            // game list request succeeds.
            _mallGameSheetModel = (MallGameSheetModel)DataContext;
            _mallGameSheetModel.MallGame = mallGame;
            _mallGameSheetModel.Games = new System.Collections.ObjectModel.ObservableCollection<Models.Game>();

            var gamesResult = await ApolloServiceProxy.Game.GetList();
            if (gamesResult.IsSuccessStatusCode)
                _mallGameSheetModel.Games = new System.Collections.ObjectModel.ObservableCollection<Models.Game>(gamesResult.Result);
        }

        private void MouseLeftButtonUpNavigation(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TreeView treeView))
                return;

            var treeViewItem = treeView.SelectedItem as TreeViewItem;
            SetNavigation(treeViewItem);
        }

        /// <summary>
        /// Only the variables link is affected.
        /// </summary>
        public void ChangeNavigationLinksActiveness(bool isActive)
        {
            SetControlStatus(MallGameVariablesNavigationItem, isActive);
        }
    }
}
