/*
 * Runs the sign-in window. It builds a LoginModel from registry values and authenticates against
 * the service. On success it stores the returned token, mall and user details in the shared State,
 * writes mall code, culture, logo and theme colors back to the registry, then opens MainWindow and
 * closes itself. A settings panel, swapped in place of the login splash, edits printer and proxy
 * settings in LoginModel.SettingsModel; PropertyChanged handlers track the edits, which are saved
 * only when the user leaves the panel and confirms. When login throws, connectivity is diagnosed
 * in order: internet, then the stored proxy, then the server.
 */
using Apollo.Helpers;
using Apollo.Informations;
using Apollo.Observables;
using Apollo.PrintLayouts;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Threading;
using Apollo.Windows.Main;
using Newtonsoft.Json;
using Window = System.Windows.Window;
using System.Drawing.Printing;
using Apollo.User_Controls;

namespace Apollo.Windows.Login
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public sealed partial class Login : Window
    {
        /// <summary>
        /// Created once by GetPrinterSettings in the constructor and bound as DataContext; every
        /// handler reads and changes this same instance.
        /// </summary>
        private LoginModel LoginModel { get; set; }

        public Login()
        {
            InitializeComponent();

            // On a French installed UI culture the logo is hidden and the window shortened to 350.
            // A logo stored in the registry still sets Logo.Source below, but the element stays
            // hidden.
            if (System.Globalization.CultureInfo.InstalledUICulture.TwoLetterISOLanguageName == "fr")
            {
                Logo.Source = null;
                Logo.Visibility = Visibility.Hidden;
                Height = 350;

            }

            // Logo bytes written by SetRegistryBytes after an earlier successful login are turned
            // into a bitmap; with no stored bytes Logo keeps its current source.
            var logoBytes = MallLogoRegistryManager.GetRegistryBytes();
            if (logoBytes != null)
            {
                MemoryStream ms = new MemoryStream(logoBytes);
                ms.Seek(0, SeekOrigin.Begin);
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.StreamSource = ms;
                bitmap.EndInit();
                Logo.Source = bitmap;
            }

            // Order matters: GetPrinterSettings creates LoginModel, which must exist before
            // DataContext is set below. NetworkStatusMessage only warns here, so the window still
            // opens when the network is down.
            GetPrinterSettings();
            ForceLoadAll();
            NetworkStatusMessage();
            DataContext = LoginModel;
        }

        private static void ForceLoadAll()
        {
            // Every assembly referenced by the MainWindow assembly is loaded while the login
            // window is built, so a dependency that cannot be found throws from this constructor.
            // A null reference list leaves without loading anything.
            var mainWindow = typeof(MainWindow);
            var asm = Assembly.GetAssembly(mainWindow);
            var refAssemblyNames = asm?.GetReferencedAssemblies();
            if (refAssemblyNames == null) return;
            foreach (var assemblyName in refAssemblyNames)
            {
                // "load" the assembly in you app domain.
                Assembly.Load(assemblyName);
            }
        }

        private void GetPrinterSettings()
        {
            // Despite its name, this builds the whole LoginModel with empty printer and proxy
            // objects. Their values are filled from the registry only when the settings panel
            // opens or, for the proxy, when a login attempt throws.
            var servers = Constants.Servers;
            // A missing or unknown data center falls back to "DC-1"; for example a stored "DC-9"
            // that is not a key of Constants.Servers becomes "DC-1".
            string server = RegistryHelper.DataCenter ?? "DC-1";
            if (!servers.ContainsKey(server)) server = "DC-1";
            LoginModel = new LoginModel()
            {
                SettingsModel = new SettingsModel()
                {
                    DefaultCardPrinter = new DefaultCardPrinter(),
                    DefaultCouponPrinter = new DefaultCouponPrinter(),
                    Proxy = new Proxy(),
                    Server = server
                },
                MallCode = RegistryHelper.MallCode
            };
        }

        /// <summary>
        /// Handles the login button. Each early return inside the try still runs the finally block,
        /// which re-enables the window and button and focuses the user name field.
        /// </summary>
        private async void OnLoginClick(object sender, RoutedEventArgs e)
        {
            // Offline stops here; NetworkStatusMessage has already shown its message.
            if (!NetworkStatusMessage()) return;

            // An empty user name, password or mall code gets the same message as wrong
            // credentials, without calling the service. The password is read from the PasswordBox
            // hosted in MBPassword.
            if (string.IsNullOrWhiteSpace(LoginModel.Username) || string.IsNullOrWhiteSpace(MBPassword.Content?.ToString()) || string.IsNullOrWhiteSpace(LoginModel.MallCode))
            {
                MessageBox.Show(Globalization.Translate("IncorrectUsernameOrPassword"), Globalization.Translate("Error"));
                return;
            }

            // The whole window and the clicked button are disabled so a second click cannot start
            // another login while the awaits below are pending.
            IsEnabled = false;
            ((Button)sender).IsEnabled = false;

            var mallCode = LoginModel.MallCode;
            // Only the user name is trimmed. The password is sent exactly as typed, and the same
            // value is later used as OldPassword.
            var username = LoginModel.Username.Trim();
            var password = ((PasswordBox)MBPassword.Content).Password;

            try
            {
                // The running assembly version is sent along with the credentials.
                var apolloVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                var result = await Function.Waiter(() => Token.Get(mallCode, username, password, apolloVersion), LoginPanel);
                // A non-success status is reported as bad credentials whatever its cause;
                // exceptions thrown by the call go to the catch block instead.
                if (!result.IsSuccessStatusCode)
                {
                    MessageBox.Show(Globalization.Translate("IncorrectUsernameOrPassword"), Globalization.Translate("Error"));
                    return;
                }

                (var jsonWebToken, var currentUserTokenInfo) = result.Result;
                State.JsonWebToken = jsonWebToken;
                State.CurrentUserTokenInfo = currentUserTokenInfo;

                // A user whose level is UserLevel.None is treated like a failed login. A user
                // without a field-setting name is refused below with its own message.
                if (State.CurrentUserTokenInfo.Level == UserLevel.None)
                {
                    MessageBox.Show(Globalization.Translate("IncorrectUsernameOrPassword"), Globalization.Translate("Error"));
                    return;
                }

                if (string.IsNullOrEmpty(State.CurrentUserTokenInfo.FieldSettingName))
                {
                    MessageBox.Show(Globalization.Translate("CustomerFieldSettingsArenotavailable"), Globalization.Translate("Error"));
                    return;
                }

                // Mall details and the user's mall list are requested only after the token and
                // both checks have passed.
                State.CurrentMallInfo = await Function.Waiter(() => MallInformation.Get(mallCode), LoginPanel);
                State.Malls = await Function.Waiter(ApolloServiceProxy.Mall.GetUserMalls, LoginPanel);

                // The mall's server time replaces LocalTime. Only the hour is compared with the PC
                // clock: a mall at 14:05 against a local 15:05 warns with the mall time, while
                // 14:05 against 14:59 does not.
                var mallDate = await Ping.GetMallDate();
                State.CurrentMallInfo.LocalTime = mallDate.Result.ServerDateTime;

                if (State.CurrentMallInfo.LocalTime.Hour != DateTime.Now.Hour)
                {
                    var mallTime = State.CurrentMallInfo.LocalTime.DateTime.ToShortTimeString();
                    MessageBox.Show($"\n{Globalization.Translate("MallTime")}: {mallTime}", Globalization.Translate("Warning"));
                }

                // Mall code, culture, logo and the two theme colors are persisted only after every
                // check and request above succeeded. The constructor reads the stored logo bytes
                // on the next start.
                RegistryHelper.MallCode = mallCode;
                RegistryHelper.Culture = State.CurrentCultureInfo.Name;
                MallLogoRegistryManager.SetRegistryBytes(State.CurrentMallInfo.LogoVisualId);
                RegistryHelper.WriteValue(@"QUANODOR.Apollo\ThemeColors", "PrimaryColor", State.CurrentMallInfo.PrimaryColor);
                RegistryHelper.WriteValue(@"QUANODOR.Apollo\ThemeColors", "SecondaryColor", State.CurrentMallInfo.SecondaryColor);
                (new ColorManager()).SetRegistryColors();
                AppCultureHelper.Set();

                // MainWindow is shown before any password prompt, so the prompt appears over an
                // open main window.
                MainWindow mainWindow = new MainWindow();
                mainWindow.Show();
                // On a first login the user must set a new password. Cancel shuts down the whole
                // application, while ChangePwd validates and calls the service; the alert is
                // closed only on success, so a failed change leaves it open for another try.
                if (State.CurrentUserTokenInfo.InitialLogin)
                {
                    var sp = new StackPanel();
                    var newPasswordMbox = new MaterialBox { Header = Globalization.Translate("New") + " " + Globalization.Translate("Password") };
                    var newPasswordTbox = new PasswordBox();
                    newPasswordMbox.Content = newPasswordTbox;
                    sp.Children.Add(newPasswordMbox);
                    var newPasswordRepeatMbox = new MaterialBox { Header = Globalization.Translate("New") + " " + Globalization.Translate("Password") + " (" + Globalization.Translate("Repeat") + ")" };
                    var newPasswordRepeatTbox = new PasswordBox();
                    newPasswordRepeatMbox.Content = newPasswordRepeatTbox;
                    sp.Children.Add(newPasswordRepeatMbox);
                    AlertManager.ShowAlert(273, Globalization.Translate("ChangePwd") + "(" + username + ")", sp, Globalization.Translate("Cancel"), Globalization.Translate("ChangePwd"),
                        a => System.Windows.Application.Current.Shutdown(),
                        async a =>
                        {
                            // The two boxes are compared as typed, and the new password is trimmed
                            // only when sent, so "abc " in both boxes is accepted and sent as
                            // "abc".
                            if (newPasswordTbox.Password != newPasswordRepeatTbox.Password)
                            {
                                AlertManager.ShowAlert(129, Globalization.Translate("Error"), Globalization.Translate("PasswordsDoNotMatch"), Globalization.Translate("Close"), x => newPasswordMbox.Focus());
                                return;
                            }

                            // The password used to sign in is sent as OldPassword, together with
                            // the same user name and mall code.
                            var r = await ApolloServiceProxy.User.ChangePassword(new PasswordChangeRequest
                            {
                                OldPassword = password,
                                NewPassword = newPasswordTbox.Password.Trim(),
                                Username = username,
                                MallCode = mallCode
                            });

                            if (r.IsSuccessStatusCode)
                            {
                                AlertManager.ShowAlert(127, Globalization.Translate("Successfully"), Globalization.Translate("SavingIsSuccessful"), Globalization.Translate("Close"), x => { });
                                a.Close();
                                return;
                            }

                            // Any non-success response is reported as needing a more secure
                            // password, whatever the service returned.
                            AlertManager.ShowAlert(0, Globalization.Translate("Info"), Globalization.Translate("PleaseSetSecurePass"), Globalization.Translate("Close"), x => { });
                        }, false);
                }

                // The login window closes right after MainWindow is shown and any password prompt
                // is raised.
                Close();
            }
            catch (Exception exception)
            {
                // A failed ping to google.com, or one that cannot be sent because the name does
                // not resolve, is read as no internet, and handling stops before any proxy or
                // server diagnosis.
                using (var pinger = new System.Net.NetworkInformation.Ping())
                {
                    System.Net.NetworkInformation.IPStatus pingStatus;
                    try
                    {
                        pingStatus = (await pinger.SendPingAsync("google.com")).Status;
                    }
                    catch (System.Net.NetworkInformation.PingException)
                    {
                        pingStatus = System.Net.NetworkInformation.IPStatus.Unknown;
                    }

                    if (pingStatus != System.Net.NetworkInformation.IPStatus.Success)
                    {
                        MessageBox.Show(Globalization.Translate("UnableToServer") + " " + Globalization.Translate("CheckInternetConnection"), Globalization.Translate("UnableToProcess"));
                        return;
                    }
                }


                // Proxy values are reloaded from the registry first, so the check uses the saved
                // settings rather than unsaved edits in the settings panel.
                SetProxyTab();
                var proxy = LoginModel.SettingsModel.Proxy;

                // A status of "0" or no status means no proxy, and the proxy check is skipped.
                if ((proxy.Status ?? "0") != "0")
                {
                    // A port that is not a number, such as the "port" placeholder, fails like an
                    // unreachable proxy.
                    var soketConnect = Int32.TryParse(proxy.Port, out var proxyPort) && await ApolloServiceProxy.Extensions.SoketConnect(proxy.Server, proxyPort, proxy.Username, proxy.Password);
                    if (!soketConnect)
                    {
                        MessageBox.Show(Globalization.Translate("UnableToServer") + " " + Globalization.Translate("CheckProxySetting"), Globalization.Translate("UnableToProcess"));
                        return;
                    }
                }

                // A WebException wrapped as the inner exception ends handling with the server
                // message. Any other failure, including one with no inner exception, falls through
                // to the generic message.
                if (exception.InnerException is WebException ex)
                {
                    if (ex.Status != WebExceptionStatus.Success || ex.Status != WebExceptionStatus.Pending)
                    {
                        MessageBox.Show(Globalization.Translate("UnableToServer"), Globalization.Translate("UnableToProcess"));
                    }
                    return;
                }

                MessageBox.Show(Globalization.Translate("AnErrorOccurred"), Globalization.Translate("UnableToProcess"));
            }
            finally
            {
                // Re-enabling goes through Dispatcher.Invoke so it runs on the window's UI thread.
                // UserName hosts the element that receives focus.
                Dispatcher.Invoke(() =>
                {
                    ((Button)sender).IsEnabled = true;
                    IsEnabled = true;
                });
                ((UIElement)UserName.Content).Focus();
            }
        }

        /// <summary>
        /// Returns NetworkStatus.IsAvailable and shows a message only when it is false. The
        /// constructor ignores the result; OnLoginClick stops on false.
        /// </summary>
        private static bool NetworkStatusMessage()
        {
            var status = NetworkStatus.IsAvailable;
            if (!status) MessageBox.Show(Globalization.Translate("CheckNetConnection"));
            return status;
        }


        private void Login_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the settings panel. The change handlers are detached while values load from the
        /// registry, so loading does not set IsChanged, and they are reattached at the end. The -=
        /// first also keeps them from being attached twice when the panel is opened again.
        /// </summary>
        private void Settings_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LoginModel.SettingsModel.DefaultCardPrinter.PropertyChanged -= OnSettingsModelOnPropertyChanged;
            LoginModel.SettingsModel.DefaultCouponPrinter.PropertyChanged -= OnSettingsModelOnPropertyChanged;
            LoginModel.SettingsModel.Proxy.PropertyChanged -= OnSettingsModelOnPropertyChanged;
            // Proxy_PropertyChanged is attached before SetProxyTab runs, so loading a stored
            // Status already sets the proxy panel's enabled state and test button.
            LoginModel.SettingsModel.Proxy.PropertyChanged += Proxy_PropertyChanged;


            // The installed printer list is refreshed on every open. It is also the fallback when
            // an empty printer name is saved.
            LoginModel.SettingsModel.Printers = new System.Collections.ObjectModel.ObservableCollection<string>(PrinterSettings.InstalledPrinters.Cast<string>());

            SetCouponPrinterTab();
            SetCardPrinterTab();
            SetProxyTab();

            LoginSplash.Visibility = Visibility.Hidden;
            SettingsPanel.Visibility = Visibility.Visible;
            LoginModel.SettingsModel.DefaultCardPrinter.PropertyChanged += OnSettingsModelOnPropertyChanged;
            LoginModel.SettingsModel.DefaultCouponPrinter.PropertyChanged += OnSettingsModelOnPropertyChanged;
            LoginModel.SettingsModel.Proxy.PropertyChanged += OnSettingsModelOnPropertyChanged;
        }

        /// <summary>
        /// Reacts only to Status changes. It first disables the panel, hides the test button and
        /// clears server, port and credentials, then turns on only what the chosen mode needs.
        /// </summary>
        private void Proxy_PropertyChanged(object o, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals("Status")) return;
            ButtonProxyTest.Visibility = Visibility.Hidden;
            ProxyPanel.IsEnabled = false;
            ProxyPanel.Opacity = 0.5;
            LoginModel.SettingsModel.Proxy.Server = null;
            LoginModel.SettingsModel.Proxy.Port = null;
            LoginModel.SettingsModel.Proxy.Username = null;
            LoginModel.SettingsModel.Proxy.Password = null;

            switch (LoginModel.SettingsModel.Proxy.Status)
            {
                // Mode "1" takes the system proxy from RegistryHelper.WindowsProxy and splits it
                // at ':'. For example "proxyhost:8080" gives server "proxyhost" and port "8080", a
                // value without ':' gives an empty port, and no value gives the "local" and "port"
                // placeholders. The panel stays disabled, so these values can be tested but not
                // edited.
                case "1":
                    {
                        var serverProxy = RegistryHelper.WindowsProxy ?? "local:port";
                        ButtonProxyTest.Visibility = Visibility.Visible;
                        LoginModel.SettingsModel.Proxy.Server = serverProxy.Split(':')[0];
                        LoginModel.SettingsModel.Proxy.Port = serverProxy.Split(':').Length > 1 ? serverProxy.Split(':')[1] : "";
                        break;
                    }

                // Mode "2" is manual entry: the panel is enabled with empty fields for the user to
                // fill in.
                case "2":
                    {
                        ButtonProxyTest.Visibility = Visibility.Visible;
                        ProxyPanel.IsEnabled = true;
                        ProxyPanel.Opacity = 1;
                        break;
                    }

                // Mode "3" erases the stored proxy values in the registry at once, without waiting
                // for the save prompt, and puts the model back to "0", the no-proxy status.
                case "3":
                    {
                        LoginModel.SettingsModel.Proxy.Server = null;
                        LoginModel.SettingsModel.Proxy.Port = null;
                        LoginModel.SettingsModel.Proxy.Username = null;
                        LoginModel.SettingsModel.Proxy.Password = null;
                        RegistryHelper.WriteValue(@"QUANODOR.Apollo\Proxy", "Status", "");
                        RegistryHelper.WriteValue(@"QUANODOR.Apollo\Proxy", "Server", "");
                        RegistryHelper.WriteValue(@"QUANODOR.Apollo\Proxy", "Port", "");
                        RegistryHelper.WriteValue(@"QUANODOR.Apollo\Proxy", "Username", "");
                        RegistryHelper.WriteValue(@"QUANODOR.Apollo\Proxy", "Password", "");
                        LoginModel.SettingsModel.Proxy.Status = "0";
                        break;
                    }
            }
        }

        /// <summary>
        /// Marks the settings as changed only for the printer and proxy property names listed; any
        /// other notification from the three models is ignored.
        /// </summary>
        private void OnSettingsModelOnPropertyChanged(object o, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName.Equals("Name") || args.PropertyName.Equals("LeftMargin") || args.PropertyName.Equals("TopMargin") || args.PropertyName.Equals("FontSize") || args.PropertyName.Equals("Status") || args.PropertyName.Equals("Server") || args.PropertyName.Equals("Port") || args.PropertyName.Equals("Username") || args.PropertyName.Equals("Password"))
                LoginModel.SettingsModel.IsChanged = true;
        }

        /// <summary>
        /// Leaves the settings panel. Saving happens only when something changed and the user
        /// answers Yes. IsChanged is cleared in every case, so after a No the edited values stay in
        /// the model until the panel is reopened and reloads them from the registry.
        /// </summary>
        private void LoginSplash_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (LoginModel.SettingsModel.IsChanged && MessageBox.Show(Globalization.Translate("SaveChanges"), Globalization.Translate("Warning"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // An empty printer choice is saved as the first installed printer, or as an empty
                // string when none are installed.
                RegistryHelper.DefaultCouponPrinter = LoginModel.SettingsModel.DefaultCouponPrinter.Name ?? LoginModel.SettingsModel.Printers.FirstOrDefault() ?? string.Empty;
                RegistryHelper.WriteValue(@"QUANODOR.Apollo\DefaultCardPrinter", "Name", LoginModel.SettingsModel.DefaultCardPrinter.Name ?? LoginModel.SettingsModel.Printers.FirstOrDefault() ?? string.Empty);
                // The 165, 40 and 18 defaults must stay the same as those in RegistryHelper.
                RegistryHelper.WriteValue(@"QUANODOR.Apollo\DefaultCardPrinter", "TopMargin", LoginModel.SettingsModel.DefaultCardPrinter.TopMargin ?? "165");
                RegistryHelper.WriteValue(@"QUANODOR.Apollo\DefaultCardPrinter", "LeftMargin", LoginModel.SettingsModel.DefaultCardPrinter.LeftMargin ?? "40");
                RegistryHelper.WriteValue(@"QUANODOR.Apollo\DefaultCardPrinter", "FontSize", LoginModel.SettingsModel.DefaultCardPrinter.FontSize ?? "18");
                // Proxy status is written as is; the other proxy values are written as empty
                // strings when null.
                RegistryHelper.WriteValue(@"QUANODOR.Apollo\Proxy", "Status", LoginModel.SettingsModel.Proxy.Status);
                RegistryHelper.WriteValue(@"QUANODOR.Apollo\Proxy", "Server", LoginModel.SettingsModel.Proxy.Server ?? "");
                RegistryHelper.WriteValue(@"QUANODOR.Apollo\Proxy", "Port", LoginModel.SettingsModel.Proxy.Port ?? "");
                RegistryHelper.WriteValue(@"QUANODOR.Apollo\Proxy", "Username", LoginModel.SettingsModel.Proxy.Username ?? "");
                RegistryHelper.WriteValue(@"QUANODOR.Apollo\Proxy", "Password", LoginModel.SettingsModel.Proxy.Password ?? "");

                // The same proxy values are also handed to ApolloServiceProxy's setup, not only
                // stored in the registry.
                ApolloServiceProxy.Initialize.Setup().SetProxyStatus(LoginModel.SettingsModel.Proxy.Status);
                ApolloServiceProxy.Initialize.Setup().SetProxyServer(LoginModel.SettingsModel.Proxy.Server);
                ApolloServiceProxy.Initialize.Setup().SetProxyPort(LoginModel.SettingsModel.Proxy.Port);
                ApolloServiceProxy.Initialize.Setup().SetProxyUsername(LoginModel.SettingsModel.Proxy.Username);
                ApolloServiceProxy.Initialize.Setup().SetProxyPassword(LoginModel.SettingsModel.Proxy.Password);

            }
            LoginModel.SettingsModel.IsChanged = false;
            LoginSplash.Visibility = Visibility.Visible;
            SettingsPanel.Visibility = Visibility.Hidden;
        }

        private void SetCouponPrinterTab()
        {
            LoginModel.SettingsModel.DefaultCouponPrinter.Name = RegistryHelper.DefaultCouponPrinter;
        }

        /// <summary>
        /// The card printer name is read straight from its registry key, while the margins and font
        /// size come from RegistryHelper properties.
        /// </summary>
        private void SetCardPrinterTab()
        {
            LoginModel.SettingsModel.DefaultCardPrinter.Name = RegistryHelper.ReadValue(@"QUANODOR.Apollo\DefaultCardPrinter", "Name");
            LoginModel.SettingsModel.DefaultCardPrinter.TopMargin = RegistryHelper.CardPrinterTopMargin;
            LoginModel.SettingsModel.DefaultCardPrinter.LeftMargin = RegistryHelper.CardPrinterLeftMargin;
            LoginModel.SettingsModel.DefaultCardPrinter.FontSize = RegistryHelper.CardPrinterFontSize;
        }

        /// <summary>
        /// Status is assigned first: a change of Status makes Proxy_PropertyChanged clear server,
        /// port and credentials, so the stored values read afterwards are not wiped. A missing
        /// status or port becomes "0".
        /// </summary>
        private void SetProxyTab()
        {
            LoginModel.SettingsModel.Proxy.Status = RegistryHelper.ReadValue(@"QUANODOR.Apollo\Proxy", "Status")?.ToString() ?? "0";
            LoginModel.SettingsModel.Proxy.Server = RegistryHelper.ReadValue(@"QUANODOR.Apollo\Proxy", "Server")?.ToString();
            LoginModel.SettingsModel.Proxy.Port = RegistryHelper.ReadValue(@"QUANODOR.Apollo\Proxy", "Port")?.ToString() ?? "0";
            LoginModel.SettingsModel.Proxy.Username = RegistryHelper.ReadValue(@"QUANODOR.Apollo\Proxy", "Username")?.ToString();
            LoginModel.SettingsModel.Proxy.Password = RegistryHelper.ReadValue(@"QUANODOR.Apollo\Proxy", "Password")?.ToString();
        }

        /// <summary>
        /// Tests the proxy currently entered in the settings panel, not the saved one.
        /// </summary>
        private async void ProxyTest_OnClick(object sender, RoutedEventArgs e)
        {
            var settingsModelProxy = LoginModel.SettingsModel.Proxy;
            // The test needs both a server and a numeric port before attempting a connection.
            if (string.IsNullOrEmpty(settingsModelProxy.Server) || !Int32.TryParse(settingsModelProxy.Port, out var port))
            {
                MessageBox.Show(Globalization.Translate("CheckProxySetting"), Globalization.Translate("UnableToProcess"));
                return;
            }

            System.Diagnostics.Stopwatch sw = new Stopwatch();
            sw.Start();
            var con = await Function.Waiter(async () => { return await ApolloServiceProxy.Extensions.SoketConnect(settingsModelProxy.Server, port, settingsModelProxy.Username, settingsModelProxy.Password); }, ProxyPanelContent);
            sw.Stop();
            if (con)
            {
                // The latency shown is the elapsed time minus 500 ms; a test that takes 820 ms
                // shows 320ms.
                MessageBox.Show($"{Globalization.Translate("Successfully")} \n{Globalization.Translate("Latency")}: {sw.ElapsedMilliseconds - 500}ms", Globalization.Translate("Successfully"));
            }
            else
            {
                MessageBox.Show(Globalization.Translate("UnableToServer") + " " + Globalization.Translate("CheckProxySetting"), Globalization.Translate("UnableToProcess"));
            }
        }

        /// <summary>
        /// UseShellExecute lets the system open the link with its default handler.
        /// </summary>
        private void OnDriverHyperLinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
        }

        /// <summary>
        /// Focuses a text box as it loads and puts the caret after its existing text, with nothing
        /// selected.
        /// </summary>
        private void OnTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox tb)
            {
                tb.Focus();
                tb.SelectionStart = tb.Text.Length;
                tb.SelectionLength = 0;
            }
        }

        /// <summary>
        /// Opens the Windows print server properties on its drivers tab.
        /// </summary>
        private void OnManageInstalledDriversHyperlinkClick(object sender, RoutedEventArgs e)
        {
            Process.Start("printui.exe", "/s /t2");
        }

        /// <summary>
        /// Prints a test layout to the chosen coupon printer. The layout window is shown so its
        /// BorderW element can be sent to the printer, and finally closes it whether printing
        /// succeeded or not. A test object with no fields shows an error instead.
        /// </summary>
        private void CouponPrinterTestButton_Click(object sender, RoutedEventArgs e)
        {
            var couponPrinter = LoginModel.SettingsModel.DefaultCouponPrinter;
            if (string.IsNullOrEmpty(couponPrinter.Name))
            {
                System.Windows.MessageBox.Show(Globalization.Translate("CheckCouponPrinterChoice"), Globalization.Translate("UnableToProcess"));
                return;
            }
            Stopwatch sw = new Stopwatch();
            sw.Start();
            var output = CouponPrintHelper.CouponPrintTestObject();
            sw.Stop();
            if (output.Fields.Any())
            {
                CouponLayout printLayout = new CouponLayout(output);
                try
                {
                    printLayout.Show();
                    CouponPrintHelper.SendTestOutputToPrinter(printLayout.BorderW, couponPrinter.Name);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("{0} Exception caught.", exception);
                    AlertManager.ShowAlert(0, Globalization.Translate("Error"), Globalization.Translate("PrintingError") + " " + Globalization.Translate("Cancel"), Globalization.Translate("TryReprinting"), x => { });
                }
                finally
                {
                    printLayout.Close();
                }
            }
            else
            {
                AlertManager.ShowAlert(102, Globalization.Translate("Error"), Globalization.Translate("PrintingError") + " " + Globalization.Translate("TryAgainLater"), Globalization.Translate("Ok"), p => { });
            }
        }

        /// <summary>
        /// Same flow as the coupon test, using the card test object and the chosen card printer;
        /// CouponLayout renders the card layout as well.
        /// </summary>
        private void CardPrinterTestButton_OnClick(object sender, RoutedEventArgs e)
        {
            var cardPrinter = LoginModel.SettingsModel.DefaultCardPrinter;
            if (string.IsNullOrEmpty(cardPrinter.Name))
            {
                MessageBox.Show(Globalization.Translate("CheckCardPrinterChoice"), Globalization.Translate("UnableToProcess"));
                return;
            }
            Stopwatch sw = new Stopwatch();
            sw.Start();
            var output = CouponPrintHelper.CardPrintTestObject();
            sw.Stop();
            if (output.Fields.Any())
            {
                CouponLayout printLayout = new CouponLayout(output);
                try
                {
                    printLayout.Show();
                    CouponPrintHelper.SendTestOutputToPrinter(printLayout.BorderW, cardPrinter.Name);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("{0} Exception caught.", exception);
                    AlertManager.ShowAlert(0, Globalization.Translate("Error"), Globalization.Translate("PrintingError") + " " + Globalization.Translate("Cancel"), Globalization.Translate("TryReprinting"), x => { });
                }
                finally
                {
                    printLayout.Close();
                }
            }
            else
            {
                AlertManager.ShowAlert(102, Globalization.Translate("Error"), Globalization.Translate("PrintingError") + " " + Globalization.Translate("TryAgainLater"), Globalization.Translate("Ok"), p => { });
            }
        }
    }
}
