/*
 * Backs the mall game sheet with change-notifying properties and the two save paths. OnSave
 * creates a new game and returns it wrapped, or null on failure. OnUpdate first saves changed or
 * new arguments. It then updates the game only if the game itself changed, and finally accepts the
 * game's changes.
 */
using Apollo.NavigationBases;
using Models;
using Localization = Apollo.PublicBase;
using System.Collections.ObjectModel;
using Apollo.Observables;
using ApolloServiceProxy;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Apollo.Windows.Main.Screens.MallGame.Sheets
{
    public class MallGameSheetModel : Observable, ISavableModel<ObservableMallGame>
    {
        private ObservableMallGame _mallGame;
        private ObservableCollection<Models.Game> _games;
        private ObservableList<ObservableMallGameArgument> _mallGameArguments;
        private ObservableMallGameArgument _selectedMallGameArgument;
        private ObservableCollection<ObservableGameVariable> _gameVariables;
        private ObservableCollection<ObservableCampaign> _campaigns;
        private bool _isNewTab;

        /// <summary>
        /// Each setter stores the value and raises PropertyChanged with its name, so bindings
        /// refresh.
        /// </summary>
        public ObservableList<ObservableMallGameArgument> MallGameArguments
        {
            get => _mallGameArguments;
            set
            {
                _mallGameArguments = value;
                OnPropertyChanged(nameof(MallGameArguments));
            }
        }

        public ObservableMallGameArgument SelectedMallGameArgument
        {
            get => _selectedMallGameArgument;
            set
            {
                _selectedMallGameArgument = value;
                OnPropertyChanged(nameof(SelectedMallGameArgument));
            }
        }
        
        public ObservableCollection<ObservableGameVariable> GameVariables
        {
            get => _gameVariables;
            set
            {
                _gameVariables = value;
                OnPropertyChanged(nameof(GameVariables));
            }
        }

        public ObservableCollection<ObservableCampaign> Campaigns
        {
            get => _campaigns;
            set
            {
                _campaigns = value;
                OnPropertyChanged(nameof(Campaigns));
            }
        }

        public ObservableMallGame MallGame
        {
            get => _mallGame;
            set
            {
                _mallGame = value;
                OnPropertyChanged(nameof(MallGame));
            }
        }
        
        public ObservableCollection<Models.Game> Games
        {
            get => _games;
            set
            {
                _games = value;
                OnPropertyChanged(nameof(Games));
            }
        }

        /// <summary>
        /// Set by the sheet once loading finishes. It is true while the game has not yet been
        /// created.
        /// </summary>
        public bool IsNewTab
        {
            get => _isNewTab;
            set
            {
                _isNewTab = value;
                OnPropertyChanged(nameof(IsNewTab));
            }
        }

        /// <summary>
        /// On success the entity returned by Create is wrapped, not the local one, so the sheet
        /// opened next shows what the service returned.
        /// </summary>
        public async Task<ObservableMallGame> OnSave()
        {
            var result = await ApolloServiceProxy.MallGame.Create(_mallGame.Entity);
            // A bad request is reported to the user. Other failures only return null.
            if (result.StatusCode == HttpStatusCode.BadRequest)
            {
                AlertManager.ShowAlert(0,
                    LocalizationService.Globalization.Translate(nameof(Localization.Warning)),
                    LocalizationService.Globalization.Translate(nameof(Localization.AnErrorOccurred)) + " " + LocalizationService.Globalization.Translate(nameof(Localization.TryAgainLater)),
                    LocalizationService.Globalization.Translate(nameof(Localization.Ok)),
                    p => { });
            }
            
            return result.IsSuccessStatusCode ? new ObservableMallGame(result.Result) : null;
        }

        /// <summary>
        /// Returns false on a missing game or any failed request. True means the arguments and the
        /// game are saved.
        /// </summary>
        public async Task<bool> OnUpdate()
        {
            if (MallGame == null || _mallGame?.Entity == null)
                return false;

            if (MallGameArguments != null)
            {
                // Arguments are sent only when the list itself changed or an item changed. The
                // request carries the changed items and the new ones with Id 0.
                if (MallGameArguments.IsCollectionChanged || MallGameArguments.Any(x => x.IsChanged))
                {
                    var argumentsResult = await ApolloServiceProxy.MallGameArgument.CreateOrUpdate(
                    MallGameArguments.Where(x => x.IsChanged || x.Id == 0).Select(x => x.Entity).ToList());

                    // A failed argument save stops here, before the game is updated.
                    if (!argumentsResult.IsSuccessStatusCode)
                        return false;

                    // After the arguments are saved, only the ModifiedDateTime stamp that argument
                    // edits put on the game is taken back, so IsChanged below still holds the
                    // game's own edits and decides whether Update is called.
                    MallGame.ModifiedDateTime = (System.DateTime?)MallGame.GetOriginalValue(nameof(MallGame.ModifiedDateTime));
                }
            }

            if (MallGame.IsChanged)
            {
                var result = await ApolloServiceProxy.MallGame.Update(_mallGame.Entity);
                if (!result.IsSuccessStatusCode)
                    return false;
            }

            // Resets the game's changed state after a successful save.
            MallGame.AcceptChanges();
            return true;
        }
    }
}
