/*
 * Opens a window that loads a FAQ page into a WebBrowser. The address is built from the API base,
 * the current mall code, the application constant, the active screen's type name and the current
 * culture name. If navigation turns into Internet Explorer's navigation-canceled page, the browser
 * is replaced with a translated message.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Interaction logic for FaqWindow.xaml
    /// </summary>
    public partial class FaqWindow : Window
    {
        public FaqWindow()
        {
            this.InitializeComponent();

            var api = Models.StringResources.ApiBaseAddress;
            var active = NavigationManager.GetActiveScreen();

            var url = api + "/" + State.CurrentMallInfo.Code + "/faq/" + Constants.Application + "/" + active.GetType().Name + "/" + State.CurrentCultureInfo.Name;

            var webBrowser = new WebBrowser() { MinHeight = 550, MinWidth = 800 };
            var mainPanel = new StackPanel();
            mainPanel.Children.Add(webBrowser);

            webBrowser.Navigating += (sender, args) =>
            {
                // The browser control redirects failed loads to this built-in page, so its address
                // is the signal to show the message.
                if (args.Uri.AbsoluteUri.StartsWith("res://ieframe.dll/navcancl.htm"))
                {
                    mainPanel.Children.Clear();
                    mainPanel.Children.Add(new Label()
                    {
                        Content = LocalizationService.Globalization.Translate("CanNotBeLoaded"),
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Margin = new Thickness(0, 50, 0, 0)
                    });
                }
            };

            webBrowser.Navigate(url);

            this.Container.Children.Add(mainPanel);
        }
    }
}
