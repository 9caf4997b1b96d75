using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace Apollo.User_Controls
{
    /// <summary>
    /// A rich text box for template texts with a content assist: typing '@' opens a list of the
    /// ContentAssistSource entries, narrowed by what is typed after the '@'; Enter, Tab or a
    /// double click puts the chosen entry after the '@' (so "@Na" becomes "@[Name]"), Escape
    /// closes the list. The text is read and written as plain text with GetText and SetText.
    /// </summary>
    public class RichTextBoxEx : RichTextBox
    {
        private const char Trigger = '@';

        private readonly ListBox _list = new ListBox { MaxHeight = 200 };
        private readonly Popup _popup;

        /// <summary>
        /// Where the text typed after the '@' starts, while the list is offered.
        /// </summary>
        private TextPointer _assistStart;

        public RichTextBoxEx()
        {
            _popup = new Popup { Child = _list, PlacementTarget = this, Placement = PlacementMode.RelativePoint, StaysOpen = false };
            _popup.Closed += (s, e) => _assistStart = null;
            _list.MouseDoubleClick += (s, e) => InsertSelected();
            TextChanged += OnTextChanged;
            PreviewKeyDown += OnPreviewKeyDown;
        }

        public List<string> ContentAssistSource { get; set; } = new List<string>();

        /// <summary>
        /// Whether a space follows an entry put in by the content assist.
        /// </summary>
        public bool AutoAddWhiteSpaceAfterTriggered { get; set; } = true;

        /// <summary>
        /// Replaces the whole content with the text, one paragraph per line.
        /// </summary>
        public void SetText(string text)
        {
            Document.Blocks.Clear();
            foreach (var line in (text ?? string.Empty).Split('\n'))
                Document.Blocks.Add(new Paragraph(new Run(line.TrimEnd('\r'))) { Margin = new Thickness(0) });
        }

        /// <summary>
        /// The content as plain text, lines joined by line breaks, without the break the document
        /// ends with.
        /// </summary>
        public string GetText()
        {
            var text = new TextRange(Document.ContentStart, Document.ContentEnd).Text;
            return text.EndsWith(Environment.NewLine) ? text.Substring(0, text.Length - Environment.NewLine.Length) : text;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_assistStart == null)
            {
                var before = CaretPosition.GetTextInRun(LogicalDirection.Backward);
                if (!before.EndsWith(Trigger.ToString()) || ContentAssistSource == null || !ContentAssistSource.Any())
                    return;
                _assistStart = CaretPosition.GetPositionAtOffset(0, LogicalDirection.Backward);
            }

            // Moving back over the '@' or typing a space ends the assist.
            var typed = _assistStart.CompareTo(CaretPosition) <= 0 ? new TextRange(_assistStart, CaretPosition).Text : null;
            var items = typed == null || typed.Any(char.IsWhiteSpace)
                ? new List<string>()
                : ContentAssistSource.Where(x => x.IndexOf(typed, StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
            if (!items.Any())
            {
                _popup.IsOpen = false;
                _assistStart = null;
                return;
            }

            _list.ItemsSource = items;
            _list.SelectedIndex = 0;
            var caret = CaretPosition.GetCharacterRect(LogicalDirection.Backward);
            _popup.HorizontalOffset = caret.Left;
            _popup.VerticalOffset = caret.Bottom;
            _popup.IsOpen = true;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!_popup.IsOpen)
                return;

            switch (e.Key)
            {
                case Key.Down:
                    _list.SelectedIndex = Math.Min(_list.SelectedIndex + 1, _list.Items.Count - 1);
                    break;
                case Key.Up:
                    _list.SelectedIndex = Math.Max(_list.SelectedIndex - 1, 0);
                    break;
                case Key.Enter:
                case Key.Tab:
                    InsertSelected();
                    break;
                case Key.Escape:
                    _popup.IsOpen = false;
                    break;
                default:
                    return;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Puts the selected entry in place of what was typed after the '@'.
        /// </summary>
        private void InsertSelected()
        {
            if (_assistStart == null || !(_list.SelectedItem is string item))
                return;

            var start = _assistStart;
            _assistStart = null;
            _popup.IsOpen = false;
            var range = new TextRange(start, CaretPosition) { Text = item + (AutoAddWhiteSpaceAfterTriggered ? " " : string.Empty) };
            CaretPosition = range.End;
            Focus();
        }
    }
}
