/*
 * Manages a campaign's images against the remote service and keeps the page model's image
 * collection in step with it. RefreshData must run first: it stores the page model that the other
 * handlers use, loads the images and subscribes to each one's changes. Add and remove go to the
 * server first and change the local collection only on success; any failure shows an error alert
 * instead. Editing an image's visual or title stamps new update times on both the image and its
 * campaign.
 */
using Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Apollo.Windows.Main.Screens.Campaign.Sheets.Sections
{
    public partial class CampaignImagesSection
    {
        private CampaignPageModel _parentModel;
        public CampaignImagesSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A failed load returns silently and leaves the current collection as it was. A successful
        /// load replaces the whole collection.
        /// </summary>
        public async void RefreshData()
        {
            _parentModel = (CampaignPageModel)DataContext;
            var images = await ApolloServiceProxy.CampaignImage.GetList(_parentModel.Campaign.Id);
            if (!images.IsSuccessStatusCode)
                return;

            _parentModel.CampaignImages = new ObservableCollection<Observables.ObservableCampaignImage>(images.Result.Select(x => new Observables.ObservableCampaignImage(x)));

            foreach (var item in _parentModel.CampaignImages)
            {
                item.PropertyChanged += PageImage_PropertyChanged;
            }
        }

        /// <summary>
        /// Only VisualId and Title changes count as edits. Both the image and the campaign then get
        /// the same DateTime.Now timestamp.
        /// </summary>
        private void PageImage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("VisualId") || e.PropertyName.Equals("Title"))
            {
                var image = (Observables.ObservableCampaignImage)sender;
                _parentModel.Campaign.UpdatedDateTime = image.UpdatedDateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// The image is created on the server first, so the local entry wraps the server's result.
        /// It is subscribed here because RefreshData's subscription loop does not cover items added
        /// later.
        /// </summary>
        private async void AddNewImage_OnClick(object sender, RoutedEventArgs e)
        {
            var response = await ApolloServiceProxy.CampaignImage.Create(new CampaignImage
            {
                CampaignId = _parentModel.Campaign.Id
            });

            if (response.IsSuccessStatusCode)
            {
                var pageImage = new Observables.ObservableCampaignImage(response.Result);
                pageImage.PropertyChanged += PageImage_PropertyChanged;
                if (_parentModel.CampaignImages == null)
                    _parentModel.CampaignImages = new ObservableCollection<Observables.ObservableCampaignImage>();
                _parentModel.CampaignImages.Add(pageImage);
            }
            else
            {
                AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Error"), LocalizationService.Globalization.Translate("AnErrorOccurred"), LocalizationService.Globalization.Translate("Close"), q => { });
            }
        }

        private async void Remove_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = (Button)sender;
            var pageImage = (Observables.ObservableCampaignImage)btn.DataContext;

            // An Id of 0 means the image has no server record, so it is only dropped from the
            // list.
            if (pageImage.Id == 0)
            {
                _parentModel.CampaignImages.Remove(pageImage);
                return;
            }

            // On a failed delete, the image stays in the list and an error alert is shown.
            var apiResponse = await ApolloServiceProxy.CampaignImage.Delete(pageImage.Id);
            if (apiResponse.IsSuccessStatusCode)
                _parentModel.CampaignImages.Remove(pageImage);
            else
                AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Error"), LocalizationService.Globalization.Translate("AnErrorOccurred"), LocalizationService.Globalization.Translate("Close"), q => { });
        }
    }
}
