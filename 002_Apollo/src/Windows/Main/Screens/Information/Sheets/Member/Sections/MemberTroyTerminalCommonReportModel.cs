/*
 * Holds the filter values and results of the terminal common report for one member card, and also
 * creates and deletes terminals through the same service proxy. GetReport sends the current
 * TerminalNumber, MemberTroyCardNumber, StartDate and EndDate, then replaces the result list. The
 * filter properties raise change notifications, so bound controls stay in step. AddNewPosTerminal
 * and Delete each send one request, map failing status codes to alerts and report thrown
 * exceptions with context. Both return whether the service answered with a success status.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using RavenClientProxy;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public class MemberTroyTerminalCommonReportModel : ValidatableObservable
    {
        private ObservableList<TroyTerminalCommonReport> _troyTerminalCommonReports;
        private string _memberTroyCardNumber;
        private DateTime _startDate;
        private DateTime _endDate;
        private string _terminalNumber;

        /// <summary>
        /// Values are assigned through the properties, so change notifications fire for the initial
        /// card number and date range. TerminalNumber starts as null.
        /// </summary>
        public MemberTroyTerminalCommonReportModel(string memberTroyCardNumber, DateTime startDate, DateTime endDate)
        {
            MemberTroyCardNumber = memberTroyCardNumber;
            StartDate = startDate;
            EndDate = endDate;
        }

        public ObservableList<TroyTerminalCommonReport> TroyTerminalCommonReports
        {
            get => _troyTerminalCommonReports;
            set
            {
                _troyTerminalCommonReports = value;
                OnPropertyChanged(nameof(TroyTerminalCommonReports));
            }
        }

        public string MemberTroyCardNumber
        {
            get => _memberTroyCardNumber;
            set
            {
                _memberTroyCardNumber = value;
                OnPropertyChanged(nameof(MemberTroyCardNumber));
            }
        }

        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                OnPropertyChanged(nameof(StartDate));
            }
        }

        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                OnPropertyChanged(nameof(EndDate));
            }
        }

        public string TerminalNumber
        {
            get => _terminalNumber;
            set
            {
                _terminalNumber = value;
                OnPropertyChanged(nameof(TerminalNumber));
            }
        }

        /// <summary>
        /// Recomputed on every read as the current local time two calendar months back. AddMonths
        /// clamps the day, so a 31st lands on the last day of a shorter target month.
        /// </summary>
        public DateTime DateTimeMinimum => DateTime.Now.AddMonths(-2);

        /// <summary>
        /// The model is sent as a one-item list. Nothing is reloaded afterwards, so the caller has
        /// to refresh any list it shows.
        /// </summary>
        public async Task<bool> AddNewPosTerminal(Models.TroyTerminal model)
        {
            // The error lookup uses the key TroyTerminal, since nameof yields the bare type name.
            // A non-null result stops the method before any request is sent.
            if (GetErrors(nameof(Models.TroyTerminal)) != null)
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
                var result = await ApolloServiceProxy.TroyTerminal.Create(new List<Models.TroyTerminal> { model });

                // Four codes get an alert, with NotAcceptable showing the service's own text. Any
                // other failing code returns false with no message.
                switch (result.StatusCode)
                {
                    case HttpStatusCode.Conflict:
                        AlertManager.ShowAlert(233,
                            Globalization.Translate("Warning"), Globalization.Translate("ShopNumberAlreadyExists"),
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                    case HttpStatusCode.BadRequest:
                        AlertManager.ShowAlert(234,
                            Globalization.Translate("Error"), Globalization.Translate("InvalidShopNumber"),
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                    case HttpStatusCode.NotFound:
                        AlertManager.ShowAlert(-1,
                            Globalization.Translate("Error"), Globalization.Translate("AnErrorOccurred"),
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                    case HttpStatusCode.NotAcceptable:
                        AlertManager.ShowAlert(-1,
                            Globalization.Translate("Error"), result.Result,
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                }

                return result.IsSuccessStatusCode;
            }
            catch (Exception error)
            {
                // Unlike the token info, the terminal model goes into the report context as the
                // object itself rather than as JSON.
                var extra = new Dictionary<string, object>
                {
                    { "CurrentUserTokenInfo", JsonHelper.ToJson(State.CurrentUserTokenInfo) },
                    { "NewTroyTerminal", model },
                    { "ActiveScreen", NavigationManager.GetActiveScreen().ScreenName }
                };
                // Not awaited, so false is returned without waiting for the report to be sent.
                Sentry.CaptureExceptionAsync(error, extra, State.CurrentMallInfo.Code);

                return false;
            }
        }

        /// <summary>
        /// Deletes by id. Only Conflict, NotAcceptable and BadRequest show an alert, and the return
        /// value tells the caller whether the delete succeeded.
        /// </summary>
        public async Task<bool> Delete(uint id)
        {
            try
            {
                var result = await ApolloServiceProxy.TroyTerminal.Delete(id);

                switch (result.StatusCode)
                {
                    case HttpStatusCode.Conflict:
                        AlertManager.ShowAlert(233,
                            Globalization.Translate("Warning"), Globalization.Translate("ShopNumberAlreadyExists"),
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                    case HttpStatusCode.NotAcceptable:
                        AlertManager.ShowAlert(-1,
                            Globalization.Translate("Error"), result.Result,
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                    case HttpStatusCode.BadRequest:
                        AlertManager.ShowAlert(-1,
                            Globalization.Translate("Error"), Globalization.Translate("AnErrorOccurred"),
                            Globalization.Translate("Ok"), p => { }, true);
                        break;
                }

                return result.IsSuccessStatusCode;
            }
            catch (Exception error)
            {
                var extra = new Dictionary<string, object>
                {
                    { "CurrentUserTokenInfo", JsonHelper.ToJson(State.CurrentUserTokenInfo) },
                    { "PosTerminalId", id },
                    { "ActiveScreen", NavigationManager.GetActiveScreen().ScreenName }
                };
                // Not awaited, as in AddNewPosTerminal, so false is returned at once.
                Sentry.CaptureExceptionAsync(error, extra, State.CurrentMallInfo.Code);

                return false;
            }
        }

        /// <summary>
        /// Fetches the report for the current filter values, passing the final argument 1
        /// unchanged.
        /// </summary>
        public async Task GetReport()
        {
            // Ensures a non-null list is bound while the request is in flight.
            if (TroyTerminalCommonReports == null)
            {
                TroyTerminalCommonReports = new ObservableList<TroyTerminalCommonReport>();
            }
            var result = await ApolloServiceProxy.TroyTerminal.GetCommonReport(TerminalNumber, MemberTroyCardNumber, StartDate, EndDate, 1);

            // The list is replaced rather than added to, and a failing status yields an empty
            // list. There is no try block, so exceptions from the request reach the caller.
            TroyTerminalCommonReports = result.IsSuccessStatusCode
                ? new ObservableList<TroyTerminalCommonReport>(result.Result)
                : new ObservableList<TroyTerminalCommonReport>();
        }
    }
}
