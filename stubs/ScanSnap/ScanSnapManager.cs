// Stand-in for the ScanSnap document scanner link (ScanSnapManager), which NuGet does not serve.
// Only what 002_Apollo calls (the member sheet's receipt image dialogs): the constructor, the
// ImageScanned event with the paths of the scanned images, and Dispose. The scanner software is
// expected to save each scan as an image file in the folder ScanSnapManager.Folder (ScanSnap under
// the temporary folder); every image file that appears there while the manager lives is reported
// once it can be read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Apollo.Helpers
{
    public class ImageScannedEventArgs : EventArgs
    {
        public ImageScannedEventArgs(IEnumerable<string> imagePaths)
        {
            ImagePaths = imagePaths;
        }

        public IEnumerable<string> ImagePaths { get; }
    }

    public sealed class ScanSnapManager : IDisposable
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "ScanSnap");

        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".tif", ".tiff", ".pdf" };

        private readonly FileSystemWatcher _watcher;

        public ScanSnapManager()
        {
            Directory.CreateDirectory(Folder);
            _watcher = new FileSystemWatcher(Folder);
            _watcher.Created += (s, e) => OnFileArrived(e.FullPath);
            _watcher.Renamed += (s, e) => OnFileArrived(e.FullPath);
            _watcher.EnableRaisingEvents = true;
        }

        /// <summary>Raised, on a worker thread, for each image the scanner saves.</summary>
        public event EventHandler<ImageScannedEventArgs> ImageScanned;

        public void Dispose()
        {
            _watcher.EnableRaisingEvents = false;
            _watcher.Dispose();
        }

        private void OnFileArrived(string path)
        {
            if (Array.IndexOf(ImageExtensions, Path.GetExtension(path).ToLowerInvariant()) < 0) return;

            // The scanner may still be writing the file: wait (up to 10 s) until it can be opened
            // alone.
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    using (File.Open(path, FileMode.Open, FileAccess.Read, FileShare.None)) break;
                }
                catch (IOException)
                {
                    Thread.Sleep(100);
                }
            }

            if (File.Exists(path))
                ImageScanned?.Invoke(this, new ImageScannedEventArgs(new[] { path }));
        }
    }
}
