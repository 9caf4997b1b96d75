/*
 * Control for picking several entries from Items into SelectedItems through an autocomplete box.
 * Suggestions are rebuilt on each populate from the items not yet selected. An entry is added when
 * the drop-down closes, either from the chosen item or from typed text that matches a Key. Entries
 * leave through RemoveCommand, or through Backspace in an empty box. Items compare by Key, so
 * every membership check treats items with the same Key as one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.Helpers;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Interaction logic for MultipleSelectionBox.xaml
    /// </summary>
    public sealed partial class MultipleSelectionBox
    {
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items",
            typeof(IList<MultipleSelectionBoxItem>), typeof(MultipleSelectionBox),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
            "SelectedItems", typeof(ObservableCollection<MultipleSelectionBoxItem>), typeof(MultipleSelectionBox),
            new PropertyMetadata(null));

        public MultipleSelectionBox()
        {
            // SelectedItems and the commands are created before InitializeComponent so the XAML
            // finds them when it binds, because the command properties raise no change
            // notification. Event handlers are wired afterwards, because they need the
            // AutoCompleteBox element that the XAML creates.
            SelectedItems = new ObservableCollection<MultipleSelectionBoxItem>();
            SetCommands();
            InitializeComponent();
            SetEventHandlers();
        }

        public ICommand AddNewCommand { get; private set; }

        public IList<MultipleSelectionBoxItem> Items
        {
            get => (IList<MultipleSelectionBoxItem>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public ICommand RemoveCommand { get; private set; }

        public ObservableCollection<MultipleSelectionBoxItem> SelectedItems
        {
            get => (ObservableCollection<MultipleSelectionBoxItem>)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        private void AutoCompleteBox_OnDropDownClosed(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            // The text is read before any clearing, so typed text is still checked after a
            // selected item is added.
            var controlSender = (AutoCompleteBox)sender;
            var boxText = controlSender.Text;

            if (controlSender.SelectedItem is MultipleSelectionBoxItem selectedItem &&
                !SelectedItems.Contains(selectedItem))
            {
                SelectedItems.Add(selectedItem);
                controlSender.Text = "";
            }

            if (string.IsNullOrEmpty(boxText))
            {
                return;
            }

            // Typed text is matched to a Key ignoring case under the current culture, so "red"
            // adds an item keyed "Red" unless it is already selected.
            var value = controlSender.ItemsSource.Cast<MultipleSelectionBoxItem>().FirstOrDefault(s =>
                string.Compare(s.Key, boxText, StringComparison.CurrentCultureIgnoreCase) == 0);

            if (value == null || SelectedItems.Contains(value))
            {
                return;
            }

            SelectedItems.Add(value);
            controlSender.Text = "";
        }

        private void SetCommands()
        {
            // Adding is possible only while Items holds more entries than SelectedItems; if either
            // is null, the lifted comparison is false and the command is disabled.
            AddNewCommand = new RelayCommand<object>(
                o =>
                {
                    AutoCompleteBox.Focus();
                    // This gives the box non-empty text, the character for code point 65279,
                    // before the drop-down is opened; the PreviewKeyDown handler trims it again on
                    // the next key.
                    AutoCompleteBox.Text = char.ConvertFromUtf32(65279);
                    AutoCompleteBox.IsDropDownOpen = true;
                },
                o => Items?.Count > SelectedItems?.Count);

            RemoveCommand = new RelayCommand<string>(s =>
            {
                // Removes the first selected item with the given Key; an unknown key does nothing.
                if (SelectedItems.Any(x => x.Key == s))
                {
                    SelectedItems.Remove(SelectedItems.First(x => x.Key == s));
                }
            });
        }

        private void SetEventHandlers()
        {
            AutoCompleteBox.PreviewKeyDown += (sender, args) =>
            {
                if (!(sender is AutoCompleteFocusableBox autoCompleteBox))
                {
                    return;
                }

                autoCompleteBox.Text = autoCompleteBox.Text.Trim(char.ConvertFromUtf32(65279).ToCharArray());

                // Backspace in an already empty box removes the most recently added selection.
                if (args.Key == Key.Back && autoCompleteBox.Text == "" && SelectedItems != null && SelectedItems.Any())
                {
                    SelectedItems.RemoveAt(SelectedItems.Count - 1);
                }
            };

            AutoCompleteBox.Populating += (s, e) =>
            {
                if (Items == null)
                {
                    return;
                }

                if (!(s is AutoCompleteFocusableBox autoCompleteBox))
                {
                    return;
                }

                // Cancelling the default population and calling PopulateComplete makes the box use
                // this list instead. The Where query is lazy, so it reflects SelectedItems at the
                // time it is enumerated.
                e.Cancel = true;

                autoCompleteBox.ItemsSource = Items?.Where(i => SelectedItems != null && !SelectedItems.Contains(i));
                autoCompleteBox.PopulateComplete();
            };

            // Matching uses ToString, which returns Value, so the display text is searched, while
            // the lookup when the drop-down closes uses Key. Blank search text shows every item.
            AutoCompleteBox.ItemFilter = (search, item) =>
                string.IsNullOrWhiteSpace(search) ||
                item.ToString().StartsWith(search, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    public class MultipleSelectionBoxItem : IEquatable<MultipleSelectionBoxItem>
    {
        public MultipleSelectionBoxItem(string key, string value = null, int? color = null)
        {
            Key = key;
            // Value defaults to the key when none is given.
            Value = value ?? key;
            Color = color;
        }

        /// <summary>
        /// Gets the key (static part of Value).
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// Gets or sets the value (localizable part of Value).
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the color property.
        /// </summary>
        public int? Color { get; set; }

        public bool Equals(MultipleSelectionBoxItem other)
        {
            // Equality and hash use Key only. ObservableCollection Contains and Remove use this
            // IEquatable implementation, so two items with the same Key but different Values count
            // as the same selection.
            return Key == other?.Key;
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
