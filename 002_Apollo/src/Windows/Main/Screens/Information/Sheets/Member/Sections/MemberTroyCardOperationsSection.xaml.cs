/*
 * Handles a member's cards on the member sheet: giving the member a card, replacing a lost or
 * stolen card, and listing the member's card history. The section's click handlers build a popup
 * whose controls bind two-way to the shared MemberTroyCardOperationsModel. The popup's action
 * button calls the model, which sends the request with the member's mobile phone, shows an alert
 * for known failing status codes and reloads the history. On success the handler writes the new
 * number onto the member and closes the popup. RefreshData must run first, because it is what
 * takes the MemberPageModel from the DataContext for the handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ApolloServiceProxy;
using Apollo.Behaviours;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections;
using LocalizationService;
using Models;
using RavenClientProxy;
using Xceed.Wpf.Toolkit;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    /// <summary>
    /// Holds the popup's input values and the card history list. All three setters raise change
    /// notifications, so the bound popup controls and the history list follow each change. Both
    /// request methods read the member through the parent model at the moment they are called.
    /// </summary>
    public class MemberTroyCardOperationsModel : ValidatableObservable
    {
        private readonly MemberPageModel _parentModel;
        private string _description;
        private string _newCardNumber;
        private ObservableList<TroyCardHistory> _troyCards;

        public MemberTroyCardOperationsModel(MemberPageModel parentModel)
        {
            _parentModel = parentModel;
        }

        /// <summary>
        /// The attributes state the rules, but the lost-or-stolen popup checks only for an empty
        /// value before sending. Its text box caps input at the same 250 characters.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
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
        /// Kept to 16 characters here and by MaxLength on both popup text boxes, which also accept
        /// only positive integer input. After a successful request, the same value is copied onto
        /// the member.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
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

        public ObservableList<TroyCardHistory> TroyCards
        {
            get => _troyCards;
            set
            {
                _troyCards = value;
                OnPropertyChanged(nameof(TroyCards));
            }
        }

        /// <summary>
        /// Returns true only when the service answers with a success status. Every failure path
        /// shows or reports its own message, so callers only keep the popup open on false.
        /// </summary>
        public async Task<bool> AddNewCardNumber()
        {
            // Any non-null result from GetErrors for NewCardNumber stops here, before a request is
            // made.
            if (GetErrors(nameof(NewCardNumber)) != null)
            {
                AlertManager.ShowAlert(151,
                    Globalization.Translate("Warning"),
                    Globalization.Translate("MissingOrIncorrectData") + "\r\n" +
                    Globalization.Translate("FieldValidError"),
                    Globalization.Translate("Ok"),
                    p => { }, true);

                return false;
            }

            try
            {
                var data = await TroyCard.GiveCard(NewCardNumber, _parentModel.Member.MobilePhone);

                // Only these four status codes get an alert, and any other failing code returns
                // false with no message. NotAcceptable shows the service's own text from
                // data.Result instead of a translated message.
                switch (data.StatusCode)
                {
                    case HttpStatusCode.Conflict:
                        AlertManager.ShowAlert(233,
                            Globalization.Translate("Warning"), Globalization.Translate("CardNumberAlreadyExists"),
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                    case HttpStatusCode.BadRequest:
                        AlertManager.ShowAlert(234,
                            Globalization.Translate("Error"), Globalization.Translate("InvalidCardNumber"),
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                    case HttpStatusCode.NotFound:
                        AlertManager.ShowAlert(-1,
                            Globalization.Translate("Error"), Globalization.Translate("AnErrorOccurred"),
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                    case HttpStatusCode.NotAcceptable:
                        AlertManager.ShowAlert(-1,
                            Globalization.Translate("Error"), data.Result,
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                }

                // The history is reloaded whatever the status, so the list reflects the server
                // even after a refused request. Because this runs inside the try, a failure while
                // reloading is also caught below, and the method then returns false.
                await InitModel();

                return data.IsSuccessStatusCode;
            }
            catch (Exception error)
            {
                // Context sent with the exception report: the serialized token info, the
                // serialized member, the number entered and the name of the active screen.
                var extra = new Dictionary<string, object>
                {
                    { "CurrentUserTokenInfo", JsonHelper.ToJson(State.CurrentUserTokenInfo) },
                    { "ApolloMember", JsonHelper.ToJson(_parentModel.Member) },
                    { "NewTroyCardNumber", NewCardNumber },
                    { "ActiveScreen", NavigationManager.GetActiveScreen().ScreenName }
                };
                // Not awaited, so false is returned without waiting for the report to be sent.
                Sentry.CaptureExceptionAsync(error, extra, State.CurrentMallInfo.Code);

                return false;
            }
        }

        /// <summary>
        /// Revokes the member's current card and gives NewCardNumber in its place, with Description
        /// as the reason. Unlike AddNewCardNumber, it does no validation of its own; the popup's
        /// action checks that both fields are filled before calling it.
        /// </summary>
        public async Task<bool> LostOrStolenCard()
        {
            // Captured once, so the request and the catch block refer to the same member object.
            var member = _parentModel.Member;

            try
            {
                var data = await TroyCard.LostOrStolenCard(member.TroyCardNumber, NewCardNumber, member.MobilePhone, Description);

                // Three codes get an alert here. BadRequest shows the generic error rather than
                // the invalid-number message used when giving a card.
                switch (data.StatusCode)
                {
                    case HttpStatusCode.Conflict:
                        AlertManager.ShowAlert(233,
                            Globalization.Translate("Warning"), Globalization.Translate("CardNumberAlreadyExists"),
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                    case HttpStatusCode.NotAcceptable:
                        AlertManager.ShowAlert(-1,
                            Globalization.Translate("Error"), data.Result,
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                    case HttpStatusCode.BadRequest:
                        AlertManager.ShowAlert(-1,
                            Globalization.Translate("Error"), Globalization.Translate("AnErrorOccurred"),
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                }

                // Reloaded whatever the status, as in AddNewCardNumber.
                await InitModel();

                return data.IsSuccessStatusCode;
            }
            catch (Exception error)
            {
                var extra = new Dictionary<string, object>
                {
                    { "CurrentUserTokenInfo", JsonHelper.ToJson(State.CurrentUserTokenInfo) },
                    { "ApolloMember", JsonHelper.ToJson(member) },
                    { "NewCardNumber", member.CardNumber },
                    { "ActiveScreen", NavigationManager.GetActiveScreen().ScreenName }
                };
                Sentry.CaptureExceptionAsync(error, extra, State.CurrentMallInfo.Code);

                return false;
            }
        }


        /// <summary>
        /// Replaces TroyCards with the member's history, looked up by mobile phone. A failing
        /// status gives an empty list rather than null, so bindings always have a list after this
        /// returns. There is no try block, so a thrown exception reaches the caller.
        /// </summary>
        public async Task InitModel()
        {
            var result = await TroyCard.GetList(_parentModel.Member.MobilePhone);

            TroyCards = result.IsSuccessStatusCode
                ? new ObservableList<TroyCardHistory>(result.Result)
                : new ObservableList<TroyCardHistory>();
        }
    }
}

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    /// <summary>
    /// Interaction logic for MemberTroyCardOperationsSection.xaml
    /// </summary>
    public partial class MemberTroyCardOperationsSection
    {
        /// <summary>
        /// Set only by RefreshData; the click handlers use it without a null check.
        /// </summary>
        private MemberPageModel _parentModel;

        public MemberTroyCardOperationsSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the DataContext at call time, so it must be called after the sheet's
        /// MemberPageModel is assigned. The cast throws if the DataContext is of another type.
        /// </summary>
        public async Task RefreshData()
        {
            _parentModel = (MemberPageModel)DataContext;
            await _parentModel.MemberTroyCardOperationsModel.InitModel();
        }

        private void OnLostOrStolenCardNumberClick(object sender, RoutedEventArgs e)
        {
            // The chained assignment clears NewCardNumber and then Description to empty strings,
            // so the popup never opens with values from an earlier attempt.
            _parentModel.MemberTroyCardOperationsModel.Description = _parentModel.MemberTroyCardOperationsModel.NewCardNumber = string.Empty;

            // The panel's DataContext is the operations model, so the bindings below resolve
            // against its NewCardNumber and Description.
            var stackPanel = new StackPanel
            {
                Margin = new Thickness(0),
                DataContext = _parentModel.MemberTroyCardOperationsModel
            };

            var cardNumberMaterialBox = new MaterialBox
            {
                Header = Globalization.Translate("NewCardNumber")
            };
            // The box's SelectedValue follows the same property as the text box inside it.
            cardNumberMaterialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("NewCardNumber"));
            stackPanel.Children.Add(cardNumberMaterialBox);

            var cardNumberTextBox = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
                MaxLength = 16
            };
            TextBoxFilters.SetIsPositiveIntegerFilter(cardNumberTextBox, true);
            cardNumberMaterialBox.Content = cardNumberTextBox;
            // The PropertyChanged trigger pushes each keystroke into the model. The value is
            // therefore current when the action button is pressed, even if the text box never
            // loses focus.
            cardNumberTextBox.SetBinding(TextBox.TextProperty,
                new Binding("NewCardNumber") { Mode = BindingMode.TwoWay, ConverterCulture = CultureInfo.CurrentCulture, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            var descriptionBox = new MaterialBox
            {
                Header = Globalization.Translate("Description")
            };
            descriptionBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Description"));
            stackPanel.Children.Add(descriptionBox);

            var descriptionTextBox = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
                AcceptsReturn = true,
                Height = 68,
                MaxLength = 250,
                Text = Globalization.Translate("LostOrStolen")
            };

            descriptionBox.Content = descriptionTextBox;

            descriptionTextBox.SetBinding(TextBox.TextProperty,
                new Binding("Description") { Mode = BindingMode.TwoWay, ConverterCulture = CultureInfo.CurrentCulture, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            // The action's handler closes the popup itself, and only after success. After a failed
            // or refused request the popup stays open with the entered values, so the user can
            // correct them.
            AlertManager.ShowAlert(252, Globalization.Translate("LostOrStolen"), stackPanel, new AlertAction[]
            {
                new AlertAction(Globalization.Translate("Close"),
                    p => { }, true),
                new AlertAction(Globalization.Translate("RevokeAndGiveNewCard"),
                    async p =>
                    {
                        // Both fields must be non-empty; if either is blank, the warning is shown
                        // and nothing is sent.
                        if (string.IsNullOrEmpty(_parentModel.MemberTroyCardOperationsModel.Description) ||
                            string.IsNullOrEmpty(_parentModel.MemberTroyCardOperationsModel.NewCardNumber))
                        {
                            AlertManager.ShowAlert(151,
                                Globalization.Translate("Warning"),
                                Globalization.Translate("MissingOrIncorrectData") + "\r\n" +
                                Globalization.Translate("FieldValidError"),
                                Globalization.Translate("Ok"),
                                c => { }, true);

                            return;
                        }

                        if (await _parentModel.MemberTroyCardOperationsModel.LostOrStolenCard())
                        {
                            // The member object is updated locally with the new number, and
                            // AcceptChanges is then called on it before the popup closes.
                            _parentModel.Member.TroyCardNumber = _parentModel.MemberTroyCardOperationsModel.NewCardNumber;
                            _parentModel.Member.AcceptChanges();

                            p.Close();

                            App.GetMainWindow().ShowSaveSuccessAnimation();
                        }
                    }, false)
            }, 500);
        }

        /// <summary>
        /// Uses the same popup pattern as the lost-or-stolen case, but with only the card number
        /// field. Validation is left to AddNewCardNumber.
        /// </summary>
        private void OnNewCardNumberClick(object sender, RoutedEventArgs e)
        {
            // Only NewCardNumber is cleared; Description keeps its value because giving a card
            // does not send it.
            _parentModel.MemberTroyCardOperationsModel.NewCardNumber = "";

            var stackPanel = new StackPanel
            {
                Margin = new Thickness(0),
                DataContext = _parentModel.MemberTroyCardOperationsModel
            };

            var cardNumberMaterialBox = new MaterialBox
            {
                Header = Globalization.Translate("CardNumber")
            };
            cardNumberMaterialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("NewCardNumber"));
            stackPanel.Children.Add(cardNumberMaterialBox);

            var cardNumberTextBox = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
                MaxLength = 16
            };
            TextBoxFilters.SetIsPositiveIntegerFilter(cardNumberTextBox, true);
            cardNumberMaterialBox.Content = cardNumberTextBox;
            cardNumberTextBox.SetBinding(TextBox.TextProperty,
                new Binding("NewCardNumber") { Mode = BindingMode.TwoWay, ConverterCulture = CultureInfo.CurrentCulture, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            AlertManager.ShowAlert(236, Globalization.Translate("GiveCard"), stackPanel, new AlertAction[]
            {
                new AlertAction(Globalization.Translate("Close"),
                    p => { }, true),
                new AlertAction(Globalization.Translate("GiveCard"),
                    async p =>
                    {
                        if (await  _parentModel.MemberTroyCardOperationsModel.AddNewCardNumber())
                        {
                            _parentModel.Member.TroyCardNumber = _parentModel.MemberTroyCardOperationsModel.NewCardNumber;
                            _parentModel.Member.AcceptChanges();

                            p.Close();

                            App.GetMainWindow().ShowSaveSuccessAnimation();

                            // For a member just registered, the mall setting picks the next
                            // section. Campaign goes to the campaign status item and NewReceipt
                            // goes to the new receipts item; any other value leaves navigation
                            // where it is.
                            if (_parentModel.MemberSheetModel.IsNewMember)
                            {
                                switch (State.CurrentMallInfo.WhichScreenWillBeDisplayedAfterRegistration)
                                {
                                    case (int)Models.WhichScreenWillBeDisplayedAfterRegistration.Campaign:
                                        SetNavigation(_parentModel.MemberSheetModel.CampaignStatusNavigationItem);
                                        break;
                                    case (int)Models.WhichScreenWillBeDisplayedAfterRegistration.NewReceipt:
                                        SetNavigation(_parentModel.MemberSheetModel.NewReceiptsNavigationItem);
                                        break;
                                }
                            }
                        }
                    }, false)
            }, 500);
        }

        /// <summary>
        /// Passes the chosen navigation item on to the member sheet model's SetNavigation.
        /// </summary>
        private void SetNavigation(TreeViewItem treeViewItem)
        {
            _parentModel.MemberSheetModel.SetNavigation(treeViewItem);
        }
    }
}
