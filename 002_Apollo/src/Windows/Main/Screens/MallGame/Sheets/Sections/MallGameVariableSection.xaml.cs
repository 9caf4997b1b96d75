/*
 * Loads a mall game's variables and current argument values into the parent sheet model, then
 * keeps the arguments in step with later edits. RefreshData takes the model from DataContext, so
 * it must run after DataContext is set; being async void, it cannot be awaited by callers. Each
 * variable's DefaultValue is seeded from its matching argument and then watched. Any change copies
 * it into that argument, adding one if none exists, and stamps the game's ModifiedDateTime.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Models;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Apollo.Windows.Main.Screens.MallGame.Sheets.Sections
{
    public partial class MallGameVariableSection : Sheet
    {
        private MallGameSheetModel _parentModel;

        public MallGameVariableSection()
        {
            InitializeComponent();
        }

        public async void RefreshData()
        {
            _parentModel = (MallGameSheetModel)DataContext;

            await InitMallGameArguments();
        }

        private async Task InitMallGameArguments()
        {
            // An unsaved game (Id 0) loads nothing and leaves the model's collections as they
            // were.
            if (_parentModel.MallGame.Id == 0) return;

            var gameVariables = await Function.Waiter(() => ApolloServiceProxy.GameVariable.GetList(_parentModel.MallGame.GameId), Container);
            if (!gameVariables.IsSuccessStatusCode) return;

            _parentModel.GameVariables = new ObservableCollection<ObservableGameVariable>(gameVariables.Result.Select(x => new ObservableGameVariable(x)));

            // Campaigns are fetched only when some variable has the Campaign type; a failed fetch
            // leaves Campaigns unchanged.
            if (_parentModel.GameVariables.Any(x => x.Type == (int)GameVariableType.Campaign))
            {
                var campaigns = await Function.Waiter(() => ApolloServiceProxy.Campaign.GetList(), Container);
                if (campaigns.IsSuccessStatusCode)
                    _parentModel.Campaigns = new ObservableCollection<ObservableCampaign>(new List<ObservableCampaign>(campaigns.Result.Select(x => new ObservableCampaign(x)).ToList()));
            }


            var arguments = await Function.Waiter(() => ApolloServiceProxy.MallGameArgument.GetList(_parentModel.MallGame.Id), Container);
            // On failure an empty list is used, so the lookups and Add calls that follow still
            // work.
            _parentModel.MallGameArguments = arguments.IsSuccessStatusCode ? new ObservableList<ObservableMallGameArgument>(arguments.Result.Select(x => new ObservableMallGameArgument(x))) : new ObservableList<ObservableMallGameArgument>();

            foreach (ObservableGameVariable gameVariable in _parentModel.GameVariables)
            {
                ObservableMallGameArgument arg = _parentModel.MallGameArguments.FirstOrDefault(x => x.GameVariableId == gameVariable.Id);
                // Example: a default of "5" with an argument of "10" becomes "10"; with no
                // argument, or a null value, "5" stays. Seeding happens before the subscription
                // below, so it does not trigger the handler.
                gameVariable.DefaultValue = arg?.Value ?? gameVariable.DefaultValue;

                gameVariable.PropertyChanged += GameVariable_PropertyChanged;
            }
        }

        /// <summary>
        /// Runs for every property change on the variable, because e.PropertyName is not checked.
        /// The first edit adds an argument; later edits find and update that same argument by
        /// GameVariableId.
        /// </summary>
        private void GameVariable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ObservableGameVariable gameVariable = (ObservableGameVariable)sender;
            ObservableMallGameArgument targetMallGameArgument = _parentModel.MallGameArguments.FirstOrDefault(x => x.GameVariableId == gameVariable.Id);

            if (targetMallGameArgument != null)
            {
                targetMallGameArgument.Value = gameVariable.DefaultValue;
            }
            else
            {
                ObservableMallGameArgument newMallGameArgument = new ObservableMallGameArgument(new MallGameArgument
                {
                    MallGameId = _parentModel.MallGame.Id,
                    GameVariableId = gameVariable.Id,
                    Value = gameVariable.DefaultValue
                });

                _parentModel.MallGameArguments.Add(newMallGameArgument);
            }

            _parentModel.MallGame.ModifiedDateTime = DateTime.Now;
        }
    }
}
