using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Apollo.User_Controls
{
    /// <summary>
    /// A horizontal scroll bar placed outside a scroll viewer that hides its own; the two keep the
    /// same horizontal offset.
    /// </summary>
    public class ScrollViewerBoundScrollBar : ScrollBar
    {
        private ScrollViewer _boundScrollViewer;

        public ScrollViewerBoundScrollBar()
        {
            Orientation = Orientation.Horizontal;
            // Dragging the bar scrolls the viewer. This does nothing while no viewer is bound.
            ValueChanged += (s, e) => _boundScrollViewer?.ScrollToHorizontalOffset(Value);
        }

        public ScrollViewer BoundScrollViewer
        {
            get => _boundScrollViewer;
            set
            {
                // Unhooks the previous viewer so its scrolling no longer drives this bar.
                if (_boundScrollViewer != null) _boundScrollViewer.ScrollChanged -= OnScrollChanged;
                _boundScrollViewer = value;
                if (_boundScrollViewer != null) _boundScrollViewer.ScrollChanged += OnScrollChanged;
            }
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Maximum is the scrollable width, not the full extent, so Value spans the same range
            // as HorizontalOffset. For example, extent 1000 and viewport 300 give Maximum 700.
            // Setting Value here raises ValueChanged, which scrolls the viewer to the offset it
            // already has.
            Maximum = _boundScrollViewer.ScrollableWidth;
            ViewportSize = _boundScrollViewer.ViewportWidth;
            LargeChange = _boundScrollViewer.ViewportWidth;
            Value = _boundScrollViewer.HorizontalOffset;
        }
    }
}
