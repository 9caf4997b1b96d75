// Stand-in for the Extended WPF Toolkit's DateTimePicker and DateTimeFormat, which NuGet does not
// serve here. Only what 002_Apollo sets: Format (ShortDate or Custom with FormatString),
// TimePickerVisibility, TimePickerAllowSpin (only kept, as the spin settings of UpDownBase) and
// AutoCloseCalendar, with Value, Minimum and Maximum from UpDownBase. A text box shows the value in the format; the drop-down
// holds a plain WPF Calendar and a time box.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.Primitives;
using Calendar = System.Windows.Controls.Calendar;

namespace Xceed.Wpf.Toolkit
{
    public enum DateTimeFormat
    {
        ShortDate,
        Custom
    }

    public class DateTimePicker : UpDownBase<DateTime?>
    {
        private readonly Popup _popup;
        private readonly Calendar _calendar = new Calendar();
        private readonly TextBox _timeBox = new TextBox { Margin = new Thickness(4) };
        private DateTimeFormat _format;
        private string _formatString;
        private bool _showing;

        public DateTimePicker()
        {
            var open = new ToggleButton { Content = "▾", Focusable = false, Padding = new Thickness(4, 0, 4, 0) };
            DockPanel.SetDock(open, Dock.Right);
            _popup = new Popup
            {
                PlacementTarget = this,
                Placement = PlacementMode.Bottom,
                StaysOpen = false,
                Child = new Border
                {
                    Background = SystemColors.WindowBrush,
                    BorderBrush = SystemColors.ActiveBorderBrush,
                    BorderThickness = new Thickness(1),
                    Child = new StackPanel { Children = { _calendar, _timeBox } }
                }
            };
            open.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(Popup.IsOpen)) { Source = _popup, Mode = BindingMode.TwoWay });
            // While the drop-down is open, a click on the button is the outside click that closes
            // it; the button must not then open it again.
            _popup.Opened += (s, e) =>
            {
                open.IsHitTestVisible = false;
                ShowInPopup();
            };
            _popup.Closed += (s, e) => open.IsHitTestVisible = true;
            Root.Children.Insert(0, open);
            Root.Children.Insert(0, _popup);

            _calendar.SelectedDatesChanged += (s, e) =>
            {
                if (_showing || !(_calendar.SelectedDate is DateTime day)) return;
                Value = day.Date + (Value?.TimeOfDay ?? TimeSpan.Zero);
                if (AutoCloseCalendar) _popup.IsOpen = false;
            };
            _timeBox.LostKeyboardFocus += (s, e) => CommitTime();
            _timeBox.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter) CommitTime();
            };
        }

        public DateTimeFormat Format
        {
            get => _format;
            set
            {
                _format = value;
                ShowValue();
            }
        }

        /// <summary>The .NET date and time format used when Format is Custom.</summary>
        public string FormatString
        {
            get => _formatString;
            set
            {
                _formatString = value;
                ShowValue();
            }
        }

        /// <summary>Whether choosing a day in the calendar closes the drop-down.</summary>
        public bool AutoCloseCalendar { get; set; }

        public Visibility TimePickerVisibility
        {
            get => _timeBox.Visibility;
            set => _timeBox.Visibility = value;
        }

        public bool TimePickerAllowSpin { get; set; }

        private static DateTimeFormatInfo Culture => CultureInfo.CurrentCulture.DateTimeFormat;

        private string Pattern => Format == DateTimeFormat.ShortDate
            ? Culture.ShortDatePattern
            : FormatString ?? Culture.ShortDatePattern + " " + Culture.LongTimePattern;

        private bool PatternHasDate => Pattern.IndexOfAny("dMy".ToCharArray()) >= 0;

        private bool PatternHasTime => Pattern.IndexOfAny("Hhms".ToCharArray()) >= 0;

        protected override string FormatValue(DateTime? value) => value?.ToString(Pattern, CultureInfo.CurrentCulture) ?? string.Empty;

        protected override bool TryParseText(string text, out DateTime? value)
        {
            value = null;
            if (string.IsNullOrWhiteSpace(text)) return true;

            if (!DateTime.TryParseExact(text, Pattern, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out var parsed) &&
                !DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out parsed))
            {
                return false;
            }

            // What the format does not show is kept from the current value, so a time-only
            // picker and a date-only picker bound to one value each change only their part.
            var current = Value ?? DateTime.Today;
            value = !PatternHasDate ? current.Date + parsed.TimeOfDay
                : !PatternHasTime ? parsed.Date + current.TimeOfDay
                : parsed;
            return true;
        }

        protected override void ShowValue()
        {
            base.ShowValue();
            _timeBox.Text = Value?.ToString(Culture.ShortTimePattern, CultureInfo.CurrentCulture) ?? string.Empty;
        }

        private void ShowInPopup()
        {
            _showing = true;
            _calendar.SelectedDate = null;
            _calendar.DisplayDateStart = Minimum?.Date;
            _calendar.DisplayDateEnd = Maximum?.Date;
            _calendar.SelectedDate = Value?.Date;
            _calendar.DisplayDate = Value ?? DateTime.Today;
            _showing = false;
        }

        private void CommitTime()
        {
            if (TimeSpan.TryParse(_timeBox.Text, CultureInfo.CurrentCulture, out var time))
                Value = (Value ?? DateTime.Today).Date + time;
            ShowValue();
        }
    }
}
