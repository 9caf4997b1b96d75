/*
 * Manages the image list of a gift held on the parent GiftPageModel, keeping it in step with the
 * server through the GiftImage proxy. RefreshData loads the list and sets the parent model that
 * the click handlers need, so it must run before them. Adding creates the record on the server
 * first and shows only what came back, while removing deletes on the server before dropping the
 * local entry. Each image is watched so that edits to its visual or title stamp a modification
 * time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Apollo.Observables;
using LocalizationService;
using Models;

using ApolloServiceProxy;

namespace Apollo.Windows.Main.Screens.Gifts.Sheets.Sections
{ 
    public partial class GiftImagesSection : Apollo.NavigationBases.Sheet
    {
        private GiftPageModel _parentModel;
        
        public GiftImagesSection()
        {
            this.InitializeComponent();
        }

        public async void RefreshData()
        {
            _parentModel = (GiftPageModel)DataContext;

            ApiResult<IEnumerable<Models.GiftImage>> resultGetList = await ApolloServiceProxy.GiftImage.GetList(_parentModel.Gift.Id);
            // On failure the previous list, possibly null, stays in place.
            if (!resultGetList.IsSuccessStatusCode) return;

            _parentModel.GiftImages = new ObservableCollection<ObservableGiftImage>(resultGetList.Result.Select(x => new ObservableGiftImage(x)));
            foreach (ObservableGiftImage pageImage in _parentModel.GiftImages)
            {
                pageImage.PropertyChanged += PageImage_PropertyChanged;
            }
        }

        private void PageImage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(ObservableGiftImage.VisualId)) || e.PropertyName.Equals(nameof(ObservableGiftImage.Title)))
            {
                ObservableGiftImage image = (ObservableGiftImage)sender;
                // Image and gift receive the same timestamp from a single DateTime.Now read.
                _parentModel.Gift.UpdatedDateTime = image.UpdatedDateTime=DateTime.Now;
            }
        }

        private async void AddNewImage_OnClick(object sender, RoutedEventArgs e)
        {
            #region Gift Image

            var giftImage = new Models.GiftImage()
            {
                GiftId = _parentModel.Gift.Id
            };
            ApiResult<Models.GiftImage> resultGiftImageCreate = await ApolloServiceProxy.GiftImage.Create(giftImage);
            // On failure nothing is added locally, so the list never shows an image the server did
            // not create.
            if (!resultGiftImageCreate.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(-1, Globalization.Translate("Error"),
                    Globalization.Translate("AnErrorOccurred"), Globalization.Translate("Close"), q => { });
                return;
            }

            var pageImage = new ObservableGiftImage(resultGiftImageCreate.Result);
            // Subscribing here matches what RefreshData does, so new images stamp modification
            // times too.
            pageImage.PropertyChanged += PageImage_PropertyChanged;

            // The collection can still be null when the earlier load failed.
            if (_parentModel.GiftImages == null)
            {
                _parentModel.GiftImages = new ObservableCollection<ObservableGiftImage>();
            }
            _parentModel.GiftImages.Add(pageImage);

            #endregion
       }

        private async void Remove_OnClick(object sender, RoutedEventArgs e)
        {
            var button = (Button) sender;
            var pageImage = (ObservableGiftImage) button.DataContext;

            // An Id of 0 skips the server call and removes the image only from the local list.
            if (pageImage.Id == 0)
            {
                _parentModel.GiftImages.Remove(pageImage);
            }
            else
            {
                var resultGiftImageDelete = await ApolloServiceProxy.GiftImage.Delete(pageImage.Id);
                // When the delete fails the image stays in the local list.
                if (!resultGiftImageDelete.IsSuccessStatusCode)
                {
                    AlertManager.ShowAlert(-1, Globalization.Translate("Error"),
                        Globalization.Translate("AnErrorOccurred"), Globalization.Translate("Close"), q => { });
                    return;
                }

                _parentModel.GiftImages.Remove(pageImage);
            }
        }
    }
}
