using System.Windows;
using System.Windows.Interactivity;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Dims a list cell while its row's entity is inactive; active rows are drawn as usual.
    /// </summary>
    public class RowActiveBehavior : Behavior<FrameworkElement>
    {
        private const double InactiveOpacity = 0.4;

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(RowActiveBehavior),
                new PropertyMetadata(true, (d, e) => ((RowActiveBehavior) d).Apply()));

        public bool IsActive
        {
            get => (bool) GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        protected override void OnAttached() => Apply();

        private void Apply()
        {
            // The binding can deliver a value before the behaviour is attached to its cell.
            if (AssociatedObject != null)
                AssociatedObject.Opacity = IsActive ? 1 : InactiveOpacity;
        }
    }
}
