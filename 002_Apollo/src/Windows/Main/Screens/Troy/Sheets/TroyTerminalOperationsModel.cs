/*
 * Keeps the loaded terminals in one ObservableList and exposes them through a filtered
 * CollectionViewSource whose visible count is kept in NumberOfTotal. Setting SearchString
 * refreshes the filter, and every change to the view recomputes the count. AddNewPosTerminal and
 * Delete call the terminal service and show alerts for specific failure statuses. Both return
 * whether the status was a success; an exception is reported to Sentry and gives false. InitModel
 * clears the same list instance and refills it from the service, so the view stays attached to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Data;
using Apollo.NavigationBases;
using LocalizationService;
using Models;
using RavenClientProxy;

namespace Apollo.Windows.Main.Screens.Troy.Sheets
{
	public class TroyTerminalOperationsModel : ValidatableObservable, IListableModel
	{
		public TroyTerminalOperationsModel()
		{
			// The list must exist before the view is built, because the view's Source is this
			// instance.
			TroyTerminals = new ObservableList<TroyTerminal>();

			SearchResults = new CollectionViewSource {Source = TroyTerminals};
			// Items that are not terminals always pass. A terminal passes when the search text
			// appears, ignoring case, in its description, bank, shop number or terminal number
			// joined by newlines. A null search becomes an empty string, which matches everything.
			// Example: "ab" matches bank "ZAB Bank".
			SearchResults.View.Filter = o => !(o is TroyTerminal p) ||
					string.Join(Environment.NewLine, p.Description, p.Bank,
						p.ShopNumber, p.TerminalNumber).IndexOf(SearchString ?? "", StringComparison.CurrentCultureIgnoreCase) > -1;
			SearchResults.View.CollectionChanged += SearchResultsCollectionChanged;
		}

		private void SearchResultsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Counts only the items that pass the filter; a null view or an empty result gives 0.
			var values = SearchResults.View?.OfType<TroyTerminal>()?.ToArray();
			if (values is null || !values.Any())
			{
				NumberOfTotal = 0;
				return;
			}

			NumberOfTotal = values.Length;
		}

		#region Service

		public ObservableList<TroyTerminal> TroyTerminals { get; set; }

		/// <summary>
		/// Rejects the terminal when GetErrors for the TroyTerminal key returns anything non-null.
		/// Otherwise it sends the terminal to Create as a one-element list.
		/// </summary>
		public async Task<bool> AddNewPosTerminal(TroyTerminal model)
		{
			if (GetErrors(nameof(TroyTerminal)) is object)
			{
				AlertManager.ShowAlert(code: 151,
					headerText: Globalization.Translate(nameof(PublicBase.Warning)),
					details: Globalization.Translate(nameof(PublicBase.MissingOrIncorrectData)) + "\r\n" + Globalization.Translate(nameof(PublicBase.FieldValidError)),
					actionName: Globalization.Translate(nameof(PublicBase.Ok)),
					action: _ => { },
					autoCloseAfterAction: true);
				return false;
			}

			try
			{
				var result = await ApolloServiceProxy.TroyTerminal.Create(new List<TroyTerminal> {model});
				// Conflict, BadRequest, NotFound and NotAcceptable each show an alert, and
				// NotAcceptable shows the server's own Result text. Any other failing status
				// returns false with no alert.
				switch (result.StatusCode)
				{
					case HttpStatusCode.Conflict:
						AlertManager.ShowAlert(233,
							Globalization.Translate(nameof(PublicBase.Warning)),
							Globalization.Translate(nameof(PublicBase.ShopNumberAlreadyExists)),
							Globalization.Translate(nameof(PublicBase.Ok)), _ => { },
							autoCloseAfterAction: true);
						break;
					case HttpStatusCode.BadRequest:
						AlertManager.ShowAlert(234,
							Globalization.Translate(nameof(PublicBase.Error)),
							Globalization.Translate(nameof(PublicBase.InvalidShopNumber)),
							Globalization.Translate(nameof(PublicBase.Ok)), _ => { },
							autoCloseAfterAction: true);
						break;
					case HttpStatusCode.NotFound:
						AlertManager.ShowAlert(-1,
							Globalization.Translate(nameof(PublicBase.Error)),
							Globalization.Translate(nameof(PublicBase.AnErrorOccurred)),
							Globalization.Translate(nameof(PublicBase.Ok)), _ => { },
							autoCloseAfterAction: true);
						break;
					case HttpStatusCode.NotAcceptable:
						AlertManager.ShowAlert(-1,
							Globalization.Translate(nameof(PublicBase.Error)),
							result.Result,
							Globalization.Translate(nameof(PublicBase.Ok)), _ => { },
							autoCloseAfterAction: true);
						break;
				}
				return result.IsSuccessStatusCode;
			}
			catch (Exception e)
			{
				// The context sent with the exception holds the user token info, the terminal and
				// the active screen name. The capture call is not awaited.
				var args = new Dictionary<string, object>
				{
					["CurrentUserTokenInfo"] = State.CurrentUserTokenInfo.ToJson(),
					["NewTroyTerminal"] = model,
					["ActiveScreen"] = NavigationManager.GetActiveScreen().ScreenName,
				};

				Sentry.CaptureExceptionAsync(e, args, State.CurrentMallInfo.Code);
				return false;
			}
		}

		/// <summary>
		/// Deletes by id and alerts for BadRequest, NotAcceptable and Conflict. Other failures
		/// return false silently, and exceptions are reported as in AddNewPosTerminal.
		/// </summary>
		public async Task<bool> Delete(uint id)
		{
			try
			{
				var result = await ApolloServiceProxy.TroyTerminal.Delete(id);
				switch (result.StatusCode)
				{
					case HttpStatusCode.BadRequest:
						AlertManager.ShowAlert(-1,
							Globalization.Translate(nameof(PublicBase.Error)),
							Globalization.Translate(nameof(PublicBase.AnErrorOccurred)),
							Globalization.Translate(nameof(PublicBase.Ok)), _ => { },
							autoCloseAfterAction: true);
						break;

					case HttpStatusCode.NotAcceptable:
						AlertManager.ShowAlert(-1,
							Globalization.Translate(nameof(PublicBase.Error)),
							result.Result,
							Globalization.Translate(nameof(PublicBase.Ok)), _ => { },
							autoCloseAfterAction: true);
						break;
					case HttpStatusCode.Conflict:
						AlertManager.ShowAlert(233,
							Globalization.Translate(nameof(PublicBase.Warning)),
							Globalization.Translate(nameof(PublicBase.ShopNumberAlreadyExists)),
							Globalization.Translate(nameof(PublicBase.Ok)), _ => { },
							autoCloseAfterAction: true);
						break;
				}
				return result.IsSuccessStatusCode;
			}
			catch (Exception ex)
			{
				var args = new Dictionary<string, object>
				{
					["CurrentUserTokenInfo"] = State.CurrentUserTokenInfo.ToJson(),
					["PosTerminalId"] = id,
					["ActiveScreen"] = NavigationManager.GetActiveScreen().ScreenName,
				};

				Sentry.CaptureExceptionAsync(ex, args, State.CurrentMallInfo.Code);
				return false;
			}
		}

		public async Task InitModel()
		{
			if (TroyTerminals is null)
				TroyTerminals = new ObservableList<TroyTerminal>();
			// The list is cleared before the request, so a failed request leaves it empty.
			TroyTerminals.Clear();

			var result = await ApolloServiceProxy.TroyTerminal.GetList();
			if(result.IsSuccessStatusCode)
				result.Result.ForEach(TroyTerminals.Add);
		}

		private int _numberOfTotal;
		public int NumberOfTotal
		{
			get => _numberOfTotal;
			set
			{
				_numberOfTotal = value;
				OnPropertyChanged(nameof(NumberOfTotal));
			}
		}
		/// <summary>
		/// Intentionally empty; this list has no per-item tab.
		/// </summary>
		public void OpenSelectedItemInNewTab() { }

		private string _searchString;
		public string SearchString
		{
			get => _searchString;
			set
			{
				_searchString = value;
				// Refreshing before notifying reapplies the filter with the new text. The refresh
				// raises the view's CollectionChanged, which updates NumberOfTotal.
				SearchResults.View.Refresh();
				OnPropertyChanged(nameof(SearchString));
			}
		}

		public CollectionViewSource SearchResults { get; }
		#endregion

	}
}
