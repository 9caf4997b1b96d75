// Stand-in for the Blend SDK's FluidMoveBehavior (Microsoft.Expression.Interactivity.Layout),
// which NuGet does not serve here. Only what 002_Apollo sets: AppliesTo, Duration and EaseX.
// When layout moves an element, it is drawn at its old place and slid to the new one.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Microsoft.Expression.Interactivity.Layout
{
    public enum FluidMoveScope
    {
        Children
    }

    public sealed class FluidMoveBehavior : Behavior<FrameworkElement>
    {
        private readonly Dictionary<UIElement, Vector> _offsets = new Dictionary<UIElement, Vector>();

        public FluidMoveScope AppliesTo { get; set; }

        public Duration Duration { get; set; } = new Duration(System.TimeSpan.FromSeconds(1));

        public IEasingFunction EaseX { get; set; }

        protected override void OnAttached() => AssociatedObject.LayoutUpdated += OnLayoutUpdated;

        protected override void OnDetaching()
        {
            AssociatedObject.LayoutUpdated -= OnLayoutUpdated;
            _offsets.Clear();
        }

        private IEnumerable<UIElement> Targets()
        {
            return Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(AssociatedObject))
                .Select(i => VisualTreeHelper.GetChild(AssociatedObject, i)).OfType<UIElement>();
        }

        private void OnLayoutUpdated(object sender, System.EventArgs e)
        {
            var targets = Targets().ToList();
            foreach (var gone in _offsets.Keys.Except(targets).ToList()) _offsets.Remove(gone);

            foreach (var element in targets)
            {
                // The layout offset leaves out RenderTransform, so a running slide does not count
                // as a move.
                var offset = VisualTreeHelper.GetOffset(element);
                if (_offsets.TryGetValue(element, out var old) && old != offset)
                {
                    Slide(element, old - offset);
                }

                _offsets[element] = offset;
            }
        }

        private void Slide(UIElement element, Vector from)
        {
            var transform = element.RenderTransform as TranslateTransform;
            if (transform == null || transform.IsFrozen) element.RenderTransform = transform = new TranslateTransform();

            // A slide still running is continued from where it is drawn now.
            transform.BeginAnimation(TranslateTransform.XProperty,
                new DoubleAnimation(from.X + transform.X, 0, Duration) { EasingFunction = EaseX });
            transform.BeginAnimation(TranslateTransform.YProperty,
                new DoubleAnimation(from.Y + transform.Y, 0, Duration));
        }
    }
}
