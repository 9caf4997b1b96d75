/*
 * Makes a TextBlock, or a TextBlock inside a DataGridCell, copy its text to the clipboard on
 * Ctrl+Alt+click through the Copyable attached property. OnChanged routes cells to OnGridCellClick
 * and text blocks to OnPreviewClick. Both pass the clicked TextBlock to OnTextBlockClick, which
 * checks the modifier keys, copies the text and awaits ShowTipAsync. ShowTipAsync shows a shared
 * translated "Copied" tooltip for about a second. It uses the volatile _last field as a stamp, so
 * only the newest call closes the tip.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LocalizationService;

namespace Apollo.Behaviours
{
    public static class TextBlockBehaviours
    {
        /// <summary>
        /// The tooltip text is translated once, when the class is first used, not on each copy.
        /// </summary>
        private static readonly ToolTip Tip = new ToolTip
                                              {
                                                  Content = Globalization.Translate("Copied"),
                                                  Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint,
                                                  IsOpen = false
                                              };

        private static volatile int _last = 0;

        public static DependencyProperty CopyableProperty =
            DependencyProperty.RegisterAttached("Copyable", typeof(string), typeof(TextBlockBehaviours),
                                                new PropertyMetadata("False", OnChanged));

        public static string GetCopyable(DependencyObject src)
        {
            return src.GetValue(CopyableProperty) as string;
        }

        public static void SetCopyable(DependencyObject src, object value)
        {
            src.SetValue(CopyableProperty, value);
        }

        public static void OnChanged(DependencyObject src, DependencyPropertyChangedEventArgs args)
        {

            switch (src)
            {
                // Cells subscribe to the bubbling MouseLeftButtonUp, and text blocks to the
                // tunnelling preview event. Any other element type gets no handler.
                case DataGridCell _:
                    ((DataGridCell) src).MouseLeftButtonUp += OnGridCellClick;
                    break;
                case TextBlock block:
                    block.PreviewMouseLeftButtonUp += OnPreviewClick;
                    break;
                default:
                    return;
            }
        }

        private static async void OnGridCellClick(object sender, MouseButtonEventArgs e)
        {
            // In a cell, the sender is the DataGridCell. The TextBlock that was actually clicked
            // is e.OriginalSource, and clicks on anything other than a TextBlock are ignored.
            var textBlock = e.OriginalSource as TextBlock;
            if (textBlock != null)
            {
                await OnTextBlockClick(textBlock);
            }
        }

        private static async void OnPreviewClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            var textBlock = sender as TextBlock;
            if (textBlock != null)
            {
                await OnTextBlockClick(textBlock);
            }
        }



        private static async Task OnTextBlockClick(TextBlock textBlock)
        {
            // Both a Ctrl key and an Alt key must be down, so plain clicks keep their normal
            // behaviour.
            if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
            {
                if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                {
                    try
                    {
                        Clipboard.SetText(textBlock.Text);
                    }
                    catch (ExternalException)
                    {
                        // If the clipboard cannot be set, the method returns here and no tooltip
                        // is shown.
                        return;
                    }
                    await ShowTipAsync();
                }
            }
        }

        private static async Task ShowTipAsync()
        {
            if (Tip.IsOpen)
            {
                Tip.IsOpen = false;
                await Task.Delay(100);
            }

            Tip.IsOpen = true;
            // The stamp is the current millisecond. For example, a call stamped 350 closes the tip
            // after its 1000 ms wait only if no later call has stored a different millisecond in
            // _last.
            var curr = _last = DateTime.Now.Millisecond;
            await Task.Delay(1000);
            if (curr == _last)
            {
                Tip.IsOpen = false;
            }
        }
    }
}
