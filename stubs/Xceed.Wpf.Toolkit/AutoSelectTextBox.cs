// Stand-in for the Extended WPF Toolkit's AutoSelectTextBox, which NuGet does not serve here.
// Only what 002_Apollo uses: a TextBox whose AutoSelectBehavior.OnFocus selects all its text when
// it takes focus, by keyboard or by a click.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public enum AutoSelectBehavior
    {
        Never,
        OnFocus
    }

    public class AutoSelectTextBox : TextBox
    {
        public static readonly DependencyProperty AutoSelectBehaviorProperty =
            DependencyProperty.Register(nameof(AutoSelectBehavior), typeof(AutoSelectBehavior), typeof(AutoSelectTextBox),
                new PropertyMetadata(AutoSelectBehavior.Never));

        public AutoSelectBehavior AutoSelectBehavior
        {
            get => (AutoSelectBehavior)GetValue(AutoSelectBehaviorProperty);
            set => SetValue(AutoSelectBehaviorProperty, value);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (AutoSelectBehavior == AutoSelectBehavior.OnFocus) SelectAll();
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The click that brings focus would otherwise put the caret where it lands and undo
            // the selection.
            if (AutoSelectBehavior == AutoSelectBehavior.OnFocus && !IsKeyboardFocusWithin)
            {
                Focus();
                e.Handled = true;
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }
    }
}
