/*
 * Shows a translated support message with an icon and opens its answer when clicked. All three
 * dependency properties share one change callback. It translates MessageText and collapses the
 * control when the result is empty or still starts with "Support_". Otherwise it writes the text
 * and icon into the text blocks, shows the control, and re-wires the visibility handler that runs
 * the "Flash" storyboard unless flashing is disabled. A click passes MessageText to
 * SupportOnClick, which derives answer and video keys from it and opens either a video player or
 * an alert.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Apollo.Windows.Main;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Interaction logic for SupportInformationMessage.xaml
    /// </summary>
    public partial class SupportInformationMessage
    {
        /// <summary>
        /// Any change reruns the shared callback, which translates the key again and decides
        /// whether the control is shown.
        /// </summary>
        public static readonly DependencyProperty MessageTextProperty =
            DependencyProperty.Register("MessageText", typeof(string), typeof(SupportInformationMessage),
                new PropertyMetadata(null, PropertyChangedCallback));

        public string MessageText
        {
            get => (string) GetValue(MessageTextProperty);
            set => SetValue(MessageTextProperty, value);
        }

        public static readonly DependencyProperty IconTextProperty =
            DependencyProperty.Register("IconText", typeof(string), typeof(SupportInformationMessage),
                new PropertyMetadata(null, PropertyChangedCallback));

        public string IconText
        {
            // When no icon text is set, a fixed glyph is used, so the callback still writes an
            // icon into the icon block.
            get => (string) GetValue(IconTextProperty) ?? "\uF35A";
            set => SetValue(IconTextProperty, value);
        }


        /// <summary>
        /// The callback reads this on every property change; once it is true, the next change
        /// detaches the flash handler and leaves it off.
        /// </summary>
        public static readonly DependencyProperty FlashAnimationIsDisableProperty =
            DependencyProperty.Register("FlashAnimationIsDisable", typeof(bool), typeof(SupportInformationMessage),
                new PropertyMetadata(false, PropertyChangedCallback));

        public bool FlashAnimationIsDisable
        {
            get => (bool) GetValue(FlashAnimationIsDisableProperty);
            set => SetValue(FlashAnimationIsDisableProperty, value);
        }


        public SupportInformationMessage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MessageText is set after InitializeComponent, so the callback finds the text blocks
        /// already created.
        /// </summary>
        public SupportInformationMessage(string message) : this()
        {
            MessageText = message;
        }

        public SupportInformationMessage(string message, string icon) : this()
        {
            MessageText = message;
            IconText = icon;
        }

        private void SupportInformationMessage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The storyboard lives in the grid's resources; if it is missing, the handler does
            // nothing.
            var sb = FlashedTextBlockGrid.Resources["Flash"] as Storyboard;

            if (sb == null) return;

            // Flashing starts when the control becomes visible and stops when it is hidden, so a
            // hidden message does not keep animating.
            if ((bool) e.NewValue)
            {
                sb.Begin();
            }
            else
            {
                sb.Stop();
            }
        }

        private static void PropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var uc = (SupportInformationMessage) dependencyObject;

            var translate = LocalizationService.Globalization.Translate(uc.MessageText);
            // A translation that is empty or still begins with "Support_" counts as having no
            // usable text. The control collapses and its text, icon and flash handler are left as
            // they were.
            if (translate.StartsWith("Support_", StringComparison.InvariantCultureIgnoreCase) ||
                string.IsNullOrEmpty(translate))
            {
                uc.Visibility = Visibility.Collapsed;
                return;
            }

            // Removing the handler before adding it keeps it attached at most once, even though
            // the callback runs on each property change.
            uc.IsVisibleChanged -= uc.SupportInformationMessage_IsVisibleChanged;
            if (!uc.FlashAnimationIsDisable)
            {
                uc.IsVisibleChanged += uc.SupportInformationMessage_IsVisibleChanged;
            }

            uc.MessageTextBlock.Text = translate;
            uc.IconTextBlock.Text = uc.IconText;
            uc.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Mouse Message click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Message_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SupportOnClick(MessageText);
        }

        /// <summary>
        /// Support on click
        /// </summary>
        /// <param name="keyText"></param>
        public static void SupportOnClick(string keyText)
        {
            // For example, "Support_X_Question" becomes "Support_X", which gives the lookup keys
            // "Support_X_Answer" and "Support_X_AnswerVideo".
            var modKeyString = keyText.Replace("_Question", string.Empty);

            var answer = LocalizationService.Globalization.Translate(modKeyString + "_Answer");
            var answerVideo = LocalizationService.Globalization.Translate(modKeyString + "_AnswerVideo");

            // An answer that is empty or begins with the base key counts as missing. Then only a
            // video can open, and nothing happens if the video value also begins with the key or
            // is not an absolute http or https URI.
            if (answer.StartsWith(modKeyString, StringComparison.InvariantCultureIgnoreCase) ||
                string.IsNullOrEmpty(answer))
            {
                if (!answerVideo.StartsWith(modKeyString, StringComparison.InvariantCultureIgnoreCase) &&
                    Uri.TryCreate(answerVideo, UriKind.Absolute, out var result))
                {
                    if (result?.Scheme == Uri.UriSchemeHttp || result?.Scheme == Uri.UriSchemeHttps)
                    {
                        var mediaPlayer = new MediaPlayer(new VimeoUriCreator(answerVideo),
                            LocalizationService.Globalization.Translate(keyText));
                        mediaPlayer.Show();
                    }
                }

                return;
            }

            // The optional video button is added first, and Close is always added last.
            var buttons = new List<AlertAction>();

            if (!answerVideo.StartsWith(modKeyString, StringComparison.InvariantCultureIgnoreCase) &&
                Uri.TryCreate(answerVideo, UriKind.Absolute, out var absoluteResult))
            {
                if (absoluteResult?.Scheme == Uri.UriSchemeHttp || absoluteResult?.Scheme == Uri.UriSchemeHttps)
                {
                    buttons.Add(new AlertAction(LocalizationService.Globalization.Translate("WatchTheVideo"),
                        watchVideo =>
                        {
                            var mediaPlayer = new MediaPlayer(new VimeoUriCreator(answerVideo),
                                LocalizationService.Globalization.Translate(keyText));
                            mediaPlayer.Show();
                        }, true));
                }
            }

            buttons.Add(new AlertAction(LocalizationService.Globalization.Translate("Close"), close => { }, true));

            // The question key's translation becomes the alert title, and the answer sits in a
            // scrollable flow document capped at 400 units high.
            var head = LocalizationService.Globalization.Translate(keyText);
            var support = new FlowDocumentScrollViewer {
                Document = new FlowDocument(new Paragraph(new Run(answer))
                {
                    FontSize = 14,
                    Foreground = Application.Current.FindResource("SecondaryTextBrush") as SolidColorBrush,
                    FontFamily = Application.Current.FindResource("RobotoRegular") as FontFamily
                })
            };
            support.MaxHeight = 400;
            AlertManager.ShowAlert(0, head, support, buttons, 500);
        }
    }
}
