/*
 * RateControl draws a row of star glyphs, one for each comma-separated number in EachStarValue,
 * and a click on a star sets Value to that star's number. Every property change after
 * initialization, and initialization itself, rebuilds the whole row through Draw. Stars whose
 * number is at most Value use SelectionBrush, and the rest use Foreground; hovering enlarges a
 * star 1.3 times. A click writes Value, which redraws the row, and raises ValueChanged only when
 * the number actually changed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Apollo.User_Controls
{
    public sealed class RateControl : UserControl
    {
        public static readonly DependencyProperty StarCharProperty = DependencyProperty.Register(nameof(StarChar),
            typeof(char), typeof(RateControl), new PropertyMetadata('★', OnPropertyChanged));

        /// <summary>
        /// Value binds two-way by default and updates its source on every change, so a click
        /// reaches the bound property immediately.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value),
            typeof(int), typeof(RateControl),
            new FrameworkPropertyMetadata(0, OnValuePropertyChanged)
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        /// <summary>
        /// The default "1,2,3,4,5" gives five stars worth 1 to 5; the numbers need not be
        /// consecutive.
        /// </summary>
        public static readonly DependencyProperty EachStarValueProperty =
            DependencyProperty.Register(nameof(EachStarValue), typeof(string), typeof(RateControl),
                new PropertyMetadata("1,2,3,4,5", OnPropertyChanged));

        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register(nameof(Foreground),
            typeof(Brush), typeof(RateControl), new PropertyMetadata(Brushes.Orange, OnPropertyChanged));

        public static readonly DependencyProperty SelectionBrushProperty =
            DependencyProperty.Register(nameof(SelectionBrush), typeof(Brush), typeof(RateControl),
                new PropertyMetadata(Brushes.OrangeRed, OnPropertyChanged));

        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register(nameof(FontSize),
            typeof(int), typeof(RateControl), new PropertyMetadata(32, OnPropertyChanged));

        public static readonly DependencyProperty ItemMarginProperty = DependencyProperty.Register(nameof(ItemMargin),
            typeof(Thickness), typeof(RateControl), new PropertyMetadata(default(Thickness), OnPropertyChanged));

        private readonly StackPanel _panel = new StackPanel {Orientation = Orientation.Horizontal};

        private bool _binded;

        #region Properties

        public Thickness ItemMargin
        {
            get => (Thickness) GetValue(ItemMarginProperty);
            set => SetValue(ItemMarginProperty, value);
        }

        /// <summary>
        /// The new keyword hides Control.FontSize with an int property registered on this type;
        /// code that holds the control as a Control reads the inherited property instead.
        /// </summary>
        public new int FontSize
        {
            get => (int) GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public new Brush Foreground
        {
            get => (Brush) GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }

        public Brush SelectionBrush
        {
            get => (Brush) GetValue(SelectionBrushProperty);
            set => SetValue(SelectionBrushProperty, value);
        }

        public char StarChar
        {
            get => (char) GetValue(StarCharProperty);
            set => SetValue(StarCharProperty, value);
        }

        public int Value
        {
            get => (int) GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string EachStarValue
        {
            get => (string) GetValue(EachStarValueProperty);
            set => SetValue(EachStarValueProperty, value);
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RateControl rateControl)
                rateControl._binded = true;
            OnPropertyChanged(d, e);
        }

        #endregion

        #region Events

        public event EventHandler<EventArgs> ValueChanged;

        /// <summary>
        /// Changes that arrive before IsInitialized do not draw; OnInitialized performs the first
        /// draw, so values set from markup appear once.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RateControl rateControl)
                if (rateControl.IsInitialized)
                    rateControl.Draw();
        }

        #endregion

        #region Private Methods

        private void Draw()
        {
            _panel.Children.Clear();

            // A null or empty string leaves the row without stars.
            if (EachStarValue == null || !EachStarValue.Any())
                return;

            // Each part goes through int.Parse, so a part that is not an integer throws out of
            // Draw.
            var eachStarValues = EachStarValue.Split(',').Select(int.Parse).ToArray();

            foreach (var starValue in eachStarValues)
            {
                var textBlock = new TextBlock
                {
                    Text = StarChar.ToString(),
                    FontSize = FontSize,
                    Tag = starValue,
                    Margin = ItemMargin,
                    Foreground = Value < starValue ? Foreground : SelectionBrush,
                    RenderTransform = new ScaleTransform(1, 1, FontSize / 2d, FontSize / 2d)
                };
                textBlock.MouseEnter += (sender, args) =>
                {
                    if (sender is TextBlock textBlock2)
                        if (textBlock2.RenderTransform is ScaleTransform scale)
                        {
                            scale.ScaleX = 1.3;
                            scale.ScaleY = 1.3;
                        }
                };
                textBlock.MouseLeave += (sender, args) =>
                {
                    if (sender is TextBlock textBlock2)
                        if (textBlock2.RenderTransform is ScaleTransform scale)
                        {
                            scale.ScaleX = 1;
                            scale.ScaleY = 1;
                        }
                };
                textBlock.MouseLeftButtonDown += TextBlock_MouseLeftButtonDown;
                _panel.Children.Add(textBlock);
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs args)
        {
            // Tag is the boxed int set in Draw; a sender without one is ignored.
            if (!((sender as TextBlock)?.Tag is int newValue))
                return;

            var oldValue = Value;
            Value = newValue;
            // Example: clicking the star worth 3 when Value is already 3 raises no ValueChanged.
            if (!Equals(oldValue, Value))
                OnValueChanged();
        }

        #endregion

        #region Overrides

        protected override void OnInitialized(EventArgs e)
        {
            // The panel becomes the Content once; later draws replace only the panel's children.
            Content = _panel;
            base.OnInitialized(e);
            Draw();
        }

        private void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
