/*
 * Drives the application's main shell. On construction it applies the user's culture and shows or
 * hides the sidebar entries by user level, data center and the mall's sidebar settings. It also
 * starts a connection-quality probe and, for malls with pending receipts enabled, a WebSocket
 * listener with a one-minute polling fallback. Sidebar clicks go through NavigationManager to
 * screens, and screen or sheet changes rebind the extra action buttons. Several handlers build
 * modal forms in code and send report, shop, password, sidebar and new-mall requests through
 * ApolloServiceProxy, reporting results with AlertManager. Shared state lives in the static State
 * object and in static fields for the last pending receipt id and open alerts, which outlive a
 * single window instance.
 */
using ApolloServiceProxy;
using RavenClientProxy;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Apollo.Helpers;
using Apollo.Windows.Main.Screens.Sector;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Campaign;
using Apollo.Windows.Main.Screens.Information;
using Apollo.Windows.Main.Screens.Multiplier;
using Apollo.Windows.Main.Screens.PointQuota;
using Apollo.Windows.Main.Screens.Reports.BestOf;
using Apollo.Windows.Main.Screens.Reports.ExcelReport;
using Apollo.Windows.Main.Screens.Reports.ReceiptPointsReport;
using Apollo.Windows.Main.Screens.Reports.SurveyReport;
using Apollo.Informations;
using Apollo.NavigationBases;
using LocalizationService;
using Models;
using Screen = Apollo.NavigationBases.Screen;
using Xceed.Wpf.Toolkit.Primitives;
using Xceed.Wpf.Toolkit;
using Apollo.Windows.Main.Screens.PendingReceipt;
using AlertControl = Apollo.User_Controls.AlertControl;


namespace Apollo.Windows.Main
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "ArgumentsStyleNamedExpression")]
    public partial class MainWindow
    {
        /// <summary>
        /// Probe timer for connection quality. It starts at 2 s; LatencyCheckerTick switches it to
        /// 45 s after a round where a probe worked and to 5 s after a failed one, so checks are
        /// frequent only while the link looks down.
        /// </summary>
        private readonly DispatcherTimer _latencyChecker;
        /// <summary>
        /// Rolling history of server ping times in milliseconds. LatencyCheckerTick drops the
        /// oldest 100 once 199 are held, so the list stays within the capacity given here.
        /// </summary>
        private readonly List<long> _latencies = new List<long>(200);
        /// <summary>
        /// Polling fallback for new pending receipts, created only when the mall's sidebar setting
        /// enables them. The constructor does not start it; its only Start call is in the socket's
        /// ConnectionFailed handler. It stays null when the setting is off, hence the
        /// null-conditional Start.
        /// </summary>
        private readonly DispatcherTimer _pendingReceiptTimer;
        /// <summary>
        /// Socket that signals new pending receipts; it is only created when the same sidebar
        /// setting is on.
        /// </summary>
        private readonly WebSocketListener _pendingReceiptListener;
        /// <summary>
        /// Command raised by the two keyboard gestures registered in ListenHotKeys; it toggles the
        /// navigation panel.
        /// </summary>
        private readonly RoutedCommand _openNavigationMenuCommand = new RoutedCommand();
        /// <summary>
        /// Highest pending receipt id seen so far, with 0 meaning not yet seeded. Being static, it
        /// keeps its value across MainWindow instances in the same process. The timer notifies only
        /// when the server reports a larger id.
        /// </summary>
        private static int _lastPendingReceiptId;
        /// <summary>
        /// Set when the slowdown toast has been shown, so it appears once per slow spell. It is
        /// cleared only when the blended latency falls to 350 ms or less.
        /// </summary>
        private static bool _netSlowedDownAlertFlag;
        /// <summary>
        /// Last slowdown toast; it is closed before a new one opens, so at most one is tracked
        /// here.
        /// </summary>
        private static ToastNotifyControl _netSlowedDownAlertBox;
        /// <summary>
        /// Last new-pending-receipt toast. The socket and timer handlers close it before showing
        /// another, so notifications do not pile up.
        /// </summary>
        private static ToastNotifyControl _latestPendingReceiptToastNotify;
        /// <summary>
        /// Glyph text of the save icon, stashed by ShowLoading and put back by HideLoading.
        /// </summary>
        private string _saveIconText = "";

        /// <summary>
        /// Plays the SaveSuccess storyboard from the window resources; the null-conditional makes
        /// it a no-op when that key is missing or is not a Storyboard.
        /// </summary>
        public void ShowSaveSuccessAnimation()
        {
            (Resources["SaveSuccess"] as Storyboard)?.Begin();
        }

        /// <summary>
        /// Order matters in the constructor. The window registers with App and builds its XAML
        /// before any named control is touched. Menu visibility and the mall list read State. The
        /// first screen is set before the navigation events are subscribed, so those handlers are
        /// not attached for that first activation.
        /// </summary>
        public MainWindow()
        {
            try
            {
                // Overriding LanguageProperty metadata makes every FrameworkElement default to the
                // current culture's IETF tag, so WPF formats bound dates and numbers by the user's
                // culture instead of the en-US default. WPF throws if this metadata is overridden
                // a second time for the same type, as when another MainWindow is built in the same
                // process; the empty catch absorbs that.
                FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(
                        XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            }
            catch
            {
                // ignored
            }


            App.SetMainWindow(this);
            InitializeComponent();
            NavigationManager.ListenKeyboard();
            // Sheet warm-up is queued at Background priority, so it runs after the constructor and
            // higher-priority dispatcher work have finished.
            PreLoadSheets();

            // The timer only exists for malls with the pending receipt sidebar option; the same
            // flag decides whether the socket is set up at the end of the constructor.
            if (State.CurrentMallInfo.MallSidebarSetting.PendingReceipt)
            {
                _pendingReceiptTimer = new DispatcherTimer(DispatcherPriority.Background,
                        Dispatcher.CurrentDispatcher)
                { Interval = TimeSpan.FromMinutes(1) };
                // Each tick asks the server for its last pending receipt id. Only a successful 200
                // with an id above the stored one counts as new. For example, stored 40 and server
                // 42 makes the stored value 42 and raises one notification; server 42 again on the
                // next minute raises nothing.
                _pendingReceiptTimer.Tick += async (_, _) =>
                {
                    var lastIdResult = await ApolloServiceProxy.PendingReceipt.GetLastId();
                    if (lastIdResult.IsSuccessStatusCode && lastIdResult.StatusCode == HttpStatusCode.OK &&
                        lastIdResult.Result > _lastPendingReceiptId)
                    {
                        _lastPendingReceiptId = lastIdResult.Result;
                        // When the user is already on the pending receipt list sheet, OnSave runs
                        // that sheet's save action through ISavable instead of showing a toast.
                        if (NavigationManager.GetActiveSheet().SheetId.Equals(Constants.PendingReceiptListTabIdentifier))
                        {
                            OnSave();
                        }
                        else
                        {
                            // Replaces any earlier toast so only the newest is shown; acting on it
                            // opens PendingReceiptScreen.
                            _latestPendingReceiptToastNotify?.Close(true);
                            _latestPendingReceiptToastNotify = ToastNotifyManager.ShowToastCustomNotify(Colors.Black,
                                "\uf45a",
                                LocalizationService.Globalization.Translate("NewPendingReceiptInformation"),
                                new ToastNotifyAction(() =>
                                {
                                    NavigationManager.SetActiveScreen<PendingReceiptScreen>();
                                }), null);
                        }
                    }
                };
            }

            // Background priority lets the probe ticks yield to input and rendering on the UI
            // thread.
            _latencyChecker = new DispatcherTimer(DispatcherPriority.Background, Dispatcher.CurrentDispatcher)
                {Interval = TimeSpan.FromSeconds(2)};
            _latencyChecker.Tick += LatencyCheckerTick;
            _latencyChecker.Start();

            // The data center read here feeds the title and the test badge check; InitMenuContext
            // reads it again for the member list report rule.
            var dc = RegistryHelper.DataCenter;

            // Print DC...
            Title = "Apollo - [ " + State.CurrentUserTokenInfo.Username + "@" + State.CurrentUserTokenInfo.MallCode +
                    " ] " + dc;

            // On an installed French UI culture the title drops the product prefix and keeps only
            // user@mall and the data center.
            if (CultureInfo.InstalledUICulture.TwoLetterISOLanguageName == "fr")
            {
                Title = "[ " + State.CurrentUserTokenInfo.Username + "@" + State.CurrentUserTokenInfo.MallCode +
                        " ] " + dc;
            }

            // Data center names containing TEST get a badge toast. The local function passes
            // itself as the toast's action, so acting on the badge raises a fresh one.
            if (dc.Contains("TEST"))
            {
                void ShowTestBadge()
                {
                    var toastNotifyAction = new ToastNotifyAction(ShowTestBadge);
                    ToastNotifyManager.ShowToastCustomNotify(Colors.OrangeRed, "\uf172",
                        LocalizationService.Globalization.Translate("ThisIsTestMode") + " 🧪 [ " + dc + " ]",
                        toastNotifyAction, default, false);
                }

                ShowTestBadge();
            }

            // Shows the running assembly version, or 3.1 when reading it throws.
            CurrentVersion.Text = GetRunningVersion().ToString();
            InitMainWindowTreeView();
            InitMenuContext();

            // MallsLoad fills the inline mall switcher only when the user has more than one mall.
            MallsLoad();

            // Starts on the information screen with the member search sheet as the active sheet.
            NavigationManager.SetActiveScreen<InformationScreen>()
                .SetActiveSheet(new Screens.Information.Sheets.Search.MemberSearchSheet());

            // Called once directly, with its default null arguments, so the network alert matches
            // the current state before any availability event arrives.
            OnNetworkStatusChanged();

            NetworkStatus.AvailabilityChanged += OnNetworkStatusChanged;

            // Both the screen-change and the sheet-change handlers rebind ExtraButtons to the
            // active sheet's extra actions.
            NavigationManager.ActiveScreenChanged +=
                NavigationManagerOnActiveScreenChanged;

            NavigationManager.ActiveSheetChanged +=
                NavigationManagerOnActiveSheetChanged;

            ListenHotKeys();

            // Caps the height at WPF's maximized-window height for the primary screen;
            // OnWindowStateChanged repeats this on every state change.
            MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;

            if (State.CurrentMallInfo.MallSidebarSetting.PendingReceipt)
            {
                var wsBasePath = ApolloServiceProxy.Initialize.Setup().GetBasePath ()
                    .Replace("http:", "ws:")
                    .Replace("https:", "wss:")
                    .Replace("/api", "");
                // The mall code is sent as the access_token query value of the hub URL.
                _pendingReceiptListener = new WebSocketListener(wsBasePath + "/PendingReceiptInvokeHub?access_token=" + State.CurrentMallInfo.Code);
                // Socket messages may arrive off the UI thread, so the handler runs through the
                // dispatcher.
                _pendingReceiptListener.MessageReceived += (s, e) => Application.Current.Dispatcher.Invoke(() =>
                {
                    // Same handling as the timer tick, but with no id comparison: every socket
                    // message is treated as a new pending receipt.
                    if (NavigationManager.GetActiveSheet().SheetId.Equals(Constants.PendingReceiptListTabIdentifier))
                    {
                        OnSave();
                    }
                    else
                    {
                        _latestPendingReceiptToastNotify?.Close(true);
                        _latestPendingReceiptToastNotify = ToastNotifyManager.ShowToastCustomNotify(Colors.Black, "\uf45a",
                            LocalizationService.Globalization.Translate("NewPendingReceiptInformation"), new ToastNotifyAction(() =>
                            {
                                NavigationManager.SetActiveScreen<PendingReceiptScreen>();
                            }), null);
                    }
                });
                // When the socket raises ConnectionFailed, the failure is reported to Sentry
                // tagged with the mall code, and the one-minute timer takes over.
                _pendingReceiptListener.ConnectionFailed += async (object s, EventArgs e) =>
                {
                    Sentry.CaptureException(new Exception("WebSocket için sınır değeri (100) aşıldı."),
                            null, State.CurrentMallInfo.Code);

                    // Seeds the last id only while it is still 0, so receipts that already exist
                    // do not trigger a toast on the first tick. A nonzero id left by an earlier
                    // instance is kept, since the field is static.
                    var lastIdResult = await ApolloServiceProxy.PendingReceipt.GetLastId();
                    if (lastIdResult.IsSuccessStatusCode && lastIdResult.StatusCode == HttpStatusCode.OK &&
                        _lastPendingReceiptId == 0)
                    {
                        _lastPendingReceiptId = lastIdResult.Result;
                    }
                    _pendingReceiptTimer?.Start();
                };
            }
        }

        /// <summary>
        /// Constructs and discards one MemberSearchSheet and one MemberSheet on the dispatcher at
        /// Background priority. The instances are not kept, so only the side effects of
        /// constructing them remain.
        /// </summary>
        private void PreLoadSheets()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(()=> {
                _ = new Screens.Information.Sheets.Search.MemberSearchSheet();
                _ = new Screens.Information.Sheets.Member.MemberSheet();
            }));
        }


        /// <summary>
        /// Member filter choices for the receipt report, keyed by filter Guid. It is null until the
        /// first successful fetch in OnReceiptListReportClick and is rebuilt on each later
        /// successful fetch.
        /// </summary>
        private Dictionary<Guid, string> MemberFilters { get; set; }

        /// <summary>
        /// Async void timer handler. Everything after the token check sits in a try whose catch
        /// turns any failure into the no-connection display, so exceptions do not escape to the
        /// dispatcher.
        /// </summary>
        private async void LatencyCheckerTick(object sender, EventArgs e)
        {
            // The quality bars are the Border children of LatencyStackPanel, in order. The code
            // below indexes children 1 to 3, so the panel must hold at least four Borders.
            var children = LatencyStackPanel.Children.OfType<Border>().ToList();

            // An expired login token resets the main window; the rest of this tick still runs on
            // the current instance.
            if (DateTime.Now > State.CurrentUserTokenInfo.TokenEndDateTime)
            {
                App.ResetMainWindow();
            }
            
            try
            {
                // Placeholders are shown while measuring, so stale numbers are not displayed
                // during the awaits.
                LatencyText.Text = "--";
                GoogleLatencyText.Text = "--";
                LatencyCommentText.Text = Globalization.Translate("MeasuringInternetSpeed");

                // PingGoogle returns 0 when Google is unreachable, so a value below 1 means no
                // external reach.
                var googleLatency = await PingGoogle();

                GoogleLatencyText.Text = $"g {googleLatency}ms";

                // The stopwatch times the round trip to the application's own ping endpoint.
                var sw = new Stopwatch();
                sw.Start();
                try
                {
                    await ApolloServiceProxy.Ping.Check();
                }
                catch
                {
                    // A failed server ping with Google reachable is treated as server-side
                    // trouble: the elapsed time is still recorded and the tick continues. Only
                    // when Google also failed is the exception rethrown to the outer catch, which
                    // shows the network error.
                    LatencyCommentText.Text = Globalization.Translate("Error");

                    if (googleLatency < 1)
                    {
                        throw;
                    }
                }
                
                // Reaching this point means at least one probe answered, so any network alert is
                // closed and probing slows to every 45 s.
                NetworkStatusAlert?.Close();
                _latencyChecker.Interval = TimeSpan.FromSeconds(45);

                sw.Stop();

                // All bars are reset to white; the thresholds below then blank bars 3, 2 and 1 as
                // latency grows.
                children.ForEach(c => { c.Background = Brushes.White; });

                _latencies.Add(sw.ElapsedMilliseconds);

                // Trim rule: at 199 samples the oldest 100 are removed, leaving 99.
                if (_latencies.Count >= 199) _latencies.RemoveRange(0, 100);

                // sAverage is the mean of the last 10 samples, or of all samples when fewer are
                // held. With 4 samples, Skip(Max(4 - 10, 0)) is Skip(0), so all four count.
                var sAverage = _latencies.Skip(Math.Max(_latencies.Count - 10, 0)).Average();
                // Standard deviation is taken over the whole retained history, not just the last
                // 10, and truncated to an int for display.
                StandardDeviationText.Text = ((int) Function.StandardDeviation(_latencies)).ToString();

                LatencyCommentText.Text = Globalization.Translate("IdealInternetConnection");

                // Blends two parts server average with one part Google latency; if Google returned
                // 1 ms or less, the server average stands in for it. For example, sAverage 600 and
                // Google 30 give (1200 + 30) / 3 = 410, which is above 350 but not 700, so only
                // bar 3 is cleared.
                var average = (sAverage * 2 + (googleLatency > 1 ? googleLatency : sAverage)) / 3;
                
                // Thresholds are cumulative: above 350 clears bar 3, above 700 also bar 2, and
                // above 1000 also bar 1, with each later match overwriting the comment text. At
                // 350 or below the slowdown flag resets, so a later slow spell can raise the toast
                // again.
                if (average > 350)
                {
                    children[3].Background = Brushes.Transparent;
                    LatencyCommentText.Text = "Normal bağlantı kalitesi";
                }
                else
                {
                    _netSlowedDownAlertFlag = false;
                }

                if (average > 700)
                {
                    children[2].Background = Brushes.Transparent;
                    LatencyCommentText.Text = "Kötü bağlantı kalitesi";
                }

                // The toast fires once per slow spell. The flag is not cleared between 350 and
                // 1000, so dropping to 800 and climbing back above 1000 does not repeat it.
                if (average > 1000)
                {
                    if (!_netSlowedDownAlertFlag)
                    {
                        _netSlowedDownAlertFlag = true;
                        _netSlowedDownAlertBox?.Close(false);
                        _netSlowedDownAlertBox = ToastNotifyManager.ShowToastCustomNotify(Colors.Black, "\uf55d",
                            Globalization.Translate("InternetConnectionHasSlowedDown"), null, null, true, TimeSpan.FromMinutes(2));
                    }

                    children[1].Background = Brushes.Transparent;
                    LatencyCommentText.Text = "Çok kötü bağlantı kalitesi";
                }

                // Shows the 10-sample server average, not the blended value used for the
                // thresholds.
                LatencyText.Text = $"Ω {(int) sAverage}ms";
            }
            catch (Exception)
            {
                // Failure path: all bars are blanked, the no-connection text and alert are shown,
                // and probing retries every 5 s.
                children.ForEach(c => { c.Background = Brushes.Transparent; });
                LatencyText.Text = "--";
                StandardDeviationText.Text = "-";
                LatencyCommentText.Text = Globalization.Translate("NoInternetConnection");
                ShowNetworkError();
                _latencyChecker.Interval = TimeSpan.FromSeconds(5);
            }
        }

        /// <summary>
        /// Sends an ICMP echo to google.com through System.Net.NetworkInformation.Ping. It returns
        /// the round-trip milliseconds on Success and 0 for any other status or any exception, so
        /// callers cannot tell a timeout from a name-resolution failure.
        /// </summary>
        private static async Task<long> PingGoogle()
        {
            long ret = 0;
            try
            {
                using var pinger = new System.Net.NetworkInformation.Ping();
                var googleResult = await pinger.SendPingAsync("google.com");
                if (googleResult.Status == IPStatus.Success)
                    ret = googleResult.RoundtripTime;
            }
            catch
            {
                // ignore
            }

            return ret;
        }

        private void ListenHotKeys()
        {
            // Both gestures, Ctrl+Oem102 and Ctrl+M, raise the same command through the window's
            // CommandBindings.
            _openNavigationMenuCommand.InputGestures.Add(new KeyGesture(Key.Oem102, ModifierKeys.Control));
            _openNavigationMenuCommand.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Control));

            CommandBindings.Add(new CommandBinding(_openNavigationMenuCommand,
                (s, e) =>
                {
                    // Only Collapsed counts as closed here; any other visibility, Hidden included,
                    // plays the close storyboard.
                    if (NavigationGrid.Visibility == Visibility.Collapsed)
                    {
                        (Resources["StoryboardShowNavigation"] as Storyboard)?.Begin();
                    }
                    else
                    {
                        (Resources["StoryboardCloseNavigation"] as Storyboard)?.Begin();
                    }
                }));
        }

        /// <summary>
        /// On a screen change, ExtraButtons binds to the active sheet's actions, or to null when
        /// there is no active sheet.
        /// </summary>
        private void NavigationManagerOnActiveScreenChanged(object sender,
            ActiveScreenChangedEventArgs activeScreenChangedEventArgs)
        {
            ExtraButtons.ItemsSource = NavigationManager.GetActiveSheet()?.ExtraActions;
        }

        /// <summary>
        /// On a sheet change, the new sheet from the event args is used directly.
        /// </summary>
        private void NavigationManagerOnActiveSheetChanged(object sender,
            ActiveSheetChangedEventArgs activeSheetChangedEventArgs)
        {
            ExtraButtons.ItemsSource = activeSheetChangedEventArgs.NewSheet.ExtraActions;
        }

        /// <summary>
        /// Static so the static network helpers can reach it; holds the current cannot-reach-server
        /// alert, or null.
        /// </summary>
        private static AlertControl? NetworkStatusAlert { get; set; }

        /// <summary>
        /// The default parameters allow a direct call from the constructor as well as use as the
        /// AvailabilityChanged handler. BeginInvoke puts the alert close on the application's UI
        /// thread, whichever thread raised the event.
        /// </summary>
        private static void OnNetworkStatusChanged(object? sender = null, NetworkStatusChangedArgs? e = null)
        {
            if (NetworkStatus.IsAvailable)
            {
                Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                {
                    NetworkStatusAlert?.Close();
                }));
            }
            else
            {
                ShowNetworkError();
            }
        }

        /// <summary>
        /// Queued on the application dispatcher. It returns early while an alert is already
        /// visible, so the 5-second retries do not stack alerts.
        /// </summary>
        private static void ShowNetworkError()
        {
            Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (NetworkStatusAlert?.IsVisible == true)
                {
                    return;
                }

                var innerContent = new StackPanel();
                innerContent.Children.Add(new TextBlock
                {
                    Text = Globalization.Translate("UnableToServer") + " " +
                           Globalization.Translate("CheckInternetConnection")
                });
                innerContent.Children.Add(new WaitIndicator
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Margin = new Thickness(12),
                    Height = 54,
                    Width = 54,
                });

                // The alert is shown before the exit button is added; the button still appears
                // because it goes into the same live StackPanel.
                NetworkStatusAlert = AlertManager.ShowAlert(113, Globalization.Translate("Warning"), innerContent);

                var button = new Button
                {
                    Content = Globalization.Translate("ExitProgram")
                };
                // The exit button shuts down the whole application, not just this window.
                button.Click += (s, e) => { Application.Current.Shutdown(); };
                innerContent.Children.Add(button);
            }));
        }

        private void InitMainWindowTreeView()
        {
            _ = State.CurrentUserTokenInfo.Level;
        }

        /// <summary>
        /// Sets the visibility of the sidebar and menu entries from the user level, the data center
        /// and the mall's sidebar settings, and reruns after the sidebar settings are saved.
        /// Statement order matters: the information-user blocks and the other-levels block below
        /// assign many of the same items, and only one of them applies to a given user.
        /// </summary>
        private void InitMenuContext()
        {
            // Creating malls, report mail news, sidebar settings and FAQ are shown only to mall
            // managers.
            var isUserManager = State.CurrentUserTokenInfo.Level == UserLevel.MallManager;
            var visibility = isUserManager ? Visibility.Visible : Visibility.Collapsed;

            CreateNewMall.Visibility = visibility;
            TreeItemReportMailNewsListScreen.Visibility = visibility;
            SidebarSettingsButton.Visibility = visibility;
            FaqButton.Visibility = visibility;

            var dc = RegistryHelper.DataCenter;

            // The member list report is hidden on data center "DC-1". Elsewhere it is visible to
            // non-information users, and to information users only when the mall lets them take
            // the member list.
            MemberListReport.Visibility = dc != "DC-1" && 
                                          (State.CurrentUserTokenInfo.Level != UserLevel.InformationUser ||
                                           State.CurrentMallInfo.CanInformationUserTakeMemberList)
                ? Visibility.Visible
                : Visibility.Collapsed;

            // The Troy item follows only the mall's Troy flag, independent of user level.
            TreeItemTroyScreen.Visibility = State.CurrentMallInfo.TroyIsEnabled
                ? Visibility.Visible
                : Visibility.Collapsed;
            TreeItemPendingReceiptScreen.Visibility = State.CurrentMallInfo.MallSidebarSetting.PendingReceipt
                ? Visibility.Visible
                : Visibility.Collapsed;

            var sidebarSetting = State.CurrentMallInfo.MallSidebarSetting;
            // With reports off, both report groups collapse; for non-information users the single
            // report items below are also set from the same flag.
            if (!sidebarSetting.Reports)
            {
                TreeItemInformationUserReports.Visibility = Visibility.Collapsed;
                TreeItemManagerReports.Visibility = Visibility.Collapsed;
            }

            // For information users, the shop item depends on the mall's permission, the gift item
            // is forced visible, and the manager, definition and settings groups are hidden.
            if (State.CurrentUserTokenInfo.Level == UserLevel.InformationUser)
            {
                if (!State.CurrentMallInfo.CanInformationUserViewShopMenu)
                {
                    TreeItemShopScreenInformationLevel.Visibility = Visibility.Collapsed;
                }

                TreeItemGiftScreenInformationLevel.Visibility = Visibility.Visible;
                TreeItemManagerReports.Visibility = Visibility.Collapsed;
                TreeItemDefinitionOperations.Visibility = Visibility.Collapsed;
                TreeItemSettings.Visibility = Visibility.Collapsed;
            }

            // The information-level groups are hidden for every other level.
            if (State.CurrentUserTokenInfo.Level != UserLevel.InformationUser)
            {
                TreeItemDefinitionOperationsForInformationLevel.Visibility = Visibility.Collapsed;
                TreeItemInformationUserReports.Visibility = Visibility.Collapsed;
                TreeItemApolloTrainingArchive.Visibility = Visibility.Collapsed;
            }

            // Information users lose the management items outright; only the shop item follows the
            // mall's permission.
            if (State.CurrentUserTokenInfo.Level == UserLevel.InformationUser)
            {
                ReceiptListReport.Visibility = Visibility.Collapsed;
                TreeItemCampaignScreen.Visibility = Visibility.Collapsed;
                TreeItemBestOfReportScreen.Visibility = Visibility.Collapsed;
                TreeItemGeneralExcelReportScreen.Visibility = Visibility.Collapsed;
                TreeItemSurveyReportScreen.Visibility = Visibility.Collapsed;
                TreeItemGiftQuotaScreen.Visibility = Visibility.Collapsed;
                TreeItemMultiplierScreen.Visibility = Visibility.Collapsed;
                TreeItemPointQuotaScreen.Visibility = Visibility.Collapsed;
                TreeItemSectorScreen.Visibility = Visibility.Collapsed;
                TreeItemContentType.Visibility = Visibility.Collapsed;
                TreeItemContent.Visibility = Visibility.Collapsed;
                TreeItemMallGameScreen.Visibility = Visibility.Collapsed;
                TreeItemMallSettingsScreen.Visibility = Visibility.Collapsed;
                TreeItemSurveyListScreen.Visibility = Visibility.Collapsed;
                TreeItemShopScreen.Visibility = State.CurrentMallInfo.CanInformationUserViewShopMenu
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                TreeItemCheckInScreen.Visibility = Visibility.Collapsed;
                TreeItemQrCodeScreen.Visibility = Visibility.Collapsed;
                TreeItemSocialMediaScreen.Visibility = Visibility.Collapsed;
                TreeItemExtraPointScreen.Visibility = Visibility.Collapsed;
            }

            // For all other levels each item follows its own sidebar flag, so the sidebar settings
            // dialog directly controls what they see.
            if (State.CurrentUserTokenInfo.Level != UserLevel.InformationUser)
            {
                TreeItemPendingReceiptScreen.Visibility = sidebarSetting.PendingReceipt ? Visibility.Visible : Visibility.Collapsed;
                ReceiptListReport.Visibility = sidebarSetting.Reports ? Visibility.Visible : Visibility.Collapsed;
                TreeItemCampaignScreen.Visibility = sidebarSetting.Campaign ? Visibility.Visible : Visibility.Collapsed;
                TreeItemBestOfReportScreen.Visibility =
                    sidebarSetting.Reports ? Visibility.Visible : Visibility.Collapsed;
                TreeItemGeneralExcelReportScreen.Visibility =
                    sidebarSetting.Reports ? Visibility.Visible : Visibility.Collapsed;

                TreeItemSurveyReportScreen.Visibility =
                    sidebarSetting.Reports ? Visibility.Visible : Visibility.Collapsed;

                TreeItemGiftScreen.Visibility = sidebarSetting.Gift ? Visibility.Visible : Visibility.Collapsed;

                TreeItemReportReceiptPointsScreen.Visibility = sidebarSetting.Reports ? Visibility.Visible : Visibility.Collapsed;
                    
                TreeItemGiftQuotaScreen.Visibility =
                    sidebarSetting.GiftQuota ? Visibility.Visible : Visibility.Collapsed;
                TreeItemMultiplierScreen.Visibility =
                    sidebarSetting.Multiplier ? Visibility.Visible : Visibility.Collapsed;
                TreeItemPointQuotaScreen.Visibility =
                    sidebarSetting.PointQuota ? Visibility.Visible : Visibility.Collapsed;
                TreeItemSectorScreen.Visibility = sidebarSetting.Sector ? Visibility.Visible : Visibility.Collapsed;
                TreeItemContentType.Visibility =
                    sidebarSetting.ContentType ? Visibility.Visible : Visibility.Collapsed;
                TreeItemContent.Visibility = sidebarSetting.Content ? Visibility.Visible : Visibility.Collapsed;
                TreeItemMallGameScreen.Visibility = sidebarSetting.MallGame ? Visibility.Visible : Visibility.Collapsed;
                TreeItemMallSettingsScreen.Visibility = sidebarSetting.MallSetting
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                TreeItemSurveyListScreen.Visibility =
                    sidebarSetting.Survey ? Visibility.Visible : Visibility.Collapsed;
                TreeItemShopScreen.Visibility = sidebarSetting.Shop ? Visibility.Visible : Visibility.Collapsed;
                TreeItemCheckInScreen.Visibility = sidebarSetting.CheckIn ? Visibility.Visible : Visibility.Collapsed;
                TreeItemQrCodeScreen.Visibility = sidebarSetting.QrCode ? Visibility.Visible : Visibility.Collapsed;
                TreeItemSocialMediaScreen.Visibility =
                    sidebarSetting.SocialMedia ? Visibility.Visible : Visibility.Collapsed;
                TreeItemExtraPointScreen.Visibility =
                    sidebarSetting.ExtraPoint ? Visibility.Visible : Visibility.Collapsed;
            }


            // The mall switch button is shown with more than one mall; nothing here hides it
            // otherwise.
            if (State.Malls.Count > 1)
            {
                ChangeMallButton.Visibility =
                    Visibility.Visible;
            }
        }

        /// <summary>
        /// Manager-only dialog for the mall's sidebar flags. Each of the 18 entries is a combo box
        /// fed by the ShowHide dictionary, mapping names to values. The model passed in is the
        /// MallSidebarSetting instance held in State, so saving sends that same object and
        /// InitMenuContext reads it afterwards.
        /// </summary>
        private void SidebarSettings_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (State.CurrentUserTokenInfo.Level != UserLevel.MallManager)
            {
                return;
            }

            var model = State.CurrentMallInfo.MallSidebarSetting;
            var showHide = Dictionaries.Instance.ShowHide.ToDictionary(x => x.Name, x => (object)x.Value);
            var properties = new[]
            {
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.PendingReceipt),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.Reports),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.Survey),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.MallSetting),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.MallGame),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.GiftQuota),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.Gift),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.ContentType),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.Content),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.Campaign),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.Shop),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.Multiplier),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.PointQuota),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.Sector),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.CheckIn),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.QrCode),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.SocialMedia),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0),
                new Helpers.CustomModelContentItem(nameof(MallSidebarSetting.ExtraPoint),
                    Helpers.CustomModelContentItemType.ComboBox, null,
                    showHide, 0)
            };

            var composedContent = CustomModalContentFactory<MallSidebarSetting>.Create(model, properties);
            AlertManager.ShowAlert(114, Globalization.Translate("MallSidebarSetting"),
                composedContent, Globalization.Translate("Close"),
                Globalization.Translate("Save"),
                (AlertControl close) => { },
                (async (AlertControl save) =>
                {
                    // Save sends the model to the server. On success InitMenuContext reruns, so
                    // the sidebar reflects the new flags without a reload; on failure this handler
                    // shows nothing.
                    var result = await ApolloServiceProxy.Mall.UpdateSidebarSetting(model);
                    if (result.IsSuccessStatusCode)
                    {
                        InitMenuContext();
                    }
                }));
        }

        private void MallChangeButtonOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Ctrl+click opens the searchable popup; a plain click toggles the inline autocomplete
            // panel and focuses it when it opens.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                ShowMallSelectionPopUp();
            }
            else
            {
                MallsBorder.Visibility = MallsBorder.Visibility == Visibility.Visible
                    ? Visibility.Collapsed
                    : Visibility.Visible;

                if (MallsBorder.Visibility != Visibility.Visible) return;

                MallAutoCompleteBox.Focus();
            }
        }

        /// <summary>
        /// Builds a popup listing every mall except the current one in a filterable two-column
        /// grid.
        /// </summary>
        private static void ShowMallSelectionPopUp()
        {
            var mallSearchBox = new TextBox
            {
                Margin = new Thickness(0, 0, 0, 8),
                BorderBrush = Application.Current.Resources["DividerBrush"] as SolidColorBrush,
                BorderThickness = new Thickness(1)
            };
            var mallDataSource = State.Malls.Where(x => x.Key != State.CurrentMallInfo.Code);
            var view = CollectionViewSource.GetDefaultView(mallDataSource);
            
            // The filter matches the search text anywhere in the code or the name, ignoring case
            // under the current culture. Empty text matches every mall because IndexOf("") returns
            // 0. For example, "mar" matches a code "xmar1" or a name "Marina".
            view.Filter = o =>
            {
                if (!(o is KeyValuePair<string, string> source))
                    return false;
                return source.Key.IndexOf(mallSearchBox.Text, StringComparison.CurrentCultureIgnoreCase) > -1 ||
                       source.Value.IndexOf(mallSearchBox.Text, StringComparison.CurrentCultureIgnoreCase) > -1;
            };
            mallSearchBox.TextChanged += (s, o) => { view.Refresh(); };

            var innerContent = new StackPanel();
            var mallListView = new ListView { Height = 300 };
            var gridView = new GridView();
            var mallCodeColumn = new GridViewColumn { Header = "Avm kodu", DisplayMemberBinding = new Binding("Key") };
            var mallNameColumn =
                new GridViewColumn { Header = "Avm adı", DisplayMemberBinding = new Binding("Value") };
            // The change action reads the grid selection rather than its AlertControl argument,
            // which lets the double-click handler pass null. It does nothing when no row is
            // selected.
            Action<AlertControl> mallChangeAction = (async (a) =>
            {
                if (mallListView.SelectedItem == null) return;

                var mallCode = ((KeyValuePair<string, string>) mallListView.SelectedItem).Key;

                // The window is reset onto the chosen mall only when its dictionary entry has a
                // non-null value.
                if (State.Malls[mallCode] != null)
                {
                    App.ResetMainWindow(mallCode);
                }
            });
            gridView.Columns.Add(mallCodeColumn);
            gridView.Columns.Add(mallNameColumn);
            mallListView.View = gridView;
            mallListView.ItemsSource = view;
            mallListView.MouseDoubleClick += (s, e) => { mallChangeAction?.Invoke(null); };

            innerContent.Children.Add(mallSearchBox);
            innerContent.Children.Add(mallListView);

            AlertManager.ShowAlert(115, "Avm Değiştir", innerContent, new[]
            {
                new AlertAction("Vazgeç", a => a.Close()),
                new AlertAction("Değiştir", mallChangeAction)
            });
        }

        /// <summary>
        /// Configures the inline autocomplete mall switcher; for single-mall users it does nothing.
        /// </summary>
        private void MallsLoad()
        {
            if (State.Malls.Count <= 1)
            {
                return;
            }

            // Suggestions are the mall codes that do not contain the current code as a substring.
            // With current "ab", both "ab" and "abc" are left out.
            MallAutoCompleteBox.ItemsSource = State.Malls.Select(x => x.Key).Where(x => !x.Contains(State.CurrentMallInfo.Code));

            // On leaving the box, empty text clears the selection. Otherwise, when ItemsSource is
            // a List<string>, the first code starting with the typed text (case-insensitive)
            // becomes both the selection and the text.
            MallAutoCompleteBox.LostFocus += (o, args) =>
            {
                if (!(o is AutoCompleteBox box)) return;

                var itemsSource = box.ItemsSource as List<string>;

                if (string.IsNullOrEmpty(box.Text))
                {
                    box.SelectedItem = null;
                    return;
                }

                box.SelectedItem = itemsSource?.FirstOrDefault(x =>
                    x.StartsWith(box.Text, true, CultureInfo.CurrentCulture));
                box.Text = itemsSource?.FirstOrDefault(x => x.StartsWith(box.Text, true, CultureInfo.CurrentCulture));
            };
            
            MallAutoCompleteBox.SelectedItem = State.CurrentMallInfo.Code;

            // Enter with a non-blank selection hides the panel and rebuilds the main window for
            // that mall.
            MallAutoCompleteBox.KeyUp += async (o, args) =>
            {
                if(!(o is AutoCompleteBox a)) return;
                if (args.Key != Key.Enter || string.IsNullOrWhiteSpace(a?.SelectedItem?.ToString())) return;
                var selectedMall = a.SelectedItem.ToString();
                MallAutoCompleteBox.SelectedItem = selectedMall;
                MallsBorder.Visibility = Visibility.Collapsed;
                App.ResetMainWindow(selectedMall);
            };
            // The text is cleared after SelectedItem is set, so the box opens empty.
            MallAutoCompleteBox.Text = string.Empty;
        }

        /// <summary>
        /// Disables Save, swaps its glyph for the loading text and shows the loader grid. Calls
        /// must pair with HideLoading: a second ShowLoading first would store the loading text as
        /// the glyph to restore.
        /// </summary>
        public void ShowLoading()
        {
            SaveButton.IsEnabled = false;
            SaveButton.Opacity = 0.9;
            _saveIconText = SaveIcon.Text;
            SaveIcon.Text = PublicBase.ActionButtonTextLoading;
            LoaderGrid.Visibility = Visibility.Visible;
        }

        public void SaveButtonDisable()
        {
            SaveButton.IsEnabled = false;
        }

        /// <summary>
        /// Queued at Background priority, so it runs after pending dispatcher work; BeginInvoke
        /// also makes it callable from a non-UI thread.
        /// </summary>
        public void HideLoading()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                SaveButton.IsEnabled = true;
                SaveButton.Opacity = VisualOpacity;
                SaveIcon.Text = _saveIconText;
                LoaderGrid.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Like HideLoading, the re-enable is queued on the dispatcher rather than applied
        /// immediately.
        /// </summary>
        public void SaveButtonEnable()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                SaveButton.IsEnabled = true;
            }));
        }

        private void SaveOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Focus moves to RecordingEllipse first, so an input that pushes its binding value on
            // losing focus does so before the active sheet saves.
            RecordingEllipse.Focus();
            OnSave();
        }

        /// <summary>
        /// Static because the pending receipt handlers use it as well as the Save button. It is a
        /// no-op when the active sheet is not ISavable.
        /// </summary>
        private static void OnSave()
        {
            if (NavigationManager.GetActiveSheet() is ISavable savable)
            {
                savable.OnSaveClick();
            }
        }

        /// <summary>
        /// Closing is always cancelled. The confirmation then either shuts down the application
        /// with exit code 0 or leaves the window open. Every Close() call, including the title bar
        /// buttons and the icon double-click, goes through this prompt.
        /// </summary>
        private void OnMainWindowClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            AlertManager.ShowAlert(116, Globalization.Translate("Warning"), Globalization.Translate("AppExitMsg"),
                Globalization.Translate("Cancel"), Globalization.Translate("Close"),
                n => { e.Cancel = true; },
                p => { Application.Current.Shutdown(0); });
        }

        /// <summary>
        /// Removes the prompt handler first, so this Close() completes without confirmation.
        /// </summary>
        public void SilentClose()
        {
            Closing -= OnMainWindowClosing;
            Close();
        }


        private void OpenInformationScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<InformationScreen>();
        }

        private void OpenGeneralExcelReportScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<ExcelReportScreen>();
        }

        private void OpenSurveyReportScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<SurveyReportScreen>();
        }

        /// <summary>
        /// Visibility guard: a click on a collapsed item opens nothing, so access follows what
        /// InitMenuContext showed.
        /// </summary>
        private void OpenSectorScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (TreeItemSectorScreen.Visibility != Visibility.Visible)
            {
                return;
            }

            NavigationManager.SetActiveScreen<SectorScreen>();
        }
        
        private void OpenTroyScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (TreeItemTroyScreen.Visibility != Visibility.Visible)
            {
                return;
            }

            NavigationManager.SetActiveScreen<Screens.Troy.TroyScreen>();
        }
        
        private void OpenShopScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (TreeItemShopScreen.Visibility != Visibility.Visible)
            {
                return;
            }

            NavigationManager.SetActiveScreen<Screens.Shops.ShopScreen>();
        }

        /// <summary>
        /// Check-in, social media and QR code each open a ShopScreen built with the matching
        /// TransactionType; their guards read the shop item's visibility.
        /// </summary>
        private void OpenCheckInScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (TreeItemShopScreen.Visibility != Visibility.Visible)
            {
                return;
            }

            NavigationManager.SetActiveScreen<Screens.Shops.ShopScreen>(new Screens.Shops.ShopScreen(TransactionType.CheckIn));
        }

        private void OpenSocialMediaScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (TreeItemShopScreen.Visibility != Visibility.Visible)
            {
                return;
            }

            NavigationManager.SetActiveScreen<Screens.Shops.ShopScreen>(new Screens.Shops.ShopScreen(TransactionType.SocialMedia));
        }

        private void OpenQrCodeScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (TreeItemShopScreen.Visibility != Visibility.Visible)
            {
                return;
            }

            NavigationManager.SetActiveScreen<Screens.Shops.ShopScreen>(new Screens.Shops.ShopScreen(TransactionType.QrCode));
        }

        private void OpenMultiplierScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (TreeItemMultiplierScreen.Visibility != Visibility.Visible)
            {
                return;
            }

            NavigationManager.SetActiveScreen<MultiplierScreen>();
        }

        private void OpenPointQuotaScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (TreeItemPointQuotaScreen.Visibility != Visibility.Visible)
            {
                return;
            }

            NavigationManager.SetActiveScreen<PointQuotaScreen>();
        }

        /// <summary>
        /// Looks up the context menu by name and opens it anchored to the clicked element; it
        /// silently does nothing if the name does not resolve to a ContextMenu.
        /// </summary>
        private void MenuButtonOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(FindName("MenuContext") is ContextMenu menuContext)) return;
            menuContext.PlacementTarget = sender as UIElement;
            menuContext.IsOpen = true;
        }

        /// <summary>
        /// After confirmation, a new process is started at Constants.AppPath and this one shuts
        /// down right after.
        /// </summary>
        private void OnChangeUserClick(object sender, RoutedEventArgs e)
        {
            AlertManager.ShowAlert(117, Globalization.Translate("Warning"), Globalization.Translate("UnsavedMsg"),
                Globalization.Translate("Cancel"), Globalization.Translate("ChangeUser"),
                a => { }, a =>
                {
                    Process.Start(Constants.AppPath);
                    Application.Current.Shutdown();
                });
        }
        
        /// <summary>
        /// Member list export form: the recipients default to the user's email, and a server-side
        /// Excel report is requested.
        /// </summary>
        private void OnMemberListReportClick(object sender, RoutedEventArgs e)
        {
            if (MemberListReport.Visibility != Visibility.Visible)
            {
                return;
            }

            var innerContent = new StackPanel();

            var recipientEMail = new MaterialBox
            {
                Header = Globalization.Translate("RecipientEMails")
            };
            var txtRecipientEMails = new TextBox
            {
                Height = 68,
                Text = State.CurrentUserTokenInfo.Email
            };


            recipientEMail.Content = txtRecipientEMails;

            innerContent.Children.Add(recipientEMail);

            AlertManager.ShowAlert(118, Globalization.Translate("CustomerList"),
                innerContent,
                Globalization.Translate("Cancel"), Globalization.Translate("CustomerList"),
                a => { }, async a =>
                {
                    // A null or empty result from ValidateEMails means every address passed. Any
                    // other text is an error description, shown under the generic check-addresses
                    // message.
                    var validationResult = RecipientEMailsValidator.ValidateEMails(txtRecipientEMails.Text);
                    if (!string.IsNullOrEmpty(validationResult))
                    {
                        AlertManager.ShowAlert(0, Globalization.Translate("EMailValidationError"),
                            Globalization.Translate("CheckMailAddresses") + Environment.NewLine + Environment.NewLine +
                            validationResult, Globalization.Translate("Close"), s => { });

                        return;
                    }

                    if (string.IsNullOrWhiteSpace(txtRecipientEMails.Text))
                    {
                        AlertManager.ShowAlert(108, Globalization.Translate("Error"),
                            Globalization.Translate("MissingOrIncorrectData"), Globalization.Translate("Close"),
                            s => { });

                        return;
                    }

                    var result =
                        await Report.MemberExcelReport(txtRecipientEMails.Text);

                    // Only Accepted closes the form. AlreadyReported shows the already-in-progress
                    // notice and any other status shows an error; both leave the form open so it
                    // can be sent again.
                    if (result.StatusCode == HttpStatusCode.Accepted)
                    {
                        a.Close();
                        AlertManager.ShowAlert(119, Globalization.Translate("Information"),
                            Globalization.Translate("ActionWasTaken"), Globalization.Translate("Close"), p => { });
                    }
                    else if (result.StatusCode == HttpStatusCode.AlreadyReported)
                    {
                        AlertManager.ShowAlert(119, Globalization.Translate("Information"),
                            Globalization.Translate("ProgressAlreadyExists"), Globalization.Translate("Close"),
                            p => { });
                    }
                    else
                    {
                        AlertManager.ShowAlert(120, Globalization.Translate("Error"),
                            Globalization.Translate("UnableToProcess") + " " +
                            Globalization.Translate("CheckMailAddresses"), Globalization.Translate("Close"), p => { });
                    }
                }, false);
        }

        /// <summary>
        /// Fetches the member filters first, then builds the receipt report form in code.
        /// </summary>
        private async void OnReceiptListReportClick(object sender, RoutedEventArgs e)
        {
            // Shown only when the receipt list item is visible.
            if (ReceiptListReport.Visibility != Visibility.Visible)
            {
                return;
            }

            // When the fetch fails, MemberFilters keeps whatever it held before, which is null on
            // the first attempt and leaves the filter combo empty.
            var memberFiltreResult = await ApolloServiceProxy.MemberFilter.GetList();
            if(memberFiltreResult.IsSuccessStatusCode)
            {
                // Rebuilt from scratch on each successful fetch: a placeholder under a newly
                // generated Guid, then one entry per server filter keyed by its parsed Guid.
                MemberFilters = new Dictionary<Guid, string>
                {
                    [Guid.NewGuid()] = LocalizationService.Globalization.Translate("PleaseChoose")
                };
                foreach (var filter in memberFiltreResult.Result)
                {
                    MemberFilters.Add(Guid.Parse(filter.Guid), filter.Name);
                }
            }
            
            var innerContent = new StackPanel();

            // The receipt registration range and the receipt date range use date-only pickers; the
            // first three are capped at today.
            Xceed.Wpf.Toolkit.DateTimePicker dpStartReceiptCreatedDateTime;
            var startReceiptCreatedDateTime = new MaterialBox
            {
                Header = Globalization.Translate("ReceiptRegistrationStartDate"),
                Content = dpStartReceiptCreatedDateTime = new Xceed.Wpf.Toolkit.DateTimePicker
                {
                    AllowSpin = false,
                    TimePickerVisibility = Visibility.Hidden,
                    TimePickerAllowSpin = false, 
                    TextAlignment = TextAlignment.Left,
                    AutoCloseCalendar = true, 
                    ShowButtonSpinner = false, 
                    Format = Xceed.Wpf.Toolkit.DateTimeFormat.ShortDate,
                    Maximum = DateTime.Today,
                }
            };
            innerContent.Children.Add(startReceiptCreatedDateTime);
            
            Xceed.Wpf.Toolkit.DateTimePicker dpEndReceiptCreatedDateTime;
            var endReceiptCreatedDateTime = new MaterialBox
            {
                Header = Globalization.Translate("ReceiptRegistrationEndDate"),
                Content = dpEndReceiptCreatedDateTime = new Xceed.Wpf.Toolkit.DateTimePicker
                {
                    AllowSpin = false,
                    TimePickerVisibility = Visibility.Hidden,
                    TimePickerAllowSpin = false, 
                    TextAlignment = TextAlignment.Left, 
                    AutoCloseCalendar = true,
                    ShowButtonSpinner = false,
                    Format = Xceed.Wpf.Toolkit.DateTimeFormat.ShortDate,
                    Maximum = DateTime.Today,
                }
            };
            innerContent.Children.Add(endReceiptCreatedDateTime);
            
            Xceed.Wpf.Toolkit.DateTimePicker dpStartDate;
            var startDate = new MaterialBox
            {
                Header = Globalization.Translate("ReceiptStartDate"),
                Content = dpStartDate = new Xceed.Wpf.Toolkit.DateTimePicker
                {
                    AllowSpin = false,
                    TimePickerVisibility = Visibility.Hidden,
                    TimePickerAllowSpin = false, 
                    TextAlignment = TextAlignment.Left, 
                    AutoCloseCalendar = true,
                    ShowButtonSpinner = false,
                    Format = Xceed.Wpf.Toolkit.DateTimeFormat.ShortDate,
                    Maximum = DateTime.Today,
                }
            };
            innerContent.Children.Add(startDate);

            var endDate = new MaterialBox
            {
                Header = Globalization.Translate("ReceiptEndDate")
            };
            Xceed.Wpf.Toolkit.DateTimePicker dpEndDate;
            // The receipt end date has no maximum. Its Minimum is copied from the start picker
            // once, while the form is built and that picker is still empty.
            endDate.Content = dpEndDate = new Xceed.Wpf.Toolkit.DateTimePicker
            {
                AllowSpin = false,
                TimePickerVisibility = Visibility.Hidden,
                TimePickerAllowSpin = false, 
                TextAlignment = TextAlignment.Left, 
                AutoCloseCalendar = true,
                ShowButtonSpinner = false,
                Minimum = dpStartDate.Value,
                Format = Xceed.Wpf.Toolkit.DateTimeFormat.ShortDate
            };
            innerContent.Children.Add(endDate);

            var dbMaxAmount = new MaterialBox
            {
                Header = Globalization.Translate("MaxAmount"),
            };
            // DecimalBox values are nullable; an empty box falls back to a default bound when the
            // report is sent.
            var dbMaxAmountBox = new Apollo.User_Controls.DecimalBox();
            innerContent.Children.Add(dbMaxAmount);
            dbMaxAmount.Content = dbMaxAmountBox;

            
            var dbMinAmount = new MaterialBox
            {
                Header = Globalization.Translate("MinAmount")
            };
            
            var dbMinAmountBox = new Apollo.User_Controls.DecimalBox();
            dbMinAmount.Content = dbMinAmountBox;
            innerContent.Children.Add(dbMinAmount);

            var txtMobilePhone = new MaterialBox
            {
                Header = Globalization.Translate("MemberMobilePhone")
            };
            var txtMobilePhoneBox = new TextBox();
            txtMobilePhone.Content = txtMobilePhoneBox;
            innerContent.Children.Add(txtMobilePhone);

            var recipientEMail = new MaterialBox
            {
                Header = Globalization.Translate("RecipientEMails")
            };
            var txtRecipientEMails = new TextBox
            {
                Height = 68,
                Text = State.CurrentUserTokenInfo.Email
            };

            recipientEMail.Content = txtRecipientEMails;

            innerContent.Children.Add(recipientEMail);

            var memberFilter = new MaterialBox
            {
                Header = Globalization.Translate("MemberFilters"),
            };
            // The combo shows filter names, and SelectedValue is the Guid key.
            var memberFiltreComboBox = new ComboBox
            {
                DisplayMemberPath = "Value",
                ItemsSource = MemberFilters,
                SelectedValuePath = "Key"
            };
            memberFilter.Content = memberFiltreComboBox;
            innerContent.Children.Add(memberFilter);

            AlertManager.ShowAlert(121, Globalization.Translate("ReceiptList"),
                innerContent,
                Globalization.Translate("Cancel"), Globalization.Translate("ReceiptList"),
                a => { }, async a =>
                {
                    // Recipients are required first, then syntax-checked.
                    if (string.IsNullOrWhiteSpace(txtRecipientEMails.Text))
                    {
                        AlertManager.ShowAlert(108, Globalization.Translate("Error"),
                            Globalization.Translate("MissingOrIncorrectData"), Globalization.Translate("Close"),
                            s => { });

                        return;
                    }

                    var validationResult = RecipientEMailsValidator.ValidateEMails(txtRecipientEMails.Text);
                    if (!string.IsNullOrEmpty(validationResult))
                    {
                        AlertManager.ShowAlert(0, Globalization.Translate("EMailValidationError"),
                            Globalization.Translate("CheckMailAddresses") + Environment.NewLine + Environment.NewLine +
                            validationResult, Globalization.Translate("Close"), s => { });

                        return;
                    }

                    // Empty fields become open bounds: dates fall back to 2000-01-01 and
                    // 2100-01-01, the maximum amount to 9999999 and the minimum to 0. With only
                    // the receipt end date set, the receipt date range is 2000-01-01 to that date.
                    var startDateNonNullValue = dpStartDate.Value ?? new DateTime(2000, 1, 1);
                    var endDateNonNullValue = dpEndDate.Value ?? new DateTime(2100, 1, 1);
                    var startReceiptCreatedDateTimeNonNullValue = dpStartReceiptCreatedDateTime.Value ?? new DateTime(2000, 1, 1);
                    var endReceiptCreatedDateTimeNonNullValue = dpEndReceiptCreatedDateTime.Value ?? new DateTime(2100, 1, 1);
                    var maxAmount = dbMaxAmountBox.Value ?? 9999999;
                    var minAmount = dbMinAmountBox.Value ?? 0;
                    // The filter Guid stays null when nothing is selected or the selected value
                    // does not parse.
                    Guid? memberFilterGuid = null;
                    var guid = memberFiltreComboBox.SelectedValue?.ToString();
                    if (!string.IsNullOrWhiteSpace(guid) && Guid.TryParse(guid, out var parsedFilterGuid))
                    {
                        memberFilterGuid = parsedFilterGuid;
                    }
                    var result =
                        await Report.ReceiptExcelReport(startDateNonNullValue, endDateNonNullValue,
                            startReceiptCreatedDateTimeNonNullValue, endReceiptCreatedDateTimeNonNullValue,
                            txtRecipientEMails.Text, maxAmount, minAmount, memberFilterGuid, txtMobilePhoneBox.Text);

                    // Same status handling as the member list report: only Accepted closes the
                    // form.
                    if (result.StatusCode == HttpStatusCode.Accepted)
                    {
                        a.Close();
                        AlertManager.ShowAlert(119, Globalization.Translate("Information"),
                            Globalization.Translate("ActionWasTaken"), Globalization.Translate("Close"), p => { });
                    }
                    else if (result.StatusCode == HttpStatusCode.AlreadyReported)
                    {
                        AlertManager.ShowAlert(119, Globalization.Translate("Information"),
                            Globalization.Translate("ProgressAlreadyExists"), Globalization.Translate("Close"),
                            p => { });
                    }
                    else
                    {
                        AlertManager.ShowAlert(120, Globalization.Translate("Error"),
                            Globalization.Translate("UnableToProcess") + " " +
                            Globalization.Translate("CheckMailAddresses"), Globalization.Translate("Close"), p => { });
                    }
                }, false);
        }

        private void OnQuickShopAddClick(object sender, RoutedEventArgs e)
        {
            AddNewQuickShop();
        }

        /// <summary>
        /// Public and static so other screens can open the same form; saveSuccessAction replaces
        /// the default success alert. The flow is local checks, an exact-name lookup, a similarity
        /// check against all shops, and then SaveShop.
        /// </summary>
        public static void AddNewQuickShop(Action saveSuccessAction = null)
        {
            var innerContent = new StackPanel();
            var boardName = new MaterialBox
            {
                Header = Globalization.Translate("BoardName")
            };
            var boardNameTbox = new TextBox();
            boardName.Content = boardNameTbox;
            innerContent.Children.Add(boardName);
            var companyName = new MaterialBox
            {
                Header = Globalization.Translate("CompanyName")
            };
            var companyNameTbox = new TextBox();
            companyName.Content = companyNameTbox;
            innerContent.Children.Add(companyName);

            AlertManager.ShowAlert(122, Globalization.Translate("EnterTheStoreInformation"),
                innerContent, Globalization.Translate("Cancel"), Globalization.Translate("AddTheShop"),
                a => { },
                async a =>
                {
                    // The board name must be at least 3 characters as typed, and the company name
                    // must not be blank.
                    if (boardNameTbox.Text.Length < 3)
                    {
                        AlertManager.ShowAlert(123, Globalization.Translate("Error"),
                            Globalization.Translate("StoreNameIsTooShort"), Globalization.Translate("Close"),
                            s => { });

                        return;
                    }

                    if (string.IsNullOrWhiteSpace(companyNameTbox.Text))
                    {
                        AlertManager.ShowAlert(124, Globalization.Translate("Error"),
                            Globalization.Translate("RequiredField") + ": " + Globalization.Translate("CompanyName"),
                            Globalization.Translate("Close"), s => { });

                        return;
                    }

                    // ReSharper disable once SpecifyStringComparison
                    var boardName = boardNameTbox.Text.Trim();
                    // A successful Get means a shop with this board name already exists, which
                    // blocks creation.
                    var apiResult = await ApolloServiceProxy.Shop.Get(boardName);
                    if (apiResult.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(125, Globalization.Translate("Error"),
                            boardName + " " + Globalization.Translate("StoreNameIsAlreadyRegistered"),
                            Globalization.Translate("Close"), s => { });
                    }
                    else
                    {
                        // Names that are empty after trimming or longer than 50 characters stop
                        // here without a message.
                        if (string.IsNullOrEmpty(boardName) || boardName.Length > 50)
                        {
                            return;
                        }

                        // Fetches all shops regardless of activeness. If the list cannot be
                        // fetched, nothing is saved.
                        var similarShops =
                            await ApolloServiceProxy.Shop.GetList(ActivenessFilter.All);
                        if (!similarShops.IsSuccessStatusCode)
                        {
                            return;
                        }

                        // Shops whose LevenshteinCompute score against the new name is under 3 are
                        // listed, and saving then needs the user's confirmation.
                        var shops = similarShops.Result.Where(x => x.BoardName.LevenshteinCompute(boardName) < 3)
                            .ToList();

                        if (shops.Any())
                        {
                            AlertManager.ShowAlert(126, Globalization.Translate("WeFoundItSimilarNames"),
                                string.Join(Environment.NewLine, shops.Select(x => x.BoardName)) + " \n\n" +
                                Globalization.Translate("DoYouWantContinue"), Globalization.Translate("Cancel"),
                                Globalization.Translate("SaveAnyway"), n => { }, async p =>
                                {
                                    // The confirmed save passes the outer form a, so the shop
                                    // form, not this confirmation, is closed on success.
                                    await SaveShop(saveSuccessAction, boardName, companyNameTbox, a);
                                });

                            return;
                        }

                        await SaveShop(saveSuccessAction, boardName, companyNameTbox, a);
                    }
                }, false);
        }

        /// <summary>
        /// Creates an active shop in the current mall with the mall's default maximum and warning
        /// receipt amounts, sent as a one-item list. On success it shows the default alert or runs
        /// the callback and then closes form a; on failure the form stays open.
        /// </summary>
        private static async Task SaveShop(Action saveSuccessAction, string boardName, TextBox companyNameTbox,
            AlertControl a)
        {
            var mall = State.CurrentMallInfo;
            var newShop = new ObservableShop(new Models.Shop
            {
                MallCode = State.CurrentMallInfo.Code,
                BoardName = boardName,
                CompanyName = companyNameTbox.Text.Trim(),
                IsActive = true,
                MaxReceiptAmount = mall.DefaultMaxReceiptAmount,
                WarnReceiptAmount = mall.DefaultWarnReceiptAmount
            });
            var result = await ApolloServiceProxy.Shop.Create(new List<Models.Shop>
            {
                newShop.Entity
            });

            if (result.IsSuccessStatusCode)
            {
                if (saveSuccessAction == null)
                {
                    AlertManager.ShowAlert(127, Globalization.Translate("Successfully"),
                        Globalization.Translate("SavingIsSuccessful"), Globalization.Translate("Close"),
                        s => { });
                }
                else
                {
                    saveSuccessAction();
                }

                a.Close();
            }
            else
            {
                AlertManager.ShowAlert(107, Globalization.Translate("Warning"),
                    Globalization.Translate("SavingFailed"), Globalization.Translate("Close"), s => { });
            }
        }

        /// <summary>
        /// Password change form with current, new and repeated new password boxes.
        /// </summary>
        private void OnChangePasswordClick(object sender, RoutedEventArgs e)
        {
            var innerContent = new StackPanel();
            var oldPasswordMbox = new MaterialBox
            {
                Header = Globalization.Translate("Password")
            };

            var oldPasswordTbox = new PasswordBox();
            oldPasswordMbox.Content = oldPasswordTbox;
            innerContent.Children.Add(oldPasswordMbox);

            var newPasswordMbox = new MaterialBox
            {
                Header = Globalization.Translate("New") + " " + Globalization.Translate("Password")
            };

            var newPasswordTbox = new PasswordBox();
            newPasswordMbox.Content = newPasswordTbox;
            innerContent.Children.Add(newPasswordMbox);

            var newPasswordRepeatMbox = new MaterialBox
            {
                Header = Globalization.Translate("New") + " " + Globalization.Translate("Password") + " (" +
                         Globalization.Translate("Repeat") + ")"
            };

            var newPasswordRepeatTbox = new PasswordBox();
            newPasswordRepeatMbox.Content = newPasswordRepeatTbox;
            innerContent.Children.Add(newPasswordRepeatMbox);

            AlertManager.ShowAlert(128, Globalization.Translate("ChangePwd"),
                innerContent, Globalization.Translate("Cancel"), Globalization.Translate("ChangePwd"),
                a => { },
                async (a) =>
                {
                    // The match is compared on the raw text, while both passwords are trimmed
                    // before sending.
                    if (newPasswordTbox.Password != newPasswordRepeatTbox.Password)
                    {
                        AlertManager.ShowAlert(129, Globalization.Translate("Error"),
                            Globalization.Translate("PasswordsDoNotMatch"), Globalization.Translate("Close"), x =>
                            {
                                newPasswordMbox.Focus();
                            });

                        return;
                    }

                    var result = await ApolloServiceProxy.User.ChangePassword(new PasswordChangeRequest()
                    {
                        NewPassword = newPasswordTbox.Password.Trim(),
                        OldPassword = oldPasswordTbox.Password.Trim()
                    });

                    if (result.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(127, Globalization.Translate("Successfully"),
                            Globalization.Translate("SavingIsSuccessful"), Globalization.Translate("Close"),
                            s => { });

                        a.Close();
                    }
                    else
                    {
                        // Any failure shows the secure-password hint, whatever the status code.
                        AlertManager.ShowAlert(0, Globalization.Translate("Info"),
                            Globalization.Translate("PleaseSetSecurePass"),
                            Globalization.Translate("Close"), s => { });
                    }
                }, false);
        }
        private void OpenGiftScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<Screens.Gifts.GiftScreen>();
        }

        private void OpenCampaignScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<CampaignScreen>();
        }

        private void OpenGiftQuotaScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<Screens.GiftQuota.GiftQuotaScreen>();
        }

        private void OpenMallSettingsScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<Screens.MallSettings.MallSettingsScreen>();
        }

        private void OpenMallGameScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<Screens.MallGame.MallGameScreen>();
        }
        private void OpenSurveyScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<Screens.Survey.SurveyScreen>();
        }
        private void OpenBestOfReportScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<BestReportScreen>();
        } 

        private void OpenReceiptPointsReportScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<ReceiptPointsReportScreen>();
        }

        private void OpenContentTypeDefinitionScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<Screens.ContentType.ContentTypeScreen>();
        }

        private void OpenContentsScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<Screens.ContentPage.ContentPageScreen>();
        }

        private void OpenReportMailNewsScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<Screens.ReportMailNews.ReportMailNewsScreen>();
        }
        private void TreeItemPendingReceiptScreen_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<PendingReceiptScreen>();
        }

        private void OpenExtraPointScreen_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NavigationManager.SetActiveScreen<Screens.ExtraPoint.ExtraPointScreen>();
        }

        private void MallAutoCompleteBoxOnGotFocus(object sender, RoutedEventArgs e)
        {
            MallAutoCompleteBox.Text = string.Empty;
        }
        
        private void MallAutoCompleteBoxOnLostFocus(object sender, RoutedEventArgs e)
        {
            MallsBorder.Visibility = Visibility.Collapsed;
        }

        private void AppIconClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on the icon calls Close, which raises the exit confirmation.
            if (e.ClickCount > 1) Close();
        }
        
        private void OnMinimizeClick(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void OnMaximizeClick(object sender, MouseButtonEventArgs e)
        {
            // Toggle rule: Normal becomes Maximized; Maximized, or Minimized, becomes Normal.
            WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
        }

        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            // Refreshes MaxHeight and the maximize glyph, with one glyph for any non-Normal state
            // and another for Normal.
            MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
            MaximizeButton.Text = WindowState != WindowState.Normal ? "\uf564;" : "\uf561;";
        }

        private void OnCloseClick(object sender, MouseButtonEventArgs e)
        {
            // Goes through the exit confirmation in OnMainWindowClosing.
            Close();
        }

        /// <summary>
        /// New mall form, managers only. The code field is bound two-way to ObservableMall.Code and
        /// updates on every keystroke, so the model's validation is current when Create is pressed;
        /// the other fields are read straight from their controls.
        /// </summary>
        private void OnCreateNewMallClick(object sender, RoutedEventArgs e)
        {
            if (State.CurrentUserTokenInfo.Level != UserLevel.MallManager)
            {
                return;
            }

            var mall = new ObservableMall(new Models.Mall());
            var innerContent = new StackPanel {DataContext = mall};

            var codeMbox = new MaterialBox
            {
                Header = Globalization.Translate("MallCode")
            };
            codeMbox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Code"));
            // The code is lowercased as typed and limited to 10 characters.
            var codeTbox = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus, MaxLength = 10, CharacterCasing = CharacterCasing.Lower
            };
            codeMbox.Content = codeTbox;
            codeTbox.SetBinding(TextBox.TextProperty, new Binding("Code") {Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});
            innerContent.Children.Add(codeMbox);

            var nameMbox = new MaterialBox
            {
                Header = Globalization.Translate("Name")
            };
            var nameTbox = new TextBox {MaxLength = 80};
            nameMbox.Content = nameTbox;
            innerContent.Children.Add(nameMbox);

            var cultureMbox = new MaterialBox
            {
                Header = Globalization.Translate("CultureTxt")
            };
            var dictionaries = Dictionaries.Instance;
            // The culture defaults to tr-TR and the currency code to "TL"; both checkboxes start
            // checked.
            var cultureComboBox = new ComboBox
            {
                ItemsSource = dictionaries.Cultures,
                DisplayMemberPath = nameof(MultiLanguageDictionaryEntry.Key),
                SelectedValuePath = nameof(MultiLanguageDictionaryEntry.Value),
                SelectedValue = "tr-TR"
            };
            cultureMbox.Content = cultureComboBox;
            innerContent.Children.Add(cultureMbox);

            var currencyCodeMbox = new MaterialBox
            {
                Header = Globalization.Translate("CurrencyCode")
            };
            var currencyCodeTbox = new TextBox {MaxLength = 80, Text = "TL"};
            currencyCodeMbox.Content = currencyCodeTbox;
            innerContent.Children.Add(currencyCodeMbox);

            var cardPrefixMbox = new MaterialBox
            {
                Header = Globalization.Translate("CardPrefix")
            };
            var cardPrefixTbox = new TextBox {MaxLength = 4};
            cardPrefixMbox.Content = cardPrefixTbox;
            innerContent.Children.Add(cardPrefixMbox);

            // ForRegisteredMemberFirstOpenTheNewReceiptScreen
            var forRegisteredMemberFirstOpenTheNewReceiptScreenMbox = new MaterialBox
            {
                Header = Globalization.Translate("ForRegisteredMemberFirstOpenTheNewReceiptScreen"),
            };
            var forRegisteredMemberFirstOpenTheNewReceiptScreenCbox = new CheckBox() {IsChecked = true};
            forRegisteredMemberFirstOpenTheNewReceiptScreenMbox.Content =
                forRegisteredMemberFirstOpenTheNewReceiptScreenCbox;
            innerContent.Children.Add(forRegisteredMemberFirstOpenTheNewReceiptScreenMbox);
            
            // OpenCampaignScreenAfterSavingReceipts
            var openCampaignScreenAfterSavingReceiptsMbox = new MaterialBox
            {
                Header = Globalization.Translate("OpenCampaignScreenAfterSavingReceipts"),
            };
            var openCampaignScreenAfterSavingReceiptsCbox = new CheckBox() {IsChecked = true};
            openCampaignScreenAfterSavingReceiptsMbox.Content = openCampaignScreenAfterSavingReceiptsCbox;
            innerContent.Children.Add(openCampaignScreenAfterSavingReceiptsMbox);

            AlertManager.ShowAlert(130, Globalization.Translate("NewMall"),
                innerContent,
                Globalization.Translate("Cancel"),
                Globalization.Translate("CreateNewMall"),
                a => { },
                async (a) =>
                {
                    // Letters and digits only. The pattern also accepts empty text, which the next
                    // check rejects. The checks run in order, and the first failure focuses the
                    // code box and stops.
                    if (!Regex.IsMatch(codeTbox.Text, "^[a-zA-Z0-9]*$"))
                    {
                        AlertManager.ShowAlert(131, Globalization.Translate("Error"),
                            Globalization.Translate("InvalidMallCode"), Globalization.Translate("Close"), x =>
                            {
                                codeMbox.Focus();
                            });

                        return;
                    }
                    
                    if (string.IsNullOrWhiteSpace(codeTbox.Text) || string.IsNullOrWhiteSpace(nameTbox.Text))
                    {
                        AlertManager.ShowAlert(132, Globalization.Translate("Error"),
                            Globalization.Translate("CodeAndNameIsNotEmpty"), Globalization.Translate("Close"), x =>
                            {
                                codeMbox.Focus();
                            });

                        return;
                    }

                    // Rejects a code that the observable model has listed in ErrorFieldNames.
                    if (mall.ErrorFieldNames.Contains(nameof(Models.Mall.Code)))
                    {
                        AlertManager.ShowAlert(133, Globalization.Translate("Warning"),
                            Globalization.Translate("MissingOrIncorrectData") + "\r\n" + Globalization.Translate("FieldValidError"),
                            Globalization.Translate("Close"), x =>
                            {
                                codeMbox.Focus();
                            });

                        return;
                    }

                    var newMallCode = mall.Code;

                    // OfAgeControl is always sent as true, and the code comes from the bound model
                    // rather than the text box.
                    var result = await ApolloServiceProxy.Mall.Create(new Models.Mall
                    {
                        Code = newMallCode,
                        OfAgeControl = true,
                        Name = nameTbox.Text,
                        Culture = cultureComboBox.SelectedValue.ToString() ?? default,
                        CurrencyCode = currencyCodeTbox.Text,
                        CardPrefix = cardPrefixTbox.Text,
                        ForRegisteredMemberFirstOpenTheNewReceiptScreen = forRegisteredMemberFirstOpenTheNewReceiptScreenCbox.IsChecked.GetValueOrDefault(),
                        OpenCampaignScreenAfterSavingReceipts = openCampaignScreenAfterSavingReceiptsCbox.IsChecked.GetValueOrDefault()
                    });

                    // On success the form closes right away, and the success alert's button
                    // rebuilds the main window on the new mall.
                    if (result.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(127, Globalization.Translate("Successfully"),
                            Globalization.Translate("SavingIsSuccessful"), Globalization.Translate("Open"), async x =>
                            {
                                App.ResetMainWindow(newMallCode);
                            });
                        a.Close();
                    }
                    else
                    {
                        AlertManager.ShowAlert(107, Globalization.Translate("Error"),
                            Globalization.Translate("SavingFailed") + " => Önemli: Contoso yöneticiler ile iletişime geçiniz.",
                            Globalization.Translate("Close"), x => { });
                    }
                }, false);
        }

        /// <summary>
        /// Toggles the TreeViewItem that raised the event and marks the event handled, so the same
        /// routed event bubbling up through parent items does not toggle them too.
        /// </summary>
        private void Expand_TreeNode(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is TreeViewItem treeViewItem) || e.Handled) return;
            treeViewItem.IsExpanded = !treeViewItem.IsExpanded;
            e.Handled = true;
        }

        private void MainWindowTreeView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Falls back to version 3.1 if reading the assembly name throws.
        /// </summary>
        private static Version GetRunningVersion()
        {
            try
            {
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
            catch
            {
                // ignored
                return new Version(3, 1);
            }
        }

        /// <summary>
        /// Items with children toggle; a leaf marks the event handled, which stops it from bubbling
        /// further to its ancestors.
        /// </summary>
        private void TreeViewItemOnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is TreeViewItem item)
            {
                if (item.Items.Count > 0)
                {
                    item.IsExpanded = !item.IsExpanded;
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        private void FaqButton_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each click opens a new non-modal FAQ window; Show returns immediately.
            var window = new FaqWindow();
            window.Show();
        }
    }
}
