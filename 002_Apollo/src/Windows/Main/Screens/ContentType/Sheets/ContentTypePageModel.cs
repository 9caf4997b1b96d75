/*
 * Acts as the view model behind the content-type editor sheet. It holds the content type being
 * edited, the category and tag lists the sheet binds to, and a pair of new/not-new flags. Selected
 * tags are copied back into the content type's Tags each time the selection changes, so
 * ContentType must be set before SelectedTags is assigned or changed. OnSave creates the record
 * through the service and shows an alert on 400 or 409. OnUpdate sends the edit only when the
 * content type reports changes, and accepts those changes once the update succeeds.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Models;

namespace Apollo.Windows.Main.Screens.ContentType.Sheets
{
    public class ContentTypePageModel : Observable, ISavableModel<ObservableContentType>
    {
        private ObservableCollection<ObservableContentCategory> _contentCategories;
        private ObservableContentType _contentType;
        private bool _isNewContentType;
        /// <summary>
        /// Inverse of _isNewContentType. Only the IsNewContentType setter keeps the two in step, so
        /// bindings can use either flag.
        /// </summary>
        private bool _isNotNewContentType;
        private string _imageUri;
        private ObservableContentCategory _selectedContentCategory;
        private ObservableList<MultipleSelectionBoxItem> _tags;
        private ObservableList<MultipleSelectionBoxItem> _selectedTags;

        public ObservableCollection<ObservableContentCategory> ContentCategories
        {
            get => _contentCategories;
            set
            {
                _contentCategories = value;
                OnPropertyChanged("ContentCategories");
            }
        }
        
        public ObservableContentCategory SelectedContentCategory
        {
            get => _selectedContentCategory;
            set
            {
                _selectedContentCategory = value;
                OnPropertyChanged("SelectedContentCategory");
            }
        }

        public ObservableContentType ContentType
        {
            get => _contentType;
            set
            {
                _contentType = value;
                OnPropertyChanged("ContentType");
            }
        }

        public bool IsNewContentType
        {
            get => _isNewContentType;
            set
            {
                _isNewContentType = value;
                // Setting the inverse first raises both notifications. Writing IsNotNewContentType
                // directly leaves IsNewContentType unchanged.
                IsNotNewContentType = !value;
                OnPropertyChanged("IsNewContentType");
            }
        }

        public bool IsNotNewContentType
        {
            get => _isNotNewContentType;
            set
            {
                _isNotNewContentType = value;
                OnPropertyChanged("IsNotNewContentType");
            }
        }

        public string ImageUri
        {
            get => _imageUri;
            set
            {
                _imageUri = value;
                OnPropertyChanged("ImageUri");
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

                // Subscribes to the list just assigned, so the value must not be null. Each later
                // change to that list rebuilds ContentType.Tags.
                SelectedTags.CollectionChanged += (sender, args) =>
                {
                    // Rebuilds the whole tag list from the current selection rather than applying
                    // the change. Each item's Key must parse as a Guid or Guid.Parse throws, and a
                    // null Color becomes the default value.
                    ContentType.Tags = new ObservableList<Tag>(
                        SelectedTags.Select(x => new Tag
                        {
                            Id = Guid.Parse(x.Key),
                            Name = x.Value,
                            Color = x.Color.GetValueOrDefault()
                        }));
                };
                OnPropertyChanged("SelectedTags");
            }
        }


        public async Task<ObservableContentType> OnSave()
        {
            var response = await ApolloServiceProxy.ContentType.Create(_contentType.Entity);
            // A 400 gets a generic "try again later" alert. Other failures fall through without an
            // alert here and still return null below.
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                AlertManager.ShowAlert(-1,
                    LocalizationService.Globalization.Translate("Warning"),
                    "" + LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"),
                    LocalizationService.Globalization.Translate("Ok"), p =>
                    {
                    });
            }

            // A 409 means the record already exists and gets its own alert.
            if (response.StatusCode == HttpStatusCode.Conflict)
            {
                AlertManager.ShowAlert(165,
                    LocalizationService.Globalization.Translate("Warning"),
                    "" + LocalizationService.Globalization.Translate("ExistRecord") + "",
                    LocalizationService.Globalization.Translate("Ok"), p =>
                    {
                    });
            }

            // Null tells the caller the create failed, and the caller then stays on the new-item
            // sheet.
            return response.IsSuccessStatusCode ? new ObservableContentType(response.Result) : null;
        }

        public async Task<bool> OnUpdate()
        {

            // Without reported changes nothing is sent and the result is false, the same result a
            // failed update gives.
            if (ContentType.IsChanged)
            {
                // Passes the Name as it was before the edits, together with the edited entity, so
                // a renamed type still goes out under its previous name.
                var response = await ApolloServiceProxy.ContentType.Update(_contentType.GetOriginalValue(nameof(Models.ContentType.Name)).ToString(), _contentType.Entity);

                if (response.StatusCode == HttpStatusCode.Conflict)
                {
                    AlertManager.ShowAlert(165,
                        LocalizationService.Globalization.Translate("Warning"),
                        "" + LocalizationService.Globalization.Translate("ExistRecord") + "",
                        LocalizationService.Globalization.Translate("Ok"), p =>
                        {
                        });
                    // The conflict has already been alerted here. The caller still sees only
                    // false.
                    return false;
                }

                if (response.IsSuccessStatusCode)
                {
                    // Marks the current values as the new baseline, so IsChanged and the sheet's
                    // dirty state follow on from it.
                    ContentType.AcceptChanges();
                    return true;
                }
            }

            return false;
        }
    }
}
