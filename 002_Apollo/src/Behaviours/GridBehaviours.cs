/*
 * Attaches Alt-click copying to a DataGrid or ListView through the ClipboardCopyBehaviour attached
 * property. OnChanged subscribes Dg_MouseLeftButtonUp to the element's MouseLeftButtonUp whenever
 * the property value changes, whatever the new value is. On release with Alt held, the handler
 * copies text to the clipboard: the current cell's TextBlock text for a grid, or the selected
 * value's string for a list. It then calls ShowTip, which shows one shared "Copied" tooltip at the
 * mouse for about a second. A clipboard failure ends the click without showing the tip.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Apollo.Behaviours
{
    public static class GridBehaviours
    {
        /// <summary>
        /// A single tooltip instance is shared by every grid and list that uses this behaviour, so
        /// a new copy reuses the tip that may already be showing.
        /// </summary>
        private static readonly ToolTip _toolTip = new ToolTip
                                                   {
                                                       Content = "Copied",
                                                       IsOpen = false,
                                                       Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint
                                                   };
        // register the dependency property
        public static DependencyProperty ClipboardCopyBehaviourProperty =
            DependencyProperty.RegisterAttached("ClipboardCopyBehaviour", typeof(string), typeof(GridBehaviours),
                                                new PropertyMetadata("False", OnChanged));

        /// <summary>
        /// This is the stamp of the latest ShowTip call. A delayed close compares against it to
        /// tell whether a newer call has taken over the tooltip.
        /// </summary>
        private static volatile int _last = 0;

        // getter and setter for the property
        public static string GetClipboardCopyBehaviour(DependencyObject src)
        {
            return src.GetValue(ClipboardCopyBehaviourProperty) as string;
        }

        public static void SetClipboardCopyBehaviour(DependencyObject src, object value)
        {
            src.SetValue(ClipboardCopyBehaviourProperty, value);
        }

        // change handler
        public static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only DataGrid and ListView get the handler; any other element type is left
            // untouched.
            if (d is DataGrid)
            {
                ((DataGrid) d).MouseLeftButtonUp += Dg_MouseLeftButtonUp;
            }

            if (d is ListView)
            {
                ((ListView) d).MouseLeftButtonUp += Dg_MouseLeftButtonUp;
            }
        }

        private static async void Dg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Without Alt held, the click passes through with no copy.
            if (Keyboard.IsKeyDown(Key.LeftAlt) ||
                Keyboard.IsKeyDown(Key.RightAlt))
            {
                if (sender is DataGrid dataGrid)
                {
                    if (dataGrid.CurrentItem == null) return;
                    // A null CurrentColumn gives null content, which fails the TextBlock test
                    // below. So only columns whose cell content is a TextBlock are copied.
                    var cellContent = dataGrid.CurrentColumn?.GetCellContent(dataGrid.CurrentItem);

                    if (cellContent is TextBlock activeCell)
                    {
                        try
                        {
                            // Clipboard.SetText throws an ExternalException, for example when
                            // another process holds the clipboard. Returning in the catch skips
                            // the tooltip, so "Copied" only appears after a successful copy.
                            Clipboard.SetText(activeCell.Text);
                        }
                        catch (ExternalException)
                        {
                            return;
                        }
                        await ShowTip();
                    }
                }

                if (sender is ListView listView)
                {
                    // SelectedValue is turned into text with ToString. With no selection it is
                    // null, and nothing is copied.
                    var selectedValue = listView.SelectedValue?.ToString();
                    if (selectedValue != null)
                    {
                        try
                        {
                            Clipboard.SetText(selectedValue);
                        }
                        catch (ExternalException)
                        {
                            return;
                        }
                        await ShowTip();
                    }
                }
            }
        }

        static async Task ShowTip()
        {
            // An open tip is closed and reopened after 100 ms, so a second copy shows it afresh at
            // the current mouse point.
            if (_toolTip.IsOpen)
            {
                _toolTip.IsOpen = false;
                await Task.Delay(100);
            }

            // For example, a call stamped at second 42 closes the tip after its 1000 ms wait only
            // if _last is still 42. If a newer call has written a different second, the tip stays
            // open for that call to close.
            var curr = _last = DateTime.Now.Second;
            _toolTip.IsOpen = true;
            await Task.Delay(1000);
            if (_last == curr)
            {
                _toolTip.IsOpen = false;
            }
        }
    }
}
