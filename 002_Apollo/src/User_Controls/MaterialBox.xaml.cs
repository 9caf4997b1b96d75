/*
 * Text input control that restyles itself from application brushes when focus changes and shows a
 * length counter for the bound text. The maximum length comes from MaxStringLength or, when that
 * is null, from a MaxLengthAttribute read by reflection on the source property that SelectedValue
 * is bound to. SetupMaximumLength resolves that limit, and OnSelectedValueTextLengthChanged draws
 * the counter. The counter is redrawn on load, whenever either limit setting is assigned through
 * its property, and on every SelectedValue change. The two methods share _maximumPropertyLength,
 * where -1 means no limit is known.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Apollo.Annotations;
using LocalizationService;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Interaction logic for MaterialBox.xaml
    /// </summary>
    public partial class MaterialBox
    {
        /// <summary>
        /// Every brush lookup goes through this dictionary: the application's resources when an
        /// application exists, otherwise the control's own Resources.
        /// </summary>
        [NotNull] private readonly ResourceDictionary _appResources;

        [NotNull] public static readonly DependencyProperty BorderProperty = DependencyProperty.Register(
            "Border", typeof(Thickness), typeof(MaterialBox),
            new PropertyMetadata(default(Thickness)));

        [NotNull] public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(string), typeof(MaterialBox),
            new PropertyMetadata(""));

        [NotNull] public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register(
            "SelectedValue", typeof(object), typeof(MaterialBox),
            new PropertyMetadata(""));

        [NotNull] public static readonly DependencyProperty HideMaxLengthCounterProperty =
            DependencyProperty.Register("HideMaxLengthCounter", typeof(bool), typeof(MaterialBox),
                new PropertyMetadata(false));

        public static readonly DependencyProperty InfoProperty = DependencyProperty.Register(
            "Info", typeof(string), typeof(MaterialBox), new PropertyMetadata(default(string)));

        [NotNull] public static readonly DependencyProperty MaxStringLengthProperty =
            DependencyProperty.Register("MaxStringLength", typeof(int?), typeof(MaterialBox),
                new PropertyMetadata(null));

        [NotNull] public static readonly DependencyProperty BottomBorderThicknessProperty =
            DependencyProperty.Register("BottomBorderThickness", typeof(int), typeof(MaterialBox),
                new PropertyMetadata(0));

        /// <summary>
        /// Limit used by OnSelectedValueTextLengthChanged; while it is -1 the counter is left
        /// untouched.
        /// </summary>
        private int _maximumPropertyLength = -1;

        public MaterialBox()
        {
            // Brushes are set before InitializeComponent so the unfocused look is in place from
            // the start; MaterialBox_LostFocus restores the same three values.
            _appResources = Application.Current?.Resources ?? Resources;

            BorderBrush = _appResources["DividerBrush"] as SolidColorBrush;
            Foreground = _appResources["SecondaryTextBrush"] as SolidColorBrush;
            BottomBorderThickness = 1;
            InitializeComponent();

            GotFocus += MaterialBox_GotFocus;
            LostFocus += MaterialBox_LostFocus;
            Loaded += MaterialBox_OnLoad;
        }

        /// <summary>
        ///     The information message string
        /// </summary>
        public string Info
        {
            get => (string)GetValue(InfoProperty);
            set => SetValue(InfoProperty, value);
        }

        /// <summary>
        ///     Gets the tooltip text.
        /// </summary>
        /// <value>
        ///     The information tooltip text.
        /// </value>
        public string InfoTooltipText
        {
            get
            {
                // Only values starting with Support_ (any case) are translated; null, empty and
                // other text come back unchanged, so Info "Name" returns "Name".
                if (string.IsNullOrEmpty(Info) || !Info.StartsWith("Support_", StringComparison.InvariantCultureIgnoreCase))
                {
                    return Info;
                }

                var text = LocalizationService.Globalization.Translate(Info);

                // A translation that still begins with the prefix gives an empty tooltip instead
                // of the raw key.
                return !text.StartsWith("Support_", StringComparison.InvariantCultureIgnoreCase) ? text : "";
            }
        }

        /// <summary>
        ///     Gets or sets the hide maximum length counter.
        /// </summary>
        /// <value>
        ///     The hide maximum length counter.
        /// </value>
        public bool HideMaxLengthCounter
        {
            get => (bool)GetValue(HideMaxLengthCounterProperty);
            set
            {
                SetValue(HideMaxLengthCounterProperty, value);
                // Runs the limit lookup again so the counter reflects the new setting at once.
                SetupMaximumLength();
            }
        }

        /// <summary>
        ///     Gets or sets the maximum length of the string.
        /// </summary>
        /// <value>
        ///     The maximum length of the string.
        /// </value>
        public int? MaxStringLength
        {
            get => (int?)GetValue(MaxStringLengthProperty);
            set
            {
                SetValue(MaxStringLengthProperty, value);
                // A value set here overrides any MaxLengthAttribute; when it is null,
                // SetupMaximumLength looks for the attribute instead.
                SetupMaximumLength();
            }
        }

        private void MaterialBox_OnLoad(object sender, RoutedEventArgs e)
        {
            // Runs once the control is loaded, so the template holding CounterText and the
            // SelectedValue binding can be inspected.
            SetupMaximumLength();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Only SelectedValue changes drive the counter; every other property change ends after
            // the base call.
            if (e.Property != SelectedValueProperty)
            {
                return;
            }

            // A change away from null triggers a fresh limit lookup before the counter is redrawn.
            if (e.OldValue == null)
            {
                SetupMaximumLength();
            }
            OnSelectedValueTextLengthChanged(e.NewValue);
        }

        private void OnSelectedValueTextLengthChanged(object newValue)
        {
            // The counter lives in the control template, so there is nothing to update before the
            // template is applied.
            var counter = Template?.FindName("CounterText", this) as TextBlock;

            if (counter == null)
            {
                return;
            }

            if (HideMaxLengthCounter)
            {
                counter.Visibility = Visibility.Collapsed;
                return;
            }

            // An explicit MaxStringLength takes precedence over a length taken from an attribute.
            if (MaxStringLength.HasValue)
            {
                _maximumPropertyLength = MaxStringLength.Value;
            }
            // A null value counts as empty text; a non-string value or a limit of -1 leaves the
            // counter as it is.
            if (!((newValue ?? "") is string textNew) || _maximumPropertyLength <= -1)
            {
                return;
            }

            // The counter appears only above 75 percent of the limit: with a limit of 20, 16
            // characters (0.8) show it and 15 (0.75) hide it.
            counter.Visibility = ((double)textNew.Length / _maximumPropertyLength) > 0.75
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Opacity rises with fill and is capped at 1: 10 of 20 gives 0.8, and 14 of 20 gives
            // 1.0.
            counter.Opacity = Math.Min((double)textNew.Length / _maximumPropertyLength + 0.3, 1.0);
            // Text over the limit switches to the warning brush, so 25 characters against 20 reads
            // "25/20" in that colour.
            counter.Foreground = _appResources[
                    textNew.Length > _maximumPropertyLength ? "WarningTextBrush" : "PrimaryTextBrush"]
                as Brush;
            counter.Text = textNew.Length + "/" + _maximumPropertyLength;
        }

        private void SetupMaximumLength()
        {
            if (HideMaxLengthCounter)
            {
                return; //don't do anything because we are hiding the counter
            }

            if (MaxStringLength == null)
            {
                // Without an explicit limit, the length must come from the binding on
                // SelectedValue; an unbound control, or one with no data item, gets no limit.
                if (!(GetBindingExpression(SelectedValueProperty) is BindingExpression bindingExpression) || bindingExpression.DataItem == null)
                {
                    return;
                }

                var propertyOrFieldName = bindingExpression.ResolvedSourcePropertyName;
                
                if (propertyOrFieldName == null)
                {
                    return;
                }
                // GetProperty by name finds only public properties of the resolved source object,
                // so a source member that is a field ends the lookup here.
                var propertyOrFieldInfo = (bindingExpression.ResolvedSource)?.GetType().GetProperty(propertyOrFieldName);
                if (propertyOrFieldInfo == null)
                {
                    return;
                }

                // Only MaxLengthAttribute is read; other validation attributes on the property
                // have no effect on the counter.
                if (!(propertyOrFieldInfo.GetCustomAttribute(typeof(MaxLengthAttribute)) is MaxLengthAttribute maxLengthAttribute))
                {
                    //property does not have max length so don't do anything because for now we are only counting strings
                    return ;
                }

                _maximumPropertyLength = maxLengthAttribute.Length;
            }

            // Redraws with the current value so a newly found limit shows without waiting for the
            // next edit.
            OnSelectedValueTextLengthChanged(GetValue(SelectedValueProperty));
        }

        private void MaterialBox_LostFocus(object sender, RoutedEventArgs e)
        {
            BottomBorderThickness = 1;
            BorderBrush = _appResources["DividerBrush"] as SolidColorBrush;
            Foreground = _appResources["SecondaryTextBrush"] as SolidColorBrush;
        }

        private void MaterialBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus thickens the bottom border to 2 and paints both border and text with the
            // accent brush; LostFocus returns to 1 with the divider and secondary brushes.
            BottomBorderThickness = 2;
            BorderBrush = _appResources["AccentBrush"] as SolidColorBrush;
            Foreground = BorderBrush;
        }

        /// <summary>
        ///     Gets or sets the bottom border thickness.
        /// </summary>
        /// <value>
        ///     The bottom border thickness.
        /// </value>
        public int BottomBorderThickness
        {
            get
            {
                var value = GetValue(BottomBorderThicknessProperty);
                return value != null ? (int)value : 0;
            }
            set => SetValue(BottomBorderThicknessProperty, value);
        }

        /// <summary>
        ///     Gets or sets the border.
        /// </summary>
        /// <value>
        ///     The border.
        /// </value>
        public Thickness Border
        {
            get
            {
                var value = GetValue(BorderProperty);
                return value != null ? (Thickness)value : new Thickness(0);
            }
            set => SetValue(BorderProperty, value);
        }

        /// <summary>
        ///     Gets or sets the header.
        /// </summary>
        /// <value>
        ///     The header.
        /// </value>
        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        /// <summary>
        ///     Gets or sets the selected value.
        /// </summary>
        /// <value>
        ///     The selected value.
        /// </value>
        public string SelectedValue
        {
            get => (string)GetValue(SelectedValueProperty);
            set => SetValue(SelectedValueProperty, value);
        }

        private void InfoText_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Passes the raw Info key, not the translated InfoTooltipText, to the support handler.
            SupportInformationMessage.SupportOnClick(Info);
        }
    }
}
