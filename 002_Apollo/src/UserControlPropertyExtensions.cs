using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Apollo.User_Controls;
using Apollo.Windows.Main;
using Apollo.Annotations;

namespace Apollo
{
#pragma warning disable SA1201 // Elements should appear in the correct order
    /// <summary>
    /// Attached IsLoading property. Setting it to true lays a LoadingAdorner over the element, and
    /// setting it to false removes it.
    /// </summary>
    public static class UserControlPropertyExtensions
    {
        public static readonly DependencyProperty IsLoadingProperty;

        static UserControlPropertyExtensions()
        {
            IsLoadingProperty = DependencyProperty.RegisterAttached("IsLoading", typeof(bool), typeof(UserControlPropertyExtensions), new FrameworkPropertyMetadata(PropertyChanged));
            DependencyProperty.RegisterAttached("LoaderGrid", typeof(Grid), typeof(UserControlPropertyExtensions), new PropertyMetadata(default(Grid)));
        }

        public static bool GetIsLoading(UIElement element)
        {
            return (bool)element.GetValue(IsLoadingProperty);
        }

        public static void SetIsLoading(UIElement element, bool value)
        {
            element.SetValue(IsLoadingProperty, value);
        }

        private static void PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue == e.NewValue)
            {
                return;
            }

            // Only FrameworkElements get an adorner; for other elements the value is stored and
            // nothing is shown.
            if (!(d is FrameworkElement fw))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                SetToLoading(fw);
            }
            else
            {
                // Removal is queued at ContextIdle, so the indicator stays until higher-priority
                // work has run. Showing, by contrast, happens at once.
                fw.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new System.Action(() => { SetToNormal(fw); }));
            }
        }

        /// <summary>
        /// Existing loading adorners are removed first so an element carries at most one. With no
        /// layer, nothing is shown.
        /// </summary>
        private static void SetToLoading([NotNull] FrameworkElement d)
        {
            ClearAdorners(d);
            var layer = GetLayer(d);
            if (layer == null)
            {
                return;
            }

            var loadingAdorner = new LoadingAdorner(d);

            layer.Add(loadingAdorner);
        }

        /// <summary>
        /// Falls back to the main window's MainAdorner layer when the element has no adorner layer
        /// above it. Returns null when neither is available.
        /// </summary>
        private static AdornerLayer GetLayer(Visual d)
        {
            var layer = AdornerLayer.GetAdornerLayer(d);
            if (layer == null)
            {
                var window = App.GetMainWindow();
                if (window == null)
                {
                    return null;
                }

                var mainAdorner = window.MainAdorner;
                if (mainAdorner == null)
                {
                    return null;
                }

                layer = mainAdorner.AdornerLayer;
            }

            return layer;
        }

        /// <summary>
        /// Removes only LoadingAdorner instances and leaves other adorners in place. GetAdorners
        /// returns an array, so removing during the loop is allowed.
        /// </summary>
        private static void ClearAdorners([NotNull] UIElement d)
        {
            var layer = GetLayer(d);
            if (layer?.GetAdorners(d) == null)
            {
                return;
            }

            var adorners = layer.GetAdorners(d);
            if (adorners == null)
            {
                return;
            }

            foreach (var adorner in adorners)
            {
                if (adorner is LoadingAdorner)
                {
                    layer.Remove(adorner);
                }
            }
        }

        private static void SetToNormal(UIElement d)
        {
            ClearAdorners(d);
        }
    }
#pragma warning restore SA1201 // Elements should appear in the correct order
}
