/*
 * Builds a dashed ellipse as the control's content and spins it with a rotation animation started
 * in the constructor, one full turn per second, repeated forever.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Apollo.User_Controls
{
    /// <summary>
    /// A busy indicator: an open ring that turns for as long as it is shown.
    /// </summary>
    public class WaitIndicator : UserControl
    {
        public WaitIndicator()
        {
            var rotation = new RotateTransform();
            // Dashes of 12 and gaps of 4, in stroke-thickness units, make the turning visible; the
            // 0.5,0.5 origin spins the ring about its centre, not its top-left corner.
            Content = new Ellipse
            {
                Stroke = Brushes.SteelBlue,
                StrokeThickness = 2,
                StrokeDashArray = new DoubleCollection { 12, 4 },
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = rotation
            };
            rotation.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever });
        }
    }
}
