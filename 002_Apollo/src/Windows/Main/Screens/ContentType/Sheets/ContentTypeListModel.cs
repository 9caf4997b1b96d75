using System.Windows;
using System.Windows.Controls;
using Apollo.NavigationBases;
using Models;
using Apollo.Observables;
using System.Collections.Generic;
using ApolloServiceProxy;

namespace Apollo.Windows.Main.Screens.ContentType.Sheets
{
    public class ContentTypeListModel : Models.Observable, IListableModel
    {
        private string _contentTypeSearchString;

        private IList<Apollo.Observables.ObservableContentType> _searchResults;

        public IList<Apollo.Observables.ObservableContentType> ContentTypes { get; set; }

        public string ContentTypeSearchString
        {
            get { return _contentTypeSearchString; }
            set
            {
                _contentTypeSearchString = value;
                OnPropertyChanged("ContentTypeSearchString");
            }
        }
        public IList<Apollo.Observables.ObservableContentType> SearchResults
        {
            get { return _searchResults; }
            set
            {
                _searchResults = value;
                OnPropertyChanged("SearchResults");
            }
        }

        public Apollo.Observables.ObservableContentType SelectedContentType { get; set; }

        /// <summary>
        /// An open tab for the same content type is reused, found by the id from GenerateSheetId; a
        /// new sheet is built only when none exists. Nothing happens if no item is selected.
        /// </summary>
        public void OpenSelectedItemInNewTab()
        {
            if (SelectedContentType == null) return;

            var sheet = NavigationManager.GetSheet(ContentTypeSheet.GenerateSheetId(SelectedContentType)) ??
                        new ContentTypeSheet(SelectedContentType);

            NavigationManager.GetActiveScreen().SetActiveSheet(sheet);
        }
    }
}
