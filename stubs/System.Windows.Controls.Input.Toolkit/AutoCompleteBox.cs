// Stand-in for the WPF Toolkit's AutoCompleteBox (assembly System.Windows.Controls.Input.Toolkit),
// which NuGet does not serve here. Only what 002_Apollo uses: Text, SearchText, ItemsSource,
// SelectedItem, ValueMemberPath, ItemTemplate, ItemFilter, FilterMode, IsDropDownOpen, the
// Populating and DropDownClosed events and PopulateComplete. A TextBox (template part "Text")
// with a ListBox in a Popup: each change of the text raises Populating and, unless a handler
// cancels it to fill ItemsSource itself and then call PopulateComplete, shows the items of
// ItemsSource that pass the filter.
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    /// <summary>
    /// Imitates the toolkit's autocomplete text box with a small fixed template parsed from XAML
    /// and a filter over ItemsSource that is run again on each text change.
    /// </summary>
    public delegate bool AutoCompleteFilterPredicate<T>(string search, T item);

    /// <summary>
    /// The toolkit's enum has more modes, among them None, Contains and Equals, with case-sensitive
    /// and ordinal forms; only these two exist in this stub.
    /// </summary>
    public enum AutoCompleteFilterMode
    {
        /// <summary>Items whose text starts with the search text, ignoring case.</summary>
        StartsWith,

        /// <summary>Items that ItemFilter accepts.</summary>
        Custom
    }

    public class PopulatingEventArgs : CancelEventArgs
    {
    }

    [TemplatePart(Name = "Text", Type = typeof(TextBox))]
    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(AutoCompleteBox),
                new PropertyMetadata(null, (d, e) => ((AutoCompleteBox)d).RefreshList()));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(AutoCompleteBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((AutoCompleteBox)d).OnSelectedItemChanged()));

        public static readonly DependencyProperty ItemFilterProperty =
            DependencyProperty.Register(nameof(ItemFilter), typeof(AutoCompleteFilterPredicate<object>), typeof(AutoCompleteBox),
                new PropertyMetadata(null, (d, e) => ((AutoCompleteBox)d).FilterMode = AutoCompleteFilterMode.Custom));

        private const string TemplateXaml =
            "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>" +
            "<Grid><TextBox x:Name='Text' VerticalContentAlignment='Center'/>" +
            "<Popup x:Name='Popup' Placement='Bottom' StaysOpen='True'>" +
            "<ListBox x:Name='Selector' Focusable='False' MaxHeight='240'><ListBox.ItemContainerStyle>" +
            "<Style TargetType='ListBoxItem'><Setter Property='Focusable' Value='False'/></Style>" +
            "</ListBox.ItemContainerStyle></ListBox></Popup></Grid></ControlTemplate>";

        private static ControlTemplate _defaultTemplate;

        private TextBox _textBox;
        private Popup _popup;
        private ListBox _list;
        private string _text = string.Empty;
        private bool _isDropDownOpen;

        // Set while the control changes Text or SelectedItem to match the other, so that the
        // change does not start a search or undo what was typed.
        private bool _syncing;

        public AutoCompleteBox()
        {
            IsTabStop = false;
            Template = _defaultTemplate ?? (_defaultTemplate = (ControlTemplate)XamlReader.Parse(TemplateXaml));
        }

        public event EventHandler<PopulatingEventArgs> Populating;

        public event RoutedPropertyChangedEventHandler<bool> DropDownClosed;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>The item whose text is the box's text; picking an item from the list sets it.</summary>
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>Never null: null is taken as empty.</summary>
        public string Text
        {
            // Text is a plain property here, unlike the toolkit, where it is a dependency
            // property, so it cannot take a binding or a style setter and raises no property
            // change.
            get => _text;
            set
            {
                value = value ?? string.Empty;
                if (value == _text) return;

                _text = value;
                if (_textBox != null && _textBox.Text != value)
                {
                    _textBox.Text = value;
                    _textBox.CaretIndex = value.Length;
                }

                if (!_syncing) OnTextChanged();
            }
        }

        /// <summary>The text the last search was made for.</summary>
        public string SearchText { get; private set; } = string.Empty;

        /// <summary>The property path of an item that gives its text; without it, ToString is used.</summary>
        public string ValueMemberPath { get; set; }

        /// <summary>
        /// ItemTemplate, FilterMode, ValueMemberPath, SearchText and IsDropDownOpen are plain
        /// properties in this stub, but dependency properties in the toolkit, so bindings or style
        /// setters on them in XAML do not work here.
        /// </summary>
        public DataTemplate ItemTemplate { get; set; }

        public AutoCompleteFilterMode FilterMode { get; set; }

        /// <summary>Setting a filter switches FilterMode to Custom.</summary>
        public AutoCompleteFilterPredicate<object> ItemFilter
        {
            get => (AutoCompleteFilterPredicate<object>)GetValue(ItemFilterProperty);
            set => SetValue(ItemFilterProperty, value);
        }

        public bool IsDropDownOpen
        {
            get => _isDropDownOpen;
            set
            {
                if (value == _isDropDownOpen) return;

                _isDropDownOpen = value;
                if (value) RefreshList();
                if (_popup != null)
                {
                    if (_list != null) _list.MinWidth = ActualWidth;
                    _popup.IsOpen = value;
                }

                if (!value) DropDownClosed?.Invoke(this, new RoutedPropertyChangedEventArgs<bool>(true, false));
            }
        }

        /// <summary>
        /// Ends a search: shows the matching items of ItemsSource, opening the list while the box
        /// has focus and there is something to show. A Populating handler that cancels must call it.
        /// </summary>
        public void PopulateComplete()
        {
            RefreshList();
            IsDropDownOpen = IsKeyboardFocusWithin && _list != null && _list.Items.Count > 0;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_textBox != null) _textBox.TextChanged -= OnTextBoxChanged;
            if (_list != null) _list.PreviewMouseLeftButtonUp -= OnListClick;

            _textBox = GetTemplateChild("Text") as TextBox;
            _popup = GetTemplateChild("Popup") as Popup;
            _list = GetTemplateChild("Selector") as ListBox;

            if (_textBox != null)
            {
                _textBox.Text = _text;
                _textBox.TextChanged += OnTextBoxChanged;
            }

            if (_list != null) _list.PreviewMouseLeftButtonUp += OnListClick;
            if (_popup != null)
            {
                _popup.PlacementTarget = this;
                _popup.IsOpen = _isDropDownOpen;
            }

            RefreshList();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (Equals(e.NewFocus, this)) _textBox?.Focus();
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (!(bool)e.NewValue) IsDropDownOpen = false;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled || _list == null) return;

            if (!IsDropDownOpen)
            {
                if (e.Key != Key.Down) return;
                IsDropDownOpen = true;
            }
            else if (e.Key == Key.Down || e.Key == Key.Up)
            {
                var index = _list.SelectedIndex + (e.Key == Key.Down ? 1 : -1);
                _list.SelectedIndex = Math.Max(-1, Math.Min(index, _list.Items.Count - 1));
                if (_list.SelectedItem != null) _list.ScrollIntoView(_list.SelectedItem);
            }
            else if (e.Key == Key.Enter && _list.SelectedItem != null)
            {
                Commit(_list.SelectedItem);
            }
            else if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                IsDropDownOpen = false;
            }
            else
            {
                return;
            }

            e.Handled = true;
        }

        private void OnTextBoxChanged(object sender, TextChangedEventArgs e) => Text = _textBox.Text;

        private void OnTextChanged()
        {
            SearchText = _text;
            if (_text.Length == 0)
            {
                IsDropDownOpen = false;
            }
            else
            {
                var args = new PopulatingEventArgs();
                Populating?.Invoke(this, args);
                if (!args.Cancel) PopulateComplete();
            }

            _syncing = true;
            SelectedItem = _text.Length == 0
                ? null
                : ItemsSource?.Cast<object>().FirstOrDefault(item => string.Equals(ItemText(item), _text, StringComparison.CurrentCultureIgnoreCase));
            _syncing = false;
        }

        private void OnSelectedItemChanged()
        {
            if (_syncing) return;

            _syncing = true;
            Text = ItemText(SelectedItem);
            _syncing = false;
        }

        private void OnListClick(object sender, MouseButtonEventArgs e)
        {
            if (!(ItemsControl.ContainerFromElement(_list, e.OriginalSource as DependencyObject) is ListBoxItem container)) return;

            Commit(_list.ItemContainerGenerator.ItemFromContainer(container));
            e.Handled = true;
        }

        private void Commit(object item)
        {
            _syncing = true;
            SelectedItem = item;
            Text = ItemText(item);
            _syncing = false;
            IsDropDownOpen = false;
        }

        private void RefreshList()
        {
            if (_list == null) return;

            _list.DisplayMemberPath = null;
            _list.ItemTemplate = ItemTemplate;
            if (ItemTemplate == null) _list.DisplayMemberPath = ValueMemberPath;

            _list.ItemsSource = ItemsSource?.Cast<object>().Where(Matches).ToList();
        }

        private bool Matches(object item)
        {
            if (FilterMode == AutoCompleteFilterMode.Custom) return ItemFilter?.Invoke(SearchText, item) ?? true;

            return ItemText(item).StartsWith(SearchText, StringComparison.CurrentCultureIgnoreCase);
        }

        private string ItemText(object item)
        {
            if (item == null) return string.Empty;
            if (string.IsNullOrEmpty(ValueMemberPath)) return item.ToString() ?? string.Empty;

            object value = item;
            foreach (var name in ValueMemberPath.Split('.'))
            {
                value = value?.GetType().GetProperty(name)?.GetValue(value);
            }

            return value?.ToString() ?? string.Empty;
        }
    }
}
