/*
 * A Button whose template, built in its constructor, is a Border that takes the button's
 * Background and CornerRadius, with the content centred inside it. Changing WidthAndHeight copies
 * the new value into both Width and Height. Until it is set, it stays at its NaN default, the
 * callback never runs, and the size is left to layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Apollo.User_Controls
{
    /// <summary>
    /// A square button drawn as a rounded border in its Background, such as the round arrows that
    /// move items between two lists. The template is built in code.
    /// </summary>
    public class NavigationActionButton : Button
    {
        public static readonly DependencyProperty WidthAndHeightProperty = DependencyProperty.Register("WidthAndHeight",
            typeof (double),
            typeof (NavigationActionButton),
            new PropertyMetadata(double.NaN, OnWidthAndHeightChanged));

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius",
            typeof (CornerRadius),
            typeof (NavigationActionButton),
            new PropertyMetadata(default(CornerRadius)));

        public NavigationActionButton()
        {
            var border = new FrameworkElementFactory(typeof (Border));
            // The template binding makes the Background set on the button fill the border, and
            // clips that fill to CornerRadius.
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.CornerRadiusProperty, new TemplateBindingExtension(CornerRadiusProperty));

            var content = new FrameworkElementFactory(typeof (ContentPresenter));
            content.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            content.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            border.AppendChild(content);

            // The template is set as a local value, so it outranks a template set by a style; it
            // has no triggers, so hover and press change nothing.
            Template = new ControlTemplate(typeof (NavigationActionButton)) { VisualTree = border };
        }

        /// <summary>
        /// Sets Width and Height together, which keeps the button square.
        /// </summary>
        public double WidthAndHeight
        {
            get => (double) GetValue(WidthAndHeightProperty);
            set => SetValue(WidthAndHeightProperty, value);
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius) GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        private static void OnWidthAndHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (NavigationActionButton) d;
            // Setting WidthAndHeight to 32 makes Width and Height both 32, but a later change to
            // Width alone makes the button no longer square.
            button.Width = button.Height = (double) e.NewValue;
        }
    }
}
