/*
 * Sets up the WPF application and adds app-wide services: the constructor tunes HTTP connection
 * settings, builds a shared command that appends a new item to a bound list, and starts a periodic
 * update timer. OnStartup picks a server base path and proxy settings from the registry and sets
 * the culture before base startup runs. Unhandled dispatcher exceptions are marked handled and
 * sent to Sentry; those wrapping a WebException are also shown in an alert and appended to a log
 * file. ResetMainWindow relaunches the executable and is what the update timer calls to restart.
 * BindingProxy is a Freezable that carries one bindable Data value.
 */
using Apollo.User_Controls;
using Apollo.Windows.Main;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using Newtonsoft.Json;
using RavenClientProxy;
using Squirrel;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Win32;

namespace Apollo
{
    /// <summary>
    /// App.xaml etkileşim mantığı
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Cached main window, filled lazily by GetMainWindow or set directly by SetMainWindow, and
        /// shared process-wide.
        /// </summary>
        private static MainWindow _mainWindow;
        public App()
        {
            // Request bodies are sent without waiting for a 100-Continue reply, and up to 16
            // concurrent connections per host are allowed for ServicePoint-based clients.
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.DefaultConnectionLimit = 16;
            // The command can execute only for a non-null parameter, and it adds one newly
            // constructed element to that list.
            AddNewRowRecord = new Helpers.RelayCommand<IEnumerable>(list =>
            {
                // The list's runtime type must be generic, such as List<T> or
                // ObservableCollection<T>, because its first type argument is taken as the element
                // type.
                var type = list.GetType().GetGenericArguments()[0];
                object instance;
                // An element type deriving from Observable<X> is built by passing a new X to its
                // constructor, so Foo : Observable<Bar> becomes new Foo(new Bar()). Any other type
                // needs a parameterless constructor.
                if (type.BaseType != null && type.BaseType.IsGenericType &&
                    type.BaseType.GetGenericTypeDefinition() == typeof(Observable<>))
                {
                    var obj = Activator.CreateInstance(type.BaseType.GetGenericArguments()[0]);
                    instance = Activator.CreateInstance(type, obj);
                }
                else
                    instance = Activator.CreateInstance(type);

                // Add is called through IList by reflection, so lists of any element type are
                // accepted, but the list object must implement IList for Invoke to succeed.
                typeof(IList).GetMethod("Add")?.Invoke(list, new[] { instance });
            }, c => c != null);
            // A DispatcherTimer first fires after one interval, so the first update check runs
            // five minutes after construction.
            BackgroundLiveUpdater();
        }
        
        /// <summary>
        /// Static and reassigned by each App construction, so one command instance is shared by all
        /// users of it.
        /// </summary>
        public static ICommand AddNewRowRecord { get; set; }
        /// <summary>
        /// Holds the network-error alert currently tracked; while it is non-null, further web
        /// errors do not open another alert.
        /// </summary>
        public AlertControl ErrorAlertControl { get; set; }


        /// <summary>
        /// Returns null when no Application exists. A null search result is not cached, so the
        /// window search repeats on the next call.
        /// </summary>
        public static MainWindow GetMainWindow()
        {
            if (Current == null)
                return null;
            
            // SingleOrDefault throws if more than one MainWindow is open.
            return _mainWindow ?? (_mainWindow = Current.Windows.OfType<MainWindow>().SingleOrDefault());
        }

        /// <summary>
        /// Starts a new process from Constants.AppPath, then shuts this one down. With a mall code,
        /// it passes two base64 arguments: the JSON web token, then the code. For example, code "a"
        /// is sent as "YQ==". ASCII encoding turns non-ASCII characters into '?'.
        /// </summary>
        public static void ResetMainWindow(string newMallCode = null)
        {
            var appPath = Constants.AppPath;

            var psi = new ProcessStartInfo
            {
                FileName = appPath
            };

            if (newMallCode == null)
            {
                // The new process is started before shutdown, so both run briefly at the same
                // time.
                Process.Start(psi);
                Current?.Shutdown();
            }
            else
            {
                var token = Convert.ToBase64String(Encoding.ASCII.GetBytes(State.JsonWebToken));
                var mallCode = Convert.ToBase64String(Encoding.ASCII.GetBytes(newMallCode));
                psi.Arguments = token + " " + mallCode;
                Process.Start(psi);
                Current?.Shutdown();
            }


        }




        public static void SetMainWindow(MainWindow mainWindow)
        {
            _mainWindow = mainWindow;
        }


        /// <summary>
        /// This is async void, so the await below returns control to the dispatcher. The rest of
        /// startup, including base.OnStartup, resumes only after the socket check finishes.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            new ColorManager().SetRegistryColors();
            // Reduces resource consumption of system in animations
            Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline),
                new FrameworkPropertyMetadata { DefaultValue = 45 });

            // An unset registry value or an unknown server name both fall back to the "DC-1"
            // entry, so Servers must contain that key or the indexer throws.
            var servers = Constants.Servers;
            var server = Helpers.RegistryHelper.DataCenter ?? "DC-1";
            var basePath = servers["DC-1"];
            if (servers.ContainsKey(server))
                basePath = servers[server];

            Initialize.Setup().SetBasePath(basePath);
            // A missing status counts as "0", which skips all proxy setup below.
            var proxyStatus = Helpers.RegistryHelper.ReadValue("QUANODOR.Apollo\\Proxy", "Status") ?? "0";
            // Status "3" empties the stored proxy values, but the local proxyStatus stays "3". The
            // block below therefore still runs and reads back the emptied values.
            if (proxyStatus.Equals("3"))
            {
                Helpers.RegistryHelper.WriteValue("QUANODOR.Apollo\\Proxy", "Status", "");
                Helpers.RegistryHelper.WriteValue("QUANODOR.Apollo\\Proxy", "Server", "");
                Helpers.RegistryHelper.WriteValue("QUANODOR.Apollo\\Proxy", "Port", "");
                Helpers.RegistryHelper.WriteValue("QUANODOR.Apollo\\Proxy", "Username", "");
                Helpers.RegistryHelper.WriteValue("QUANODOR.Apollo\\Proxy", "Password", "");
            }
            Initialize.Setup().SetProxyStatus(proxyStatus);

            if (proxyStatus != "0")
            {
                var proxyServer = Helpers.RegistryHelper.ReadValue("QUANODOR.Apollo\\Proxy", "Server");
                var proxyPort = Helpers.RegistryHelper.ReadValue("QUANODOR.Apollo\\Proxy", "Port");
                var proxyUsername = Helpers.RegistryHelper.ReadValue("QUANODOR.Apollo\\Proxy", "Username");
                var proxyPassword = Helpers.RegistryHelper.ReadValue("QUANODOR.Apollo\\Proxy", "Password");

                // Status "2" tests reachability with a socket connect, using port 80 when none is
                // stored. int.Parse throws on a non-numeric port. On failure, the registry values
                // are reset and status "0" is set, but the values already read are still passed to
                // Initialize below.
                if (proxyStatus == "2")
                {
                    var connected = await ApolloServiceProxy.Extensions.SoketConnect(proxyServer, int.Parse(proxyPort ?? "80"), "", "");
                    if (!connected)
                    {
                        var emptyString = string.Empty;
                        Helpers.RegistryHelper.WriteValue("QUANODOR.Apollo\\Proxy", "Status", "0");
                        Helpers.RegistryHelper.WriteValue("QUANODOR.Apollo\\Proxy", "Server", emptyString);
                        Helpers.RegistryHelper.WriteValue("QUANODOR.Apollo\\Proxy", "Port", emptyString);
                        Helpers.RegistryHelper.WriteValue("QUANODOR.Apollo\\Proxy", "Username", emptyString);
                        Helpers.RegistryHelper.WriteValue("QUANODOR.Apollo\\Proxy", "Password", emptyString);
                        Initialize.Setup().SetProxyStatus("0");
                    }
                }

                Initialize.Setup().SetProxyServer(proxyServer);
                Initialize.Setup().SetProxyPort(proxyPort);
                Initialize.Setup().SetProxyUsername(proxyUsername);
                Initialize.Setup().SetProxyPassword(proxyPassword); 
            }
            
            // If the culture cannot be set, the app shuts down before the exception handler is
            // attached and before base startup.
            if (!Helpers.AppCultureHelper.Set())
            {
                Current.Shutdown();
                return;
            }

            // The handler is attached only here, so exceptions raised earlier in this method do
            // not reach it.
            Dispatcher.UnhandledException += Dispatcher_UnhandledException;
            base.OnStartup(e);
        }

        private void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Every exception is marked handled, so the app keeps running. Only a WebException
            // found as the InnerException gets an alert and a log file.
            e.Handled = true;
            GetMainWindow()?.HideLoading();
            
            var ex = e.Exception;
            // Every exception is reported before its type is inspected.
            Sentry.CaptureExceptionAsync(ex, null, State.CurrentMallInfo.Code);
            var innerEx = ex.InnerException;
            // Only the inner exception is checked, so a WebException thrown directly is not
            // matched here.
            if (innerEx is WebException webEx)
            { 
                if (webEx.Status != WebExceptionStatus.Success || webEx.Status != WebExceptionStatus.Pending)
                {
                    // The Ok action clears the tracked alert so a later web error can show one
                    // again. The Detail action shows both exceptions as base64-encoded JSON in a
                    // text box.
                    if (ErrorAlertControl == null)
                        ErrorAlertControl = AlertManager.ShowAlert(
                            AlertManager.AlertType.DarkPanelError, Globalization.Translate("UnableToProcess"),
                            $"{Globalization.Translate("UnableToServer")} {Globalization.Translate("CheckInternetConnection")}",
                            new[]
                            {
                                new AlertAction(Globalization.Translate("Ok"),
                                    ok => { ErrorAlertControl = null; }, true),
                                new AlertAction(Globalization.Translate("Detail"), details =>
                                {
                                    try
                                    {
                                        var exBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ex));
                                        var webExBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(webEx));
                                        var stackTextBox = new TextBox
                                            {Text = Convert.ToBase64String(exBytes) + " " + Environment.NewLine + " " + Environment.NewLine + " " + Convert.ToBase64String(webExBytes)};

                                        ErrorAlertControl = AlertManager.ShowAlert(AlertManager.AlertType.Panel,
                                            Globalization.Translate("Detail"), stackTextBox,
                                            Globalization.Translate("Ok"), p => { }, true);
                                        ErrorAlertControl = null;
                                    }
                                    catch
                                    {
                                        // ignored
                                    }
                                }, true)
                            });

                    // A second report adds the user token info, and then both exceptions are
                    // appended to a per-timestamp log file.
                    try
                    {
                        Sentry.CaptureException(ex,
                            new Dictionary<string, object>
                                {{"CurrentUserTokenInfo", State.CurrentUserTokenInfo.ToJson()}},
                            State.CurrentMallInfo.Code);
                        
                        // The log folder sits at the root of the system drive, for example C:\
                        // when SystemDirectory is C:\Windows\system32.
                        string directory = System.IO.Path.GetPathRoot(System.Environment.SystemDirectory) + "QUANODOR.Apollo\\ErrLog\\";
                        if (!System.IO.Directory.Exists(directory))
                        {
                            System.IO.Directory.CreateDirectory(directory);
                        }
                        // The file name is the round-trip ("O") timestamp, with characters the
                        // helper treats as invalid, such as ':', replaced. The writer opens the
                        // file in append mode.
                        using (StreamWriter sw = new StreamWriter(directory + Helpers.InvalidCharacterHelper.Replace(DateTime.Now.ToString("O")) + ".txt", true))
                        {
                            var exBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ex));
                            var webExBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(webEx));
                            sw.WriteLine(Convert.ToBase64String(exBytes));
                            sw.WriteLine(Environment.NewLine);
                            sw.WriteLine("###########");
                            sw.WriteLine("###########");
                            sw.WriteLine(Environment.NewLine);
                            sw.WriteLine(Convert.ToBase64String(webExBytes));
                        }
                    }
                    catch (Exception exx)
                    {
                        // Failures while logging are reported instead of rethrown.
                        Sentry.CaptureException(exx,
                            new Dictionary<string, object>
                                {{"CurrentUserTokenInfo", State.CurrentUserTokenInfo.ToJson()}},
                            State.CurrentMallInfo.Code);
                    }
                }
            }
        }

        private void BackgroundLiveUpdater()
        {
            // These locals are captured by the tick handler, so updated and cancelClicked keep
            // their values across ticks.
            var updated = false;
            var cancelClicked = false;
            var checkUpdatePeriod = 5;
            
            var aTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMinutes(checkUpdatePeriod)
            };
            aTimer.Tick += async (s, e) =>
            {
                try
                {
                    // The UpdateManager is created and disposed within each tick.
                    using var mgr = new UpdateManager(Constants.UpdatePath);
                    var updateInfo = await mgr.CheckForUpdate();
                    // Releases are downloaded and applied only when the offered version is newer
                    // than the installed one. Once updated is true it stays true, so every later
                    // tick shows the toast again.
                    if (!(updateInfo is null))
                        if (updateInfo.FutureReleaseEntry.Version > updateInfo.CurrentlyInstalledVersion.Version)
                        {
                            await mgr.DownloadReleases(updateInfo.ReleasesToApply);
                            await mgr.ApplyReleases(updateInfo);
                            updated = true;
                        }

                    if (updated)
                    {
                        // After Cancel was clicked on an earlier tick, this tick restarts the app,
                        // which is about one check period (five minutes) later.
                        if (cancelClicked)
                            ResetMainWindow(State.CurrentUserTokenInfo.MallCode);

                        var placeHolder = Constants.PlaceHolder;
                        ToastNotifyManager.ShowToastDingNotify(
                            Globalization.Translate("ApplicationUpdateToNewVersionMessage")
                                .Replace(placeHolder, updateInfo.FutureReleaseEntry.Version.ToString()),
                            new ToastNotifyAction(() => AlertManager.ShowAlert(AlertManager.AlertType.DarkPanelWarning,
                                $"{Globalization.Translate("Warning")}!",
                                $"{Globalization.Translate("RecommendUpdate")}\n\n{Globalization.Translate("UnsavedMsg")}",
                                Globalization.Translate("Cancel"),
                                Globalization.Translate("Restart"), cancel =>
                                {
                                    // Records the refusal so the next tick restarts the app, and
                                    // puts the period in minutes into the message placeholder.
                                    cancelClicked = true;
                                    ToastNotifyManager.ShowToastInformationNotify(Globalization
                                        .Translate("UpdateRestartMessage")
                                        .Replace(placeHolder, checkUpdatePeriod.ToString()));
                                },
                                update => { ResetMainWindow(State.CurrentUserTokenInfo.MallCode); }, true)), null);
                    }
                }
                catch (Exception ex)
                {
                    // The error is tagged with the registry mall code, or with a fixed label when
                    // that code is null.
                    Sentry.CaptureExceptionAsync(ex, new Dictionary<string, object>(),
                        (Helpers.RegistryHelper.MallCode ?? "x-Squirrel-Update-Periodical"));
                }
            };
            aTimer.Start();
        }

    }

    /// <summary>
    /// A Freezable holding one bindable object, which can be placed in resources and referenced
    /// from elements that cannot reach the desired DataContext directly.
    /// </summary>
    public class BindingProxy : System.Windows.Freezable
    {
        /// <summary>
        /// Freezable requires this factory for cloning and freezing copies.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Registered with a null default, so Data is null until a value or binding is set.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DataProperty =
            System.Windows.DependencyProperty.Register(nameof(Data), typeof(object), typeof(BindingProxy), new System.Windows.UIPropertyMetadata(null));
    }
}
