// Stand-in for the Extended WPF Toolkit's Magnifier, FrameType and MagnifierManager, which NuGet
// does not serve here. Only what 002_Apollo uses: FrameType (always Rectangle), Radius (set,
// but a Rectangle frame takes Width and Height), Target, ZoomFactor (the share of the frame's size that is shown enlarged to fill it, so 0.4 is
// 2.5 times) and MagnifierManager.SetMagnifier. While the mouse is over the element, the
// magnifier sits on it in the adorner layer, centred on the mouse, drawing the Target part
// beneath it through a VisualBrush.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    public enum FrameType
    {
        Rectangle
    }

    public class Magnifier : Control
    {
        private readonly VisualBrush _brush = new VisualBrush { ViewboxUnits = BrushMappingMode.Absolute, Stretch = Stretch.Fill };

        public FrameType FrameType { get; set; }

        public double Radius { get; set; } = 100;

        public UIElement Target { get; set; }

        public double ZoomFactor { get; set; } = 0.5;

        /// <summary>Centres the view on a point of the Target.</summary>
        internal void ShowAround(Point center)
        {
            var view = new Size(FrameSize.Width * ZoomFactor, FrameSize.Height * ZoomFactor);
            _brush.Visual = Target;
            _brush.Viewbox = new Rect(center.X - view.Width / 2, center.Y - view.Height / 2, view.Width, view.Height);
        }

        private Size FrameSize => new Size(double.IsNaN(Width) ? ActualWidth : Width, double.IsNaN(Height) ? ActualHeight : Height);

        protected override Size MeasureOverride(Size constraint) => FrameSize;

        protected override void OnRender(DrawingContext drawingContext)
        {
            var pen = BorderBrush == null ? null : new Pen(BorderBrush, BorderThickness.Left);
            drawingContext.DrawRectangle(_brush, pen, new Rect(RenderSize));
        }
    }

    public static class MagnifierManager
    {
        private static readonly DependencyProperty MagnifierProperty =
            DependencyProperty.RegisterAttached("Magnifier", typeof(Magnifier), typeof(MagnifierManager),
                new PropertyMetadata(null, OnMagnifierChanged));

        private static readonly DependencyProperty AdornerProperty =
            DependencyProperty.RegisterAttached("Adorner", typeof(MagnifierAdorner), typeof(MagnifierManager));

        /// <summary>Shows the magnifier over the element while the mouse is on it.</summary>
        public static void SetMagnifier(UIElement element, Magnifier value) => element.SetValue(MagnifierProperty, value);

        private static void OnMagnifierChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            Hide(element);
            if (e.OldValue == null)
            {
                element.MouseEnter += OnMouse;
                element.MouseMove += OnMouse;
                element.MouseLeave += OnMouse;
            }
        }

        private static void OnMouse(object sender, MouseEventArgs e) => Update((UIElement)sender);

        /// <summary>
        /// The magnifier sits under the mouse and takes its events, so whether it shows is decided
        /// by where the mouse is on the element, not by which of the two the mouse is over.
        /// </summary>
        internal static void Update(UIElement element)
        {
            var position = Mouse.GetPosition(element);
            if (!element.IsVisible || !new Rect(element.RenderSize).Contains(position))
            {
                Hide(element);
                return;
            }

            if (!(element.GetValue(AdornerProperty) is MagnifierAdorner adorner))
            {
                var layer = AdornerLayer.GetAdornerLayer(element);
                if (layer == null) return;
                adorner = new MagnifierAdorner(element, (Magnifier)element.GetValue(MagnifierProperty));
                layer.Add(adorner);
                element.SetValue(AdornerProperty, adorner);
            }

            adorner.MoveTo(position);
        }

        private static void Hide(UIElement element)
        {
            if (!(element.GetValue(AdornerProperty) is MagnifierAdorner adorner)) return;
            adorner.Release();
            AdornerLayer.GetAdornerLayer(element)?.Remove(adorner);
            element.ClearValue(AdornerProperty);
        }

        private sealed class MagnifierAdorner : Adorner
        {
            private readonly Magnifier _magnifier;
            private Point _position;

            public MagnifierAdorner(UIElement element, Magnifier magnifier) : base(element)
            {
                _magnifier = magnifier;
                AddVisualChild(magnifier);
                MouseMove += (s, e) => Update(AdornedElement);
                MouseLeave += (s, e) => Update(AdornedElement);
            }

            protected override int VisualChildrenCount => 1;

            protected override Visual GetVisualChild(int index) => _magnifier;

            public void Release() => RemoveVisualChild(_magnifier);

            public void MoveTo(Point position)
            {
                _position = position;
                var target = _magnifier.Target ?? AdornedElement;
                _magnifier.ShowAround(AdornedElement.TranslatePoint(position, target));
                InvalidateArrange();
            }

            protected override Size MeasureOverride(Size constraint)
            {
                _magnifier.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                return base.MeasureOverride(constraint);
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                var size = _magnifier.DesiredSize;
                _magnifier.Arrange(new Rect(new Point(_position.X - size.Width / 2, _position.Y - size.Height / 2), size));
                return finalSize;
            }
        }
    }
}
