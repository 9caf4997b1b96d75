#region -- Using Directives --
// StdLib
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Apollo.NavigationBases;
using Apollo.Observables;
// EXTERNAL
using Models;
#endregion

namespace Apollo.Windows.Main.Screens.ContentPage.Sheets
  {
    /// <summary>
    /// Holds the state of the content-page list sheet: category and type collections, search text
    /// and results, and the current selections. Properties with a backing field raise a change
    /// notification by name when reassigned. The auto-properties raise none.
    /// </summary>
    public class ContentPageListModel : Observable,IListableModel
      {
        // ------------------------------------------------------------------
        private ObservableCollection<ObservableContentCategory> _sourceContentCategories = new ObservableCollection<ObservableContentCategory>();
        public ObservableCollection<ObservableContentCategory> SourceContentCategories
          {
            get
              {
                return _sourceContentCategories;
              }
            set
              {
                _sourceContentCategories = value;
                // The string must match the property name exactly for bindings to react. Replacing
                // the whole collection notifies, while adding items relies on the collection's own
                // events.
                OnPropertyChanged("SourceContentCategories");
              }
          }
        public ObservableContentType SelectedContentType { get; set; }
        // ------------------------------------------------------------------
        private ObservableCollection<ObservableContentType> _contentTypes;

       public ObservableCollection<ObservableContentType> ContentTypes {
            get
            {
                return _contentTypes;
            }
            set
            {
                _contentTypes = value;
                OnPropertyChanged("ContentTypes");
            }
        }

        private ObservableCollection<ObservableContentCategory> _contentCategories;

        public ObservableCollection<ObservableContentCategory> ContentCategories {
            get
            {
                return _contentCategories;
            }
            set
            {
                _contentCategories = value;
                OnPropertyChanged("ContentCategories");
            }
        }
        /// <summary>
        /// This is a plain auto-property, so assigning a new list raises no change notification and
        /// bound views keep the old list.
        /// </summary>
        public IList<ObservableContentPage> ContentPages { get; set; }
        // ------------------------------------------------------------------
        private string _contentPageSearchString;

        public string ContentPageSearchString {
            get
            {
                return _contentPageSearchString;
            }
            set
            {
                _contentPageSearchString = value;
                OnPropertyChanged("ContentPageSearchString");
            }
        }

        private IList<ObservableContentPage> _searchResults;

        public IList<ObservableContentPage> SearchResults {
            get
            {
                return _searchResults;
            }
            set
            {
                _searchResults = value;
                OnPropertyChanged("SearchResults");
            }
        }
        
        private ObservableContentCategory _selectedContentCategory;
        public ObservableContentCategory SelectedContentCategory {
            get
            {
                return _selectedContentCategory;
            }
            set
            {
                _selectedContentCategory = value;
                OnPropertyChanged("SelectedContentCategory");
            }
        }
        // ------------------------------------------------------------------
        public ObservableContentPage SelectedContentPage { get; set; }
        // ------------------------------------------------------------------
        public void OpenSelectedItemInNewTab()
          {
            // With no page selected, the method returns without touching navigation.
            if (SelectedContentPage == null) return;
            // Looks up an already open sheet by the id derived from the selected page, so opening
            // the same page twice switches to that sheet instead of creating a second one. A new
            // sheet is built only when the lookup gives null.
            var sheet = NavigationManager.GetSheet(ContentPageSheet.GenerateSheetId(SelectedContentPage)) ?? new ContentPageSheet(SelectedContentPage);

            // The sheet goes on whichever screen is active when this runs, not necessarily the
            // screen that owns this model.
            NavigationManager.GetActiveScreen()
                             .SetActiveSheet(sheet);
          }
      }
  }
