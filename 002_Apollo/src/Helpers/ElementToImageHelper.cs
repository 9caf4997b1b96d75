/*
 * Captures a laid-out WPF element as a PNG, BMP or JPEG file and can also copy the same image to
 * the clipboard. Each public method picks an encoder, appends the matching extension to the given
 * name and hands off to SaveUsingEncoder, which renders the element and writes the file.
 */
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Apollo.Helpers
{
    public static class ElementToImageHelper
    {
        public static void SaveToPng(FrameworkElement visual, string fileName, bool copyToClipboard = false)
        {
            var encoder = new PngBitmapEncoder();
            var fn = fileName + ".png";
            SaveUsingEncoder(visual, fn, encoder, copyToClipboard);
        }

        public static void SaveToBmp(FrameworkElement visual, string fileName, bool copyToClipboard = false)
        {
            var encoder = new BmpBitmapEncoder();
            var fn = fileName + ".bmp";
            SaveUsingEncoder(visual, fn, encoder, copyToClipboard);
        }

        public static void SaveToJpg(FrameworkElement visual, string fileName, bool copyToClipboard = false)
        {
            var encoder = new JpegBitmapEncoder();
            var fn = fileName + ".jpg";
            SaveUsingEncoder(visual, fn, encoder, copyToClipboard);
        }

        /// <summary>
        /// The bitmap's size is the element's ActualWidth and ActualHeight truncated to whole
        /// pixels at 96 DPI: a width of 300.8 gives 300 pixels. The element must therefore already
        /// be measured and arranged. File.Create overwrites any existing file of that name.
        /// </summary>
        static void SaveUsingEncoder(FrameworkElement visual, string fileName, BitmapEncoder encoder, bool copyToClipboard = false)
        {
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)visual.ActualWidth, (int)visual.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            bitmap.Render(visual);
            BitmapFrame frame = BitmapFrame.Create(bitmap);
            encoder.Frames.Add(frame);

            using (var stream = File.Create(fileName))
            {
                encoder.Save(stream);
            }

            if (copyToClipboard)
            {
                Clipboard.SetImage(bitmap);
            }
        }
    }
}
