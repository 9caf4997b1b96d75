using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Interaction logic for InformationMessage.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
    public partial class InformationMessage
    {
        /// <summary>
        /// The message text property
        /// </summary>
        public static readonly DependencyProperty MessageTextProperty =
            DependencyProperty.Register("MessageText", typeof(string), typeof(InformationMessage),
                new PropertyMetadata(null, PropertyChangedCallback));

        /// <summary>
        /// The icon text property
        /// </summary>
        public static readonly DependencyProperty IconTextProperty =
            DependencyProperty.Register("IconText", typeof(string), typeof(InformationMessage),
                new PropertyMetadata(null, PropertyChangedCallback));

        /// <summary>
        /// The flash animation is disable property
        /// </summary>
        public static readonly DependencyProperty FlashAnimationIsDisableProperty = DependencyProperty.Register(
            "FlashAnimationIsDisable", typeof(bool), typeof(InformationMessage),
            new PropertyMetadata(false, PropertyChangedCallback));

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationMessage" /> class.
        /// </summary>
        public InformationMessage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationMessage" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public InformationMessage(string message) : this()
        {
            MessageText = message;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationMessage" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="callbackEventHandler">The callback event handler.</param>
        public InformationMessage(string message, EventHandler callbackEventHandler) : this()
        {
            MessageText = message;
            // Assigning replaces any handlers attached so far, because this is a field-like event
            // assigned from inside the class.
            CallbackEventHandler = callbackEventHandler;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationMessage" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="callbackEventHandler">The callback event handler.</param>
        public InformationMessage(string message, string icon, EventHandler callbackEventHandler) : this()
        {
            MessageText = message;
            IconText = icon;
            CallbackEventHandler = callbackEventHandler;
        }

        /// <summary>
        /// Gets or sets the message text.
        /// </summary>
        /// <value>
        /// The message text.
        /// </value>
        public string MessageText
        {
            get => (string)GetValue(MessageTextProperty);
            set => SetValue(MessageTextProperty, value);
        }

        /// <summary>
        /// Gets or sets the icon text.
        /// </summary>
        /// <value>
        /// The icon text.
        /// </value>
        public string IconText
        {
            // A null value falls back to a fixed default glyph, so the icon is never empty unless
            // it is set to an empty string.
            get => (string)GetValue(IconTextProperty) ?? "\uF35A";
            set => SetValue(IconTextProperty, value);
        }

        /// <summary>
        /// Get or set the animation is disable status
        /// </summary>
        /// <value>
        /// true = is disabled;
        /// false = is enabled
        /// </value>
        public bool FlashAnimationIsDisable
        {
            get => (bool)GetValue(FlashAnimationIsDisableProperty);
            set => SetValue(FlashAnimationIsDisableProperty, value);
        }

        /// <summary>
        /// Occurs when [callback event handler].
        /// </summary>
        public event EventHandler CallbackEventHandler;

        private void InformationMessage_IsVisibleChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            // The storyboard is looked up by key from the grid's resources; if the key is renamed
            // in the XAML, the flash silently never starts.
            if (FlashedTextBlockGrid.Resources["Flash"] is Storyboard flash)
            {
                // Begins on becoming visible and stops on hiding, so a hidden message does not
                // keep animating.
                if ((bool)e.NewValue)
                {
                    flash.Begin();
                }
                else
                {
                    flash.Stop();
                }
            }
        }

        /// <summary>
        /// Shared by all three properties: every change re-evaluates whether the flash should
        /// follow visibility and pushes both texts into the template's TextBlocks.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var labelControl = (InformationMessage)dependencyObject;

            // Always unsubscribe first so repeated property changes never attach the handler
            // twice; it is re-added only while the animation is enabled.
            labelControl.IsVisibleChanged -=
                labelControl.InformationMessage_IsVisibleChanged;

            // Disabling after the flash has started removes only the handler, so a storyboard
            // already running keeps running until something stops it.
            if (labelControl.FlashAnimationIsDisable == false)
            {
                labelControl.IsVisibleChanged +=
                    labelControl.InformationMessage_IsVisibleChanged;
            }

            // The TextBlocks are set directly rather than bound, so they only refresh when one of
            // the three properties changes.
            labelControl.MessageTextBlock.Text = labelControl.MessageText;
            // Reads through the getter, so a null IconText shows the default glyph.
            labelControl.IconTextBlock.Text = labelControl.IconText;
        }

        private void Message_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The event arguments are always null, so subscribers must not read them.
            CallbackEventHandler?.Invoke(this, null);
        }
    }
}
