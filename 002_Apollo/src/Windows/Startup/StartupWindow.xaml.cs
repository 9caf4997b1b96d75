/*
 * Runs once when the window initializes: it migrates a ClickOnce install to Squirrel, then checks
 * for, downloads and applies a Squirrel update while showing progress. After that it loads
 * localization and, from the command line, opens either the main window or the login window before
 * closing itself. Each stage sits in its own try block, so a failed migration or update does not
 * stop the sign-in stage.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Apollo.Helpers;
using ApolloServiceProxy;
using ClickOnceToSquirrelMigrator;
using Squirrel;

#endregion

namespace Apollo.Windows.Startup
{
    /// <summary>
    /// Interaction logic for StartupWindow.xaml
    /// </summary>
    public partial class StartupWindow : Window
    {
        public StartupWindow()
        {
            // Attached before InitializeComponent so the handler is in place before the event can
            // be raised.
            Initialized += StartupWindow_Initialized;
            InitializeComponent();
        }

        private async void StartupWindow_Initialized(object sender, EventArgs e)
        {
            try
            {
                // Migration failures are swallowed so startup carries on.
                await new InSquirrelAppMigrator("Apollo").Execute();
            }
            catch { }


            try
            {
                // The using declaration disposes the manager when this try block ends.
                using var mgr = new UpdateManager(Constants.UpdatePath);
                var updateInfo = await mgr.CheckForUpdate();
                if (updateInfo != null)
                {
                    if (updateInfo.FutureReleaseEntry.Version > updateInfo.CurrentlyInstalledVersion.Version)
                    {
                        Icon.Text = "\uF4C2";
                        // Captures the UI context so progress callbacks post their text changes
                        // back to it.
                        var context = SynchronizationContext.Current;
                        // Download takes the first 90 percent of the display: the percent format
                        // multiplies by 100, so progress 50 gives 0.45, which shows as "%45", and
                        // 100 gives "%90".
                        await mgr.DownloadReleases(updateInfo.ReleasesToApply, progress => context.Post(state => Progress.Text = ((int)state * 0.009).ToString("%##"), progress));
                        await Task.Delay(500);
                        // Applying covers the rest: 50 gives 0.95, shown as "%95", and 100 gives
                        // 1.0, shown as "%100".
                        await mgr.ApplyReleases(updateInfo, progress => context.Post(state => Progress.Text = ((int)state * 0.001 + 0.9).ToString("%##"), progress));
                        App.ResetMainWindow();
                    }
                }
            }
            catch (Exception exception)
            {
                // On failure the glyph changes and the rotation is reset to zero. The error is
                // reported under the mall code, or under a fixed tag when that is null.
                Icon.Text = "\uF4C3";
                Icon.RenderTransform = new RotateTransform(0, 0, 0);
                RavenClientProxy.Sentry.CaptureExceptionAsync(exception, new Dictionary<string, object>(), RegistryHelper.MallCode ?? "x-Squirrel-Update-Startup");
            }

            try
            {
                await LocalizationService.Globalization.InitializeAsync(Properties.Resources._localization);


                var args = Environment.GetCommandLineArgs();

                // args[0] is the executable path, so three entries means exactly a token and a
                // mall code; any other count goes to login.
                if (args.Length == 3)
                {
                    var token = args[1];
                    var mallCodeEncoded = args[2];

                    if (string.IsNullOrEmpty(mallCodeEncoded) || string.IsNullOrEmpty(token))
                    {
                        new Login.Login().Show();
                        Close();
                        return;
                    }

                    // Both values are Base64-encoded ASCII; malformed input throws and is caught
                    // below, which leads to login.
                    var jsonWebToken = Encoding.ASCII.GetString(Convert.FromBase64String(token));
                    var mallCode = Encoding.ASCII.GetString(Convert.FromBase64String(mallCodeEncoded));


                    var (mallToken, tokenInfo) = (jsonWebToken, Token.GetUserInfo(jsonWebToken));

                    // When the token belongs to a different mall, it is exchanged for one scoped
                    // to the requested mall.
                    if (tokenInfo.MallCode != mallCode)
                    {
                        (mallToken, tokenInfo) = (await Token.Exchange(jsonWebToken, mallCode)).Result;
                    }

                    State.JsonWebToken = mallToken;

                    State.CurrentUserTokenInfo = tokenInfo;
                    State.Malls = await Mall.GetUserMalls();

                    // A mall the user cannot access sends them to login instead.
                    if (!State.Malls.ContainsKey(mallCode))
                    {
                        new Login.Login().Show();
                        Close();
                        return;
                    }

                    State.CurrentMallInfo = await Informations.MallInformation.Get(mallCode);

                    new Main.MainWindow().Show();
                }
                else
                {
                    new Login.Login().Show();
                }
                Close();
            }
            catch (InvalidDataException exception)
            {
                // An InvalidDataException is treated as the server being unreachable: the user is
                // warned and the app window closes without opening login.
                MessageBox.Show("Unable to access server.", Constants.Application, MessageBoxButton.OK, MessageBoxImage.Warning);
                Close();
                RavenClientProxy.Sentry.CaptureException(exception, null, "StartupWindow");
            }
            catch (Exception exception)
            {
                new Login.Login().Show();
                Close();
                RavenClientProxy.Sentry.CaptureException(exception, null, "StartupWindow");
            }
        }
    }
}
