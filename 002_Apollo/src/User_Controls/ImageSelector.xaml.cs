/*
 * A WPF control that shows a 50x50 thumbnail for an integer visual id fetched through
 * ApolloServiceProxy.Content, and lets the user upload a new image, remove the current one, or
 * open a larger preview to save or copy it. Changing any of its three dependency properties runs
 * one static callback. That callback bumps a version counter, applies button visibility and loads
 * the thumbnail through Function.Waiter. Thumbnails go into a static cache shared by every
 * instance. Assigning VisualId from code raises VisualIdChanged, a successful upload raises
 * NewVisualLoaded, and deleting raises VisualRemoved before the id is cleared.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Apollo.Helpers;
using Apollo.Windows;
using LocalizationService;
using Microsoft.Win32;



namespace Apollo.User_Controls
{
    public partial class ImageSelector : UserControl
    {
        /// <summary>
        /// Incremented on every property change. A load captures it and drops its result if it
        /// changed during the network await. For example, with id 5 then 7 set quickly, the load
        /// for 5 captures 1 while the counter is already 2, so it returns without touching
        /// ImageBox.
        /// </summary>
        private volatile int _version;

        /// <summary>
        /// Defaults to null, meaning no image. All three properties share PropertyChangedCallback,
        /// so changing any of them reloads the thumbnail.
        /// </summary>
        public static readonly DependencyProperty VisualIdProperty =
            DependencyProperty.Register("VisualId", typeof(int?), typeof(ImageSelector), new PropertyMetadata(null, PropertyChangedCallback));

        /// <summary>
        /// Defaults to true. The callback hides the delete button when this is false, and shows it
        /// after a successful load only when it is true.
        /// </summary>
        public static readonly DependencyProperty DeleteButtonIsVisibleProperty =
            DependencyProperty.Register("DeleteButtonIsVisible", typeof(bool?), typeof(ImageSelector), new PropertyMetadata(true, PropertyChangedCallback));

        /// <summary>
        /// Defaults to true. A false value makes the callback hide the browse button.
        /// </summary>
        public static readonly DependencyProperty BrowseButtonIsVisibleProperty =
            DependencyProperty.Register("BrowseButtonIsVisible", typeof(bool?), typeof(ImageSelector), new PropertyMetadata(true, PropertyChangedCallback));

        public ImageSelector()
        {
            InitializeComponent();
            MouseEnter += OnMouseEnterHandler;
            MouseLeave += OnMouseLeaveHandler;

        }

        /// <summary>
        /// Plays the leave animation only while an image is shown.
        /// </summary>
        private void OnMouseLeaveHandler(object sender, MouseEventArgs e)
        {
            if(!VisualId.HasValue) return;
            if (Resources["LeaveStoryboard"] is Storyboard s)
                s.Begin();
        }

        /// <summary>
        /// With no image, the browse overlay's ScaleX is set straight to 1 so it appears in full
        /// without animating.
        /// </summary>
        private void OnMouseEnterHandler(object sender, MouseEventArgs e)
        {
            if (!VisualId.HasValue)
            {
                BrowseTranslate.ScaleX = 1;
                return;
            }

            if (Resources["HoverStoryboard"] is Storyboard s)
                s.Begin();
        }

        /// <summary>
        /// The setter runs only for assignments made in code. Bindings and SetValue bypass it, so
        /// VisualIdChanged and the ScaleX update happen only through this path.
        /// </summary>
        public int? VisualId
        {
            get => (int?) GetValue(VisualIdProperty);
            
            set
            {
                // ScaleX 0 collapses the browse overlay horizontally when an id is present.
                BrowseTranslate.ScaleX = value.HasValue ? 0 : 1;
                // The old id is read before SetValue so the event args carry the previous value.
                var oldId = VisualId;
                SetValue(VisualIdProperty, value);
                OnVisualIdChanged(new VisualIdChangedArgs(oldId, value, DataContext));
            }

        }

        public bool? DeleteButtonIsVisible
        {
            get => (bool?)GetValue(DeleteButtonIsVisibleProperty);

            set => SetValue(DeleteButtonIsVisibleProperty, value);
                
        }

        public bool? BrowseButtonIsVisible
        {
            get => (bool?)GetValue(BrowseButtonIsVisibleProperty);

            set => SetValue(BrowseButtonIsVisibleProperty, value);

        }

        /// <summary>
        /// Keyed by visual id and holding 50x50 image bytes. Once Count exceeds 50, one entry taken
        /// from Keys.First() is removed before each add, so the cache stays near 51 entries.
        /// Dictionary key order is not insertion order.
        /// </summary>
        private static readonly ConcurrentDictionary<int, byte[]> ThumbnailCache = new ConcurrentDictionary<int, byte[]>();

        private static async void PropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var sender = (ImageSelector)dependencyObject;
            

            
            

            // Incremented before anything else so any load already in flight sees a mismatch.
            sender._version++;

            if (sender.BrowseButtonIsVisible != null)
                if (sender.BrowseButtonIsVisible.Value == false)
                    sender.BrowseButton.Visibility = Visibility.Hidden;
            
            if (sender.DeleteButtonIsVisible != null)
                if (sender.DeleteButtonIsVisible.Value == false)
                    sender.DeleteButton.Visibility = Visibility.Hidden;




            // Browse is collapsed by default and restored below only when there is no id.
            sender.BrowseTranslate.ScaleX = 0;
            

            // With no id there is nothing to fetch: show browse, hide delete, clear the image.
            if (!sender.VisualId.HasValue)
            {
                sender.BrowseTranslate.ScaleX = 1;
                
                sender.DeleteButton.Visibility = Visibility.Hidden;
                sender.ImageBox.Source = null;
                return;
            }
           
            await Function.Waiter(async () =>
            {
                int version = sender._version;

                // Re-read inside the lambda because the id may have been cleared since the
                // callback started.
                if (!sender.VisualId.HasValue)
                {
                    sender.DeleteButton.Visibility = Visibility.Hidden;
                    sender.ImageBox.Source = null;
                    return false;
                }

                
                var visualId = sender.VisualId.Value;

                // A cache hit skips the network call and, with it, the stale-version check.
                if (!ThumbnailCache.TryGetValue(visualId, out var bytes))
                {
                    var result = await ApolloServiceProxy.Content.GetBytes(visualId, width: 50, height: 50);

                    // A newer property change happened while waiting, so this result is discarded.
                    if (version != sender._version)
                        return false;

                    // On a failed fetch the image is cleared and delete hidden. The method returns
                    // false, and nothing is cached.
                    if (!result.IsSuccessStatusCode)
                    {
                        sender.DeleteButton.Visibility = Visibility.Hidden;
                        sender.ImageBox.Source = null;
                        return false;

                    }

                    bytes = result.Result;
                    if (ThumbnailCache.Count > 50)
                        ThumbnailCache.TryRemove(ThumbnailCache.Keys.First(), out _);

                    ThumbnailCache.TryAdd(visualId, bytes);
                }

                var imageStream = new MemoryStream(bytes);
                imageStream.Seek(0, SeekOrigin.Begin);

                var src = new BitmapImage();
                src.BeginInit();
                src.StreamSource = imageStream;
                src.EndInit();


                
                sender.ImageBox.Source = src;

                // Delete appears only after an image has been displayed and DeleteButtonIsVisible
                // is true.
                if (sender.DeleteButtonIsVisible!= null)
                    if (sender.DeleteButtonIsVisible.Value)
                        sender.DeleteButton.Visibility = Visibility.Visible;
                

                return true;
            }, sender.Container);


        }

        public event EventHandler<VisualIdChangedArgs> VisualIdChanged;
        public event EventHandler<EventArgs> NewVisualLoaded;

        public event EventHandler<EventArgs> VisualRemoved;



        /// <summary>
        /// Returns without uploading if the dialog is cancelled.
        /// </summary>
        private async void ButtonBrowse_OnClick(object sender, RoutedEventArgs e)
        {

            var openFileDialog = new OpenFileDialog
            {
                Filter = "Image Files|*.jpeg;*.png;*.jpg;"
            };

            if (openFileDialog.ShowDialog() != true) return;

            var filename = openFileDialog.FileName;

            await Upload(filename);



        }

        /// <summary>
        /// On success, VisualId is set through the CLR setter, which raises VisualIdChanged and
        /// triggers the thumbnail load. NewVisualLoaded is raised afterwards. On failure an alert
        /// is shown and VisualId is left unchanged.
        /// </summary>
        public async Task Upload(string filename)
        {
            var uploadResult = await Function.Waiter(() => ApolloServiceProxy.Content.Upload(filename), Container);

            if (uploadResult.IsSuccessStatusCode)
            {

                VisualId = uploadResult.Result;
                OnNewVisualLoaded(EventArgs.Empty);
                return;
            }

            Windows.Main.AlertManager.ShowAlert(-1, Globalization.Translate("Warning"),
                Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("TryAgainLater"),
                Globalization.Translate("Ok"), p => { }, true, null);


        }



        /// <summary>
        /// Downloads the bytes without width or height arguments and re-encodes them as PNG,
        /// whatever extension the path has. File.Create replaces any existing file. A failed
        /// download writes nothing and reports nothing.
        /// </summary>
        private async Task SaveToFile(string path, bool copyToClipboard)
        {
            if (!VisualId.HasValue) return;

            var result = await ApolloServiceProxy.Content.GetBytes(VisualId.Value);

            
            if (result.IsSuccessStatusCode)
            {
                var imageStream = new MemoryStream(result.Result);
                imageStream.Seek(0, SeekOrigin.Begin);

                var src = new BitmapImage();
                src.BeginInit();
                src.StreamSource = imageStream;
                src.EndInit();

                var encoder = new PngBitmapEncoder();
                var frame = BitmapFrame.Create(src);

                encoder.Frames.Add(frame);

                using (var stream = File.Create(path))
                    encoder.Save(stream);

                if (copyToClipboard)
                    Clipboard.SetImage(src);
             
                
                
            }


         



        }

        /// <summary>
        /// Opens a preview alert holding a 400x400 Image, which is filled with a 500x500 fetch once
        /// the grid loads. The alert's actions save to a chosen file, copy to the clipboard, or
        /// close.
        /// </summary>
        private void ImageBrowse_OnClick(object sender, RoutedEventArgs e)
        {
            async Task ButtonSaveClick(AlertControl alertControl)
            {
                var saveFileDialog = new SaveFileDialog
                {
                    FileName = $"Image-{VisualId}",
                    DefaultExt = ".png",
                    Filter = "Image Files|*.jpeg;*.png;*.jpg;"
                };

                // Show save file dialog box
                var result = saveFileDialog.ShowDialog();

                // ShowDialog returns null or false when the user cancels, so only an explicit true
                // saves.
                if (result.HasValue && result.Value)
                {
                    await SaveToFile(saveFileDialog.FileName, false);

                }


            }

            

            // Builds a file name from "Image-" plus the current DateTime, passed through
            // InvalidCharacterHelper.Replace, in the current directory. The image is written to
            // that file and also copied to the clipboard.
            async Task ButtonSaveClipbaordClick(AlertControl alertControl)
            {
                var path = System.IO.Directory.GetCurrentDirectory() + "\\" + InvalidCharacterHelper.Replace($"Image-{DateTime.Now}");
                await SaveToFile(path, true);
                
            }

            // Nothing to preview unless an id is set and the thumbnail actually loaded.
            if (!VisualId.HasValue || ImageBox.Source == null) return;

            var grid = new Grid
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                MinHeight = 400,
            };

            var image = new Image() {Height = 400, Width = 400};

            async Task<bool> AddImage()
            {
                // Checked again because the id can be cleared between opening the preview and the
                // grid loading.
                if (!VisualId.HasValue) return false;
              


                var result = await ApolloServiceProxy.Content.GetBytes(VisualId.Value, width: 500, height: 500);

                

                // On failure the grid's contents, including the image, are replaced by a
                // translated error label.
                if (!result.IsSuccessStatusCode)
                {
                    grid.Children.Clear();
                    grid.Children.Add(new Label
                    {
                        Content = Globalization.Translate("AnErrorOccurred") + " " +
                                  Globalization.Translate("TryAgainLater")
                    });
                    
                    return false;
                }

                var imageStream = new MemoryStream(result.Result);
                imageStream.Seek(0, SeekOrigin.Begin);

                var src = new BitmapImage();
                src.BeginInit();
                src.StreamSource = imageStream;
                src.EndInit();

                image.Source = src;


                return true;
            }

            var actions = new List<AlertAction>()
            {
                new AlertAction(Globalization.Translate("CopyToClipBoard"),ButtonSaveClipbaordClick),
                new AlertAction(Globalization.Translate("SaveImage"),ButtonSaveClick),
                new AlertAction(Globalization.Translate("Close"),a=>{})
            };

            
            grid.Children.Add(image);
            // The larger fetch waits until the grid is in the visual tree, then runs through
            // Function.Waiter with the grid as its target.
            grid.Loaded += async (o, args) =>
            {
                await Function.Waiter(AddImage, grid); 
            };
            
            Windows.Main.AlertManager.ShowAlert(112, Globalization.Translate("Preview"), grid, actions, 500, null);
        }

        /// <summary>
        /// VisualRemoved is raised with the current id before clearing it, so handlers still see
        /// which visual was removed. Setting null then raises VisualIdChanged, and the callback
        /// hides delete and clears the image.
        /// </summary>
        private void DeleteVisualId_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OnVisualRemoved(new VisualIdChangedArgs(VisualId, null,DataContext));
            VisualId = null;
        }

        /// <summary>
        /// Raised from the VisualId setter with old id, new id and the DataContext.
        /// </summary>
        protected virtual void OnVisualIdChanged(VisualIdChangedArgs e)
        {
            VisualIdChanged?.Invoke(this, e);
        }

        protected virtual void OnNewVisualLoaded(EventArgs e)
        {
            NewVisualLoaded?.Invoke(this, e);
        }

        protected virtual void OnVisualRemoved(VisualIdChangedArgs e)
        {
            VisualRemoved?.Invoke(this, e);
        }


        
    }

    /// <summary>
    /// Carries the id before and after a change. ContainerObject is the control's DataContext at
    /// that moment, so a handler can tell which bound item the change belongs to.
    /// </summary>
    public class VisualIdChangedArgs : EventArgs
    {
        public VisualIdChangedArgs(int? oldId, int? newId, object containerObject)
        {
            OldId = oldId;
            NewId = newId;
            ContainerObject = containerObject;
        }

        public object ContainerObject { get; }
        public int? OldId { get; }
        public int? NewId { get; }
    }
}
