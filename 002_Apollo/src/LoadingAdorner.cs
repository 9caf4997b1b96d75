using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Apollo.User_Controls;

namespace Apollo
{
    public sealed class LoadingAdorner : Adorner
    {
        private readonly FrameworkElement _adornedElement;
        private readonly Grid _child;

        public LoadingAdorner(FrameworkElement adornedElement) : base(adornedElement)
        {
            _adornedElement = adornedElement;

            // A Control supplies its own Background, which may be null and so transparent. A Panel
            // supplies its Background or falls back to white, and any other element gets white.
            var background = adornedElement is Control control
                ? control.Background
                : (adornedElement as Panel)?.Background ?? Brushes.White;

            var grid = new Grid
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Background = background,
                Width = Math.Max(adornedElement.ActualWidth + 2, 18),
                Height = Math.Max(adornedElement.ActualHeight + 2, 18)
            };

            _child = grid;

            WaitIndicator waitIndicator = new WaitIndicator { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center, Height = 18, Width = 18 };
            _child.Children.Add(waitIndicator);

            // AddVisualChild, VisualChildrenCount and GetVisualChild together make the grid render
            // as the only child.
            AddVisualChild(_child);
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return _child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _child.Measure(constraint);
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Each arrange resizes the grid to the element's current size, replacing the
            // constructor's size, so a 10×10 element gets a 10×10 grid.
            _child.Width = _adornedElement.ActualWidth;
            _child.Height = _adornedElement.ActualHeight;
            _child.Arrange(new Rect(new Point(0, 0), finalSize));
            return new Size(_child.ActualWidth, _child.ActualHeight);
        }
    }
}
