/*
 * Holds the editable state of one content page sheet (the page itself, its images, categories,
 * member filters, and the tag and shop pick lists) and sends that state to the service proxy. The
 * sheet code fills these properties, then calls OnSave for a page not yet stored or OnUpdate for
 * an existing one. A handler attached in the SelectedTags setter pushes the tag selection into
 * ContentPage.Tags. Shop selection is tracked by the SelectedShopsIsChanged flag, which both save
 * paths clear only after the included-shop call succeeds. Every setter raises PropertyChanged so
 * bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;

namespace Apollo.Windows.Main.Screens.ContentPage.Sheets
{
    public class ContentPagePageModel : Models.Observable,NavigationBases.ISavableModel<ObservableContentPage>
    {
        private IList<ObservableContentCategory> _contentCategories;
        private ObservableContentPage _contentPage;
        private bool _isNewContentPage;
        private bool _isNotNewContentPage;
        /// <summary>
        /// Pairs of display text and filter value; the sheet fills it with a placeholder entry
        /// whose value is null, followed by one entry per loaded filter.
        /// </summary>
        private List<Tuple<string, string>> _memberFilters;
        private string _imageUri;
        private ObservableCollection<ObservableContentPageImage> _contentPageImages;
        private ObservableList<MultipleSelectionBoxItem> _tags;
        private ObservableList<MultipleSelectionBoxItem> _selectedTags;
        private ObservableList<MultipleSelectionBoxItem> _shops;
        private ObservableList<MultipleSelectionBoxItem> _selectedShops;
        /// <summary>
        /// Set by the sheet whenever the selected-shop list changes; while true, OnSave and
        /// OnUpdate resend the shop selection.
        /// </summary>
        private bool _selectedShopsIsChanged;
        public IList<ObservableContentCategory> ContentCategories
        {
            get { return _contentCategories; }
            set
            {
                _contentCategories = value;
                OnPropertyChanged("ContentCategories");
            }
        }
        public ObservableContentPage ContentPage
        {
            get { return _contentPage; }
            set
            {
                _contentPage = value;
                OnPropertyChanged("ContentPage");
            }
        }
        public List<Tuple<string, string>> MemberFilters
        {
            get { return _memberFilters; }
            set
            {
                _memberFilters = value;
                OnPropertyChanged("MemberFilters");
            }
        }
        public ObservableCollection<ObservableContentPageImage> ContentPageImages
        {
            get { return _contentPageImages; }
            set
            {
                _contentPageImages = value;
                OnPropertyChanged("ContentPageImages");
            }
        }
        public bool IsNewContentPage
        {
            get { return _isNewContentPage; }
            set
            {
                _isNewContentPage = value;
                // Keeps the two flags as exact opposites; IsNotNewContentPage raises its
                // notification before this property does.
                IsNotNewContentPage = !value;
                OnPropertyChanged("IsNewContentPage");
            }
        }
        public bool IsNotNewContentPage
        {
            get { return _isNotNewContentPage; }
            set
            {
                _isNotNewContentPage = value;
                OnPropertyChanged("IsNotNewContentPage");
            }
        }
        public string ImageUri
        {
            get { return _imageUri; }
            set 
            { 
                _imageUri = value;
                OnPropertyChanged("ImageUri");
            }
        }
        public ObservableList<MultipleSelectionBoxItem> SelectedShops
        {
            get => _selectedShops;
            set
            {
                _selectedShops = value;
                OnPropertyChanged("SelectedShops");
            }
        }
        public ObservableList<MultipleSelectionBoxItem> Shops
        {
            get => _shops;
            set
            {
                _shops = value;
                OnPropertyChanged("Shops");
            }
        }
        public ObservableList<MultipleSelectionBoxItem> Tags
        {
            get => _tags;
            set
            {
                _tags = value;
                OnPropertyChanged("Tags");
            }
        }
        public ObservableList<MultipleSelectionBoxItem> SelectedTags
        {
            get => _selectedTags;
            set
            {
                _selectedTags = value;
                // Each assigned list gets a handler that rebuilds ContentPage.Tags from the whole
                // selection on any change, so value must not be null and ContentPage must be set
                // before the list is edited. Keys must parse as GUIDs or Guid.Parse throws, and a
                // null Color is stored as 0. Example: adding a second item to a one-item selection
                // replaces Tags with a new two-element list.
                SelectedTags.CollectionChanged += (sender, args)
                                                      =>
                {
                    ContentPage.Tags =
                        new ObservableList<Models.Tag>(SelectedTags.Select(x => new Models.Tag
                        {
                            Id = Guid.Parse(x.Key), Name = x.Value, Color = x.Color ?? 0
                        }));
                };
                OnPropertyChanged("SelectedTags");
            }
        }

        public bool SelectedShopsIsChanged
        {
            get => _selectedShopsIsChanged;
            set
            {
                _selectedShopsIsChanged = value;
                OnPropertyChanged("SelectedShopsIsChanged");
            }
        }

        public async Task<ObservableContentPage> OnSave()
        {
            // Create sends the entity of the in-memory page; the returned page carries the stored
            // Id that the shop call below uses.
            ApiResult<Models.ContentPage> ret = await ApolloServiceProxy.ContentPage.Create(_contentPage.Entity);

            // Only a 400 response raises this alert; other failed status codes give no alert here.
            if (ret.StatusCode == HttpStatusCode.BadRequest)
                AlertManager.ShowAlert(AlertIdentifiers.General,
                    LocalizationService.Globalization.Translate("Warning"),
                    LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                    LocalizationService.Globalization.Translate("TryAgainLater"),
                    LocalizationService.Globalization.Translate("Ok"),
                    delegate(AlertControl p)
                    {
                        // ignored
                    });

            // On failure the wrapper is built around null rather than null being returned. The
            // shop assignment needs the Id from the create response, so it runs only after a
            // successful create; a failed shop call leaves SelectedShopsIsChanged set and does not
            // affect the returned page.
            ObservableContentPage oContentPage =
                new ObservableContentPage(ret.IsSuccessStatusCode ? ret.Result : null);

            // ReSharper disable once InvertIf
            if (ret.IsSuccessStatusCode && SelectedShopsIsChanged)
                if ((await ApolloServiceProxy.ContentPageIncludedShop.Create(ret.Result.Id,
                    SelectedShops.Select(x => x.Key))).IsSuccessStatusCode)
                    SelectedShopsIsChanged = false;

            return oContentPage;
        }

        public async Task<bool> OnUpdate()
        {
            bool changesSaved = true;
            // Records whether the page was dirty before sending; the image block below uses it to
            // decide whether accepting all page changes would hide page edits that were not
            // stored.
            bool pageEditsPending = ContentPage.IsChanged;
            // The page update is skipped when CreatedDateTime is among the changed properties, so
            // in that case the page edits stay pending.
            if (ContentPage.IsChanged && !ContentPage.ChangedProperties.Contains(nameof(ContentPage.CreatedDateTime)))
            {
                ApiResult<bool> ret = await ApolloServiceProxy.ContentPage.Update(_contentPage.Entity);
                if (ret.IsSuccessStatusCode)
                {
                    // Marks the page's current values as stored, so the page no longer counts as
                    // changed.
                    ContentPage.AcceptChanges();
                    changesSaved = false;
                    pageEditsPending = false;
                }
                else
                {
                    AlertManager.ShowAlert(AlertIdentifiers.Error,
                        LocalizationService.Globalization.Translate("Error"),
                        LocalizationService.Globalization.Translate("AnErrorOccurred"),
                        LocalizationService.Globalization.Translate("Close"),
                        delegate(AlertControl p)
                        {
                            // ignored
                        });
                    changesSaved = false;
                }
            }

            // Changed images are sent one by one; a failure raises an alert for that image, and
            // the loop goes on with the rest.
            if (ContentPageImages != null && ContentPageImages.Any(x => x.IsChanged))
            {
                foreach (ObservableContentPageImage pageImage in ContentPageImages.Where(x => x.IsChanged))
                {
                    ApiResult<bool> ret = await ApolloServiceProxy.ContentPageImage.Update(pageImage.Entity);
                    if (!ret.IsSuccessStatusCode)
                        AlertManager.ShowAlert(AlertIdentifiers.Error,
                            LocalizationService.Globalization.Translate("Error"),
                            LocalizationService.Globalization.Translate("AnErrorOccurred"),
                            LocalizationService.Globalization.Translate("Close"),
                            delegate(AlertControl p)
                            {
                                // ignored
                            });
                    else
                        // Changes are accepted only when the image update succeeded; a failed
                        // edit stays shown as unsaved.
                        pageImage.AcceptChanges();
                    changesSaved = false;
                }

                // Page changes are accepted here too, unless page edits are still unsent; then
                // only the images' CreatedDateTime stamp is taken back, so the next save sends them.
                if (!pageEditsPending)
                    ContentPage.AcceptChanges();
                else
                    ContentPage.CreatedDateTime = (DateTime)ContentPage.GetOriginalValue(nameof(ContentPage.CreatedDateTime));
            }

            if (SelectedShopsIsChanged)
            {
                // Sends every selected shop key for this page Id, not only the ones that were
                // added or removed.
                if (!(await ApolloServiceProxy.ContentPageIncludedShop.Create(_contentPage.Entity.Id,
                    SelectedShops.Select(x => x.Key))).IsSuccessStatusCode)
                    changesSaved = false;
                // Cleared only when the call succeeded, so a failed shop update is
                // retried on the next save.
                else
                    SelectedShopsIsChanged = false;
            }

            return changesSaved;
        }
    }
}
