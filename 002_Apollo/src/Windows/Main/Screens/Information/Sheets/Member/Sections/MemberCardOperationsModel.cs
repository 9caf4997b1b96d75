/*
 * Backs the member card section. It validates and submits a new card number, revokes the member's
 * current card with a description, and loads the card history and whether a card printer is
 * configured. Every server call is keyed by the parent model's member mobile phone, so the parent
 * must have a Member before any method runs. The add and revoke methods show an alert for some
 * failing HTTP statuses and report thrown exceptions to Sentry with context. Each returns a bool
 * that the view uses to decide whether to update the member and reload the list through InitModel.
 */
using Apollo.Helpers;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using RavenClientProxy;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net;
using System.Threading.Tasks;
using System.Windows;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public class MemberCardOperationsModel : ValidatableObservable
    {
        #region Private Fields

        /// <summary>
        /// The member is read through the parent on every call, so a member replaced on the parent
        /// is used without rebuilding this model.
        /// </summary>
        private readonly MemberPageModel _parentModel;
        private string _description;
        private string _newCardNumber;

        private Visibility _cardPrinterButtonVisibility;
        private ObservableList<CardHistory> _cards;

        #endregion Private Fields

        #region Public Constructors

        public MemberCardOperationsModel(MemberPageModel parentModel)
        {
            _parentModel = parentModel;
        }

        #endregion Public Constructors

        #region Public Properties

        [MaxLength(250)]
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// Required rejects null and, by default, empty strings, so the empty value the view resets
        /// this to fails validation until the user types; 16 matches the text box limit in the
        /// view.
        /// </summary>
        [Required]
        [MaxLength(16)]
        public string NewCardNumber
        {
            get => _newCardNumber;
            set
            {
                _newCardNumber = value;
                OnPropertyChanged(nameof(NewCardNumber));
            }
        }

        public Visibility CardPrinterButtonVisibility
        {
            get => _cardPrinterButtonVisibility;
            set
            {
                _cardPrinterButtonVisibility = value;
                OnPropertyChanged(nameof(CardPrinterButtonVisibility));
            }
        }

        public ObservableList<CardHistory> Cards
        {
            get => _cards;
            set
            {
                _cards = value;
                OnPropertyChanged(nameof(Cards));
            }
        }
        #endregion Public Properties

        #region Public Methods

        public async Task<bool> AddNewCardNumber()
        {
            // A non-null error set for NewCardNumber counts as invalid: the server is not
            // contacted and false is returned, so the caller does not apply the number.
            if (GetErrors(nameof(NewCardNumber)) != null)
            {
                AlertManager.ShowAlert(151, Globalization.Translate("Warning"),
                    Globalization.Translate("MissingOrIncorrectData") + "\r\n" + Globalization.Translate("FieldValidError"),
                    Globalization.Translate("Ok"), p => { });
                return false;
            }

            try
            {
                var result = await Card.GiveCard(NewCardNumber, _parentModel.Member.MobilePhone);
                // Only three statuses get a specific alert; any other failing status shows nothing
                // here but still yields false below. For example, a 409 shows the already-exists
                // alert and then returns false.
                switch (result.StatusCode)
                {
                    case HttpStatusCode.Conflict:
                        AlertManager.ShowAlert(233, Globalization.Translate("Warning"),
                            Globalization.Translate("CardNumberAlreadyExists"), Globalization.Translate("Ok"),
                            p => { });
                        break;

                    case HttpStatusCode.BadRequest:
                        AlertManager.ShowAlert(234, Globalization.Translate("Error"),
                            Globalization.Translate("InvalidCardNumber"), Globalization.Translate("Ok"),
                            p => { });
                        break;

                    case HttpStatusCode.NotFound:
                        AlertManager.ShowAlert(-1, Globalization.Translate("Error"),
                            Globalization.Translate("AnErrorOccurred"), Globalization.Translate("Ok"),
                            p => { });
                        break;
                }

                return result.IsSuccessStatusCode;
            }
            catch (Exception exception)
            {
                // The extras record the signed-in user's token info, the member as JSON, the
                // attempted number and the active screen name, so the captured exception can be
                // matched to what was on screen.
                var extras = new Dictionary<string, object>
                {
                    ["CurrentUserTokenInfo"] = JsonHelper.ToJson(State.CurrentUserTokenInfo),
                    ["ApolloMember"] = JsonHelper.ToJson(_parentModel.Member),
                    ["NewCardNumber"] = NewCardNumber,
                    ["ActiveScreen"] = NavigationManager.GetActiveScreen().ScreenName,
                };
                Sentry.CaptureExceptionAsync(exception, extras, State.CurrentMallInfo.Code);
                return false;
            }
        }

        public async Task<bool> RevokeCardNumber()
        {
            var member = _parentModel.Member;

            try
            {
                // Revokes whatever card number the member currently holds; Description may be null
                // or empty, since this method runs no validation.
                var result = await Card.CardCancellation(member.CardNumber, member.MobilePhone, Description);
                // Only BadRequest gets an alert; other failing statuses return false without one.
                if (result.StatusCode == HttpStatusCode.BadRequest)
                {
                    AlertManager.ShowAlert(-1, Globalization.Translate("Error"),
                            Globalization.Translate("AnErrorOccurred"), Globalization.Translate("Ok"),
                            p => { });
                }

                return result.IsSuccessStatusCode;
            }
            catch (Exception exception)
            {
                // The revoked card number is logged under the same NewCardNumber key the add path
                // uses.
                var extras = new Dictionary<string, object>
                {
                    ["CurrentUserTokenInfo"] = JsonHelper.ToJson(State.CurrentUserTokenInfo),
                    ["ApolloMember"] = JsonHelper.ToJson(member),
                    ["NewCardNumber"] = member.CardNumber,
                    ["ActiveScreen"] = NavigationManager.GetActiveScreen().ScreenName,
                };
                Sentry.CaptureExceptionAsync(exception, extras, State.CurrentMallInfo.Code);
                return false;
            }
        }

        public async Task InitModel()
        {
            var getCardsResult = await Card.GetList(_parentModel.Member.MobilePhone);
            // A failed lookup yields an empty list rather than null, so bindings to Cards always
            // see a collection after this runs.
            Cards = getCardsResult.IsSuccessStatusCode
                ? new ObservableList<CardHistory>(getCardsResult.Result) : new ObservableList<CardHistory>();

            var printerName = RegistryHelper.ReadValue(@"QUANODOR.Apollo\DefaultCardPrinter", "Name");
            // The print button is shown only when a default card printer name is stored in the
            // registry; the print handler in the view repeats the same read.
            CardPrinterButtonVisibility = !string.IsNullOrEmpty(printerName) ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion Public Methods
    }
}
