/*
 * Manages a content page's images, using the sheet's DataContext as the page model. RefreshData
 * must run before either button handler, because it captures that model; it then loads the page's
 * images and hooks each for edit tracking. Adding creates an image on the service before appending
 * it, and removing deletes it on the service unless its Id is 0.
 */
using Apollo.NavigationBases;
using System;
using System.Collections.Generic;
using System.Linq;
using ApolloServiceProxy;
using Apollo.Observables;

using System.Windows;
using System.Windows.Controls;
using Models;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Apollo.Windows.Main.Screens.ContentPage.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for ContentPageImagesSection.xaml
    /// </summary>
    public partial class ContentPageImagesSection : Sheet
    {
        #region Lets
        /// <summary>
        /// Set only by RefreshData; the click and change handlers read it, so they rely on a prior
        /// refresh.
        /// </summary>
        private ContentPagePageModel _parentModel;
        #endregion
        public ContentPageImagesSection()
        {
            InitializeComponent();
        }

        public async void RefreshData()
        {
            _parentModel = (ContentPagePageModel)DataContext;

            var result = await ApolloServiceProxy.ContentPageImage.GetList(_parentModel.ContentPage.Id);
            // On a failed load, the current image list and its subscriptions are left as they
            // were.
            if (!result.IsSuccessStatusCode)
                return;

            _parentModel.ContentPageImages = new ObservableCollection<ObservableContentPageImage>(result.Result.Select(x=> new ObservableContentPageImage(x)));
            foreach (var pageImage in _parentModel.ContentPageImages)
            {
                pageImage.PropertyChanged += PageImage_PropertyChanged;
            }
        }

        /// <summary>
        /// Only edits to VisualId, Title or Alt stamp the image's UpdatedDateTime and its page's
        /// CreatedDateTime, which marks the page changed and is taken back when the page model
        /// saves; other property changes are ignored.
        /// </summary>
        private void PageImage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("VisualId") || e.PropertyName.Equals("Title") || e.PropertyName.Equals("Alt"))
            {
                var updatedPageImage = ((ObservableContentPageImage)sender);
                // The chained assignment writes the same DateTime.Now to both the image and its
                // page.
                updatedPageImage.UpdatedDateTime = _parentModel.ContentPage.CreatedDateTime = DateTime.Now;
            }
        }

        private async void AddNewImage_OnClick(object sender, RoutedEventArgs e)
        {
            // The image is created on the service with only its page id, and the service's
            // returned record is what gets shown.
            var result = await ApolloServiceProxy.ContentPageImage.Create(new Models.ContentPageImage { ContentPageId = _parentModel.ContentPage.Id });
            if (result.IsSuccessStatusCode)
            {
                var pageImage = new ObservableContentPageImage(result.Result);
                pageImage.PropertyChanged += PageImage_PropertyChanged;

                // The collection may still be null if no refresh has succeeded, so it is created
                // on the first add.
                if (_parentModel.ContentPageImages == null)
                    _parentModel.ContentPageImages = new ObservableCollection<ObservableContentPageImage>();

                _parentModel.ContentPageImages.Add(pageImage);
            }
            else
            {
                // A failed create shows a generic translated alert whose close callback does
                // nothing, and nothing is added.
                AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Error"), LocalizationService.Globalization.Translate("AnErrorOccurred"), LocalizationService.Globalization.Translate("Close"), q => { });
            }
        }

        private async void Remove_OnClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            var pageImage = (ObservableContentPageImage)button.DataContext;

            // An image with Id 0 is removed locally only, with no service call.
            if(pageImage.Id == 0)
            {
                _parentModel.ContentPageImages.Remove(pageImage);
                return;
            }

            var result = await ApolloServiceProxy.ContentPageImage.Delete(pageImage.Id);
            if (result.IsSuccessStatusCode)
            {
                // The entry is dropped only after the service confirms the delete, so a failed
                // delete leaves it listed.
                _parentModel.ContentPageImages.Remove(pageImage);
            }
            else
            {
                AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Error"), LocalizationService.Globalization.Translate("AnErrorOccurred"), LocalizationService.Globalization.Translate("Close"), q => { });
            }
        }
    }
}
