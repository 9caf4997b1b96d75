using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Covers its own area with a busy indicator while its Target is marked as loading (the
    /// IsLoading attached property that ShowLoading and Function.Waiter set), and is hidden
    /// otherwise.
    /// </summary>
    public class OverlayLoader : ContentControl
    {
        /// <summary>
        /// Changing Target moves the IsLoading subscription from the old element to the new one and
        /// refreshes the overlay at once.
        /// </summary>
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register(nameof(Target), typeof(UIElement), typeof(OverlayLoader),
                new PropertyMetadata(null, (d, e) => ((OverlayLoader) d).OnTargetChanged((UIElement) e.OldValue, (UIElement) e.NewValue)));

        /// <summary>
        /// Watches IsLoading on any UIElement without changing the element. Every AddValueChanged
        /// made here is paired with a RemoveValueChanged when Target changes.
        /// </summary>
        private static readonly DependencyPropertyDescriptor IsLoadingDescriptor =
            DependencyPropertyDescriptor.FromProperty(UserControlPropertyExtensions.IsLoadingProperty, typeof(UIElement));

        public OverlayLoader()
        {
            var cover = new Grid { Background = new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF)) };
            cover.Children.Add(new WaitIndicator { Width = 18, Height = 18, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center });
            Content = cover;
            // Starts hidden and is shown only while a Target reports loading.
            Visibility = Visibility.Collapsed;
        }

        public UIElement Target
        {
            get => (UIElement) GetValue(TargetProperty);
            set => SetValue(TargetProperty, value);
        }

        private void OnTargetChanged(UIElement oldTarget, UIElement newTarget)
        {
            if (oldTarget != null) IsLoadingDescriptor.RemoveValueChanged(oldTarget, OnTargetLoadingChanged);
            if (newTarget != null) IsLoadingDescriptor.AddValueChanged(newTarget, OnTargetLoadingChanged);
            // Runs once straight away so the overlay matches the new target's current state. A
            // null target leaves it collapsed.
            OnTargetLoadingChanged(newTarget, null);
        }

        private void OnTargetLoadingChanged(object sender, System.EventArgs e)
        {
            // Reads Target rather than sender, so the result always reflects the element bound
            // now.
            Visibility = Target != null && UserControlPropertyExtensions.GetIsLoading(Target) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
