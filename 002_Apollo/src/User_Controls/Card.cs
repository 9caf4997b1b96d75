/*
 * A content control that presents its content as a bordered card, with an optional title row, an
 * optional action panel beside the title and a collapse toggle. The visual tree is built in code
 * once, in OnInitialized. That step reads Child, ActionPanel, Title, HeaderForeground and Height
 * as they are at that moment, then replaces Content with the built border. After that,
 * CardBackground changes repaint through Refresh and Title changes resize the title row.
 * IsCollapsed and CanCollapse changes made through their wrappers run UpdateViewState, which
 * shrinks or restores the card.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace Apollo.User_Controls
{
    /// <summary>
    /// ContentProperty sends XAML content of a Card to Child rather than Content, because
    /// OnInitialized overwrites Content.
    /// </summary>
    [DefaultProperty("Child")]
    [ContentProperty("Child")]
    public class Card : ContentControl
    {
        private Border _border;
        private TextBlock _collapseTextBlock;
        private double _originalHeight;
        private RowDefinition _titleRow;

        /// <summary>
        /// The Canvas is only a default. XAML content assigned to Child replaces it before
        /// OnInitialized runs.
        /// </summary>
        public Card()
        {
            // initialize with blank canvas
            Child = new Canvas();
        }

        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child",
            typeof (FrameworkElement),
            typeof (Card),
            new FrameworkPropertyMetadata(null, null));

        /// <summary>
        /// Read once during OnInitialized and placed in the second grid row. Assigning a new Child
        /// afterwards does not change what is displayed.
        /// </summary>
        public FrameworkElement Child
        {
            get => GetValue(ChildProperty) as FrameworkElement;
            set => SetValue(ChildProperty, value);
        }

        public static readonly DependencyProperty ActionPanelProperty = DependencyProperty.Register("ActionPanel",
            typeof (FrameworkElement),
            typeof (Card),
            new FrameworkPropertyMetadata(null, null));

        /// <summary>
        /// When set before initialization, it is docked beside the title in the title row. It is
        /// read only at that time.
        /// </summary>
        public FrameworkElement ActionPanel
        {
            get => GetValue(ActionPanelProperty) as FrameworkElement;
            set => SetValue(ActionPanelProperty, value);
        }

        public static readonly DependencyProperty CanCollapseProperty = DependencyProperty.Register("CanCollapse",
            typeof (bool),
            typeof (Card),
            new PropertyMetadata(false));

        /// <summary>
        /// The setter refreshes the view, but bindings, styles and direct SetValue calls skip CLR
        /// wrappers. Values set those ways take effect only when UpdateViewState next runs, for
        /// example at initialization.
        /// </summary>
        public bool CanCollapse
        {
            get => (bool) GetValue(CanCollapseProperty);
            set
            {
                SetValue(CanCollapseProperty, value);
                UpdateViewState();
            }
        }

        /// <summary>
        /// Inherits lets descendant elements read the same brush. OnBackgroundChanged repaints the
        /// border and the collapse icon, and white is the default.
        /// </summary>
        public static readonly DependencyProperty CardBackgroundProperty = DependencyProperty.Register("CardBackground",
            typeof (Brush),
            typeof (Card),
            new FrameworkPropertyMetadata(
                new SolidColorBrush(Colors.White), FrameworkPropertyMetadataOptions.Inherits, OnBackgroundChanged));

        public Brush CardBackground
        {
            get => (Brush) GetValue(CardBackgroundProperty);
            set => SetValue(CardBackgroundProperty, value);
        }

        public static readonly DependencyProperty TitleBackgroundProperty =
            DependencyProperty.Register("TitleBackground",
                typeof (Brush),
                typeof (Card),
                new PropertyMetadata(null));

        public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.Register("IsCollapsed",
            typeof (bool),
            typeof (Card),
            new PropertyMetadata(false));

        /// <summary>
        /// Clicking the collapse icon toggles this through the setter, so the view updates
        /// immediately.
        /// </summary>
        public bool IsCollapsed
        {
            get => (bool) GetValue(IsCollapsedProperty);
            set
            {
                SetValue(IsCollapsedProperty, value);
                UpdateViewState();
            }
        }

        public static readonly DependencyProperty PresenterControlProperty =
            DependencyProperty.Register("PresenterControl",
                typeof (ContentControl),
                typeof (Card),
                new PropertyMetadata(null));

        /// <summary>
        /// OnTitleChanged resizes the title row whenever the title changes after initialization.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof (string),
            typeof (Card), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender,
                OnTitleChanged));

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Typed as string while the property is registered as Brush, so the wrapper converts to
        /// and from a brush; the title block binds to the dependency property, not this wrapper.
        /// </summary>
        public string TitleBackground
        {
            get => GetValue(TitleBackgroundProperty)?.ToString();
            set => SetValue(TitleBackgroundProperty,
                value == null ? null : new BrushConverter().ConvertFromString(value));
        }

        public static readonly DependencyProperty HeaderForegroundProperty = DependencyProperty.Register("HeaderForeground",
            typeof (Brush),
            typeof (Card),
            new PropertyMetadata(null));

        /// <summary>
        /// Colour of the title text; read once when the card is built, and left to the theme's
        /// secondary text brush when not set.
        /// </summary>
        public Brush HeaderForeground
        {
            get => (Brush) GetValue(HeaderForegroundProperty);
            set => SetValue(HeaderForegroundProperty, value);
        }

        /// <summary>
        /// Repaints the two elements that copy the card background, falling back to white when the
        /// value is not a Brush. Before OnInitialized both fields are null, so nothing happens.
        /// </summary>
        public void Refresh()
        {
            if (_collapseTextBlock != null)
            {
                _collapseTextBlock.Background = GetValue(CardBackgroundProperty) as Brush ?? new SolidColorBrush(
                                                    Colors.White);
            }
            if (_border != null)
            {
                _border.Background = GetValue(CardBackgroundProperty) as Brush ?? new SolidColorBrush(
                                         Colors.White);
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Height is NaN unless it was set explicitly, so an auto-sized card returns to auto
            // size when expanded.
            _originalHeight = Height;

            _border = new Border
            {
                Background = GetValue(CardBackgroundProperty) as Brush ?? new SolidColorBrush(Colors.White),
                CornerRadius = new CornerRadius(2),
                BorderThickness = new Thickness(1),
                BorderBrush = Application.Current.Resources["DividerBrushLight"] as Brush,
                Margin = new Thickness(6),
                Padding = new Thickness(9, 6, 9, 10)
            };

            var decorator = new AdornerDecorator();
            _titleRow = new RowDefinition
            {
                Height = new GridLength(string.IsNullOrEmpty(Title) ? 0 : 38)
            };

            var grid = new Grid();
            grid.RowDefinitions.Add(_titleRow);
            grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Star)});

            var titleTextBlock = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(8, 10, 0, 11),
                FontSize = (double) Application.Current.Resources["FontSize-Subhead"],
                Foreground = Application.Current.Resources["SecondaryTextBrush"] as SolidColorBrush
            };

            // When HeaderForeground is null, the SecondaryTextBrush theme brush set above stays in
            // place.
            if (HeaderForeground != null)
            {
                titleTextBlock.Foreground = HeaderForeground;
            }

            // One-way bindings to the dependency properties keep the title text and background
            // current after initialization.
            titleTextBlock.SetBinding(TextBlock.TextProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath(TitleProperty),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.OneWay
            });

            titleTextBlock.SetBinding(TextBlock.BackgroundProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath(TitleBackgroundProperty),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.OneWay
            });

            // Its background copies the card background, and Refresh keeps the two in step.
            _collapseTextBlock = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Top,
                Style = Application.Current.Resources["Icon"] as Style,
                FontSize = 24,
                HorizontalAlignment = HorizontalAlignment.Right,
                Background = GetValue(CardBackgroundProperty) as Brush ?? new SolidColorBrush(Colors.White),
                Foreground = new SolidColorBrush(Color.FromRgb(180, 180, 180))
            };

            _collapseTextBlock.MouseLeftButtonDown += (sender, args) => { IsCollapsed = !IsCollapsed; };

            _border.Child = decorator;
            decorator.Child = grid;

            // Collapse button
            grid.Children.Add(_collapseTextBlock);
            // Shares row 0 with the title panel; its right and top alignment places it in the
            // row's upper-right corner.
            Grid.SetRow(_collapseTextBlock, 0);

            // Title
            var titleDockPanel = new DockPanel();
            titleDockPanel.Children.Add(titleTextBlock);
            DockPanel.SetDock(titleTextBlock, Dock.Left);

            // Added after the title, ActionPanel is the DockPanel's last child, so by default it
            // fills the remaining width.
            if (ActionPanel != null)
            {
                titleDockPanel.Children.Add(ActionPanel);
            }

            grid.Children.Add(titleDockPanel);
            Grid.SetRow(titleDockPanel, 0);

            // Child
            grid.Children.Add(Child);
            Grid.SetRow(Child, 1);

            // Update view
            UpdateViewState();

            // d.p refresh
            ParentLayoutInvalidated(_border);

            // Replacing Content is what puts the built card on screen. Anything previously held in
            // Content is dropped.
            Content = _border;
        }

        private static void OnBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Card) d)?.Refresh();
        }

        /// <summary>
        /// Before OnInitialized, _titleRow is null and the change is ignored; the first row height
        /// then comes from OnInitialized. After that, a non-empty title sets the row to 54 and an
        /// empty one sets it to 0.
        /// </summary>
        private static void OnTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((Card) d != null && ((Card) d)._titleRow != null)
            {
                ((Card) d)._titleRow.Height = new GridLength(string.IsNullOrEmpty((string) e.NewValue) ? 0 :
                    54);
            }
        }

        /// <summary>
        /// Collapsed gives Child a height of 0 and the card a height of 82. Expanded gives Child
        /// auto height (NaN) and restores the card height captured at initialization. Heights
        /// change only while Child is non-null. The icon glyph follows the state, and the icon is
        /// hidden when CanCollapse is false.
        /// </summary>
        private void UpdateViewState()
        {
            if (Child != null)
            {
                Child.Height = IsCollapsed ? 0 : double.NaN;
                Height = IsCollapsed ? 82 : _originalHeight;

                if (_collapseTextBlock != null)
                {
                    _collapseTextBlock.Text = IsCollapsed ? "\uF561;" : "\uF562;";
                }
            }

            if (_collapseTextBlock != null)
            {
                _collapseTextBlock.Visibility = CanCollapse ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
