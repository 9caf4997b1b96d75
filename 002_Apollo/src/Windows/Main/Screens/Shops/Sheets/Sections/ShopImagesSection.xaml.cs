/*
 * Code-behind for the shop images section. It reads the ShopPageModel from its DataContext, loads
 * that shop's images from the service, and keeps the list and the server in step as images are
 * added or removed. Each loaded or added image is watched, so edits to its VisualId or Title stamp
 * a modified time on both the image and the shop. RefreshData must run before the add and remove
 * handlers, because it is the only place _parentModel is assigned.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ApolloServiceProxy;
using Apollo.Observables;
using Apollo.User_Controls;
using LocalizationService;
using Models;
using Constants = Apollo.Constants;

namespace Apollo.Windows.Main.Screens.Shops.Sheets.Sections
{
    /// <summary>
    /// ShopImagesSection.xaml etkileşim mantığı
    /// </summary>
    public partial class ShopImagesSection
    {
        #region Constructors

        public ShopImagesSection()
        {
            InitializeComponent();
        }

        #endregion

        #region Members

        private ShopPageModel _parentModel;

        #endregion

        #region Methods

        public async void RefreshData()
        {
            _parentModel = (ShopPageModel) DataContext;

            var imgApiResult = await ApolloServiceProxy.ShopImage.GetList(_parentModel.Shop.BoardName);
            // On a failed fetch the existing ShopImages collection is left as it was.
            if (!imgApiResult.IsSuccessStatusCode)
                return;

            // The whole collection is replaced, and every image in it gets the change handler
            // below.
            _parentModel.ShopImages = new ObservableCollection<ObservableShopImage>(
                imgApiResult.Result.Select(x => new ObservableShopImage(x)));

            foreach (var pageImage in _parentModel.ShopImages)
            {
                pageImage.PropertyChanged += PageImage_PropertyChanged;
            }
        }

        #endregion

        #region Events

        private void PageImage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("VisualId") || e.PropertyName.Equals("Title"))
            {
                var pageImage = (ObservableShopImage) sender;
                // Both timestamps get the same local time value.
                _parentModel.Shop.UpdatedDateTime =
                    pageImage.UpdatedDateTime = System.DateTime.Now;
            }
        }

        private async void AddNewImage_OnClick(object sender, RoutedEventArgs e)
        {
            // The image is created on the server first, and only the returned entity is added
            // locally.
            var newImageApiResult = await ApolloServiceProxy.ShopImage.Create(new Models.ShopImage
            {
                ShopBoardName = _parentModel.Shop.BoardName
            });

            if (newImageApiResult.IsSuccessStatusCode)
            {
                var pageImage = new ObservableShopImage(newImageApiResult.Result);
                pageImage.PropertyChanged += PageImage_PropertyChanged;
                // The collection is created here if it is still null, for example when no load has
                // filled it yet.
                if (_parentModel.ShopImages == null)
                    _parentModel.ShopImages = new ObservableCollection<ObservableShopImage>();

                _parentModel.ShopImages.Add(pageImage);
            }
            else
                AlertManager.ShowAlert(-1,
                    Globalization.Translate("Error"),
                    Globalization.Translate("AnErrorOccurred"),
                    Globalization.Translate("Close"),
                    q => { });
        }

        private async void Remove_OnClick(object sender, RoutedEventArgs e)
        {
            var button = (Button) sender;
            var pageImage = (ObservableShopImage) button.DataContext;

            // An image with Id 0 is removed only from the local list, without a service call.
            if (pageImage.Id == 0)
            {
                _parentModel.ShopImages.Remove(pageImage);
                return;
            }

            var deleteApiResult = await ApolloServiceProxy.ShopImage.Delete(pageImage.Id);

            // A failed delete keeps the image in the list and shows an error alert.
            if (deleteApiResult.IsSuccessStatusCode)
                _parentModel.ShopImages.Remove(pageImage);
            else
                AlertManager.ShowAlert(-1,
                    Globalization.Translate("Error"),
                    Globalization.Translate("AnErrorOccurred"),
                    Globalization.Translate("Close"),
                    q => { });
        }

        #endregion
    }
}
