/*
 * Lists content types in a searchable grid and opens the chosen one in its own sheet. Every screen
 * or sheet focus fetches the list again. It builds a new ContentTypeListModel that holds the full
 * list as both source and results, then subscribes to it. When the model's search string changes,
 * a handler filters ContentTypes into SearchResults and selects the first hit. Arrow keys move the
 * grid selection with wraparound, and Enter opens the selection or a blank sheet. A queue of flags
 * is filled by search changes and drained by later model notifications, and Enter waits for that
 * queue to empty before opening.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.NavigationBases;
using Apollo.Observables;

namespace Apollo.Windows.Main.Screens.ContentType.Sheets
{
    public partial class ContentTypeListSheet : Sheet, ISavable
    {
        /// <summary>
        /// One entry is enqueued per search-string change and one is dequeued at the start of each
        /// model notification; the Enter handler polls until the queue is empty.
        /// </summary>
        private readonly ConcurrentQueue<bool> _isLoading = new ConcurrentQueue<bool>();

        /// <summary>
        /// Replaced on every load and read by all the handlers below, so it is null until the first
        /// load finishes.
        /// </summary>
        private ContentTypeListModel _contentTypeListModel;

        public ContentTypeListSheet()
        {
            SheetName = LocalizationService.Globalization.Translate("List").ToUpper();
            SheetId = Constants.ContentTypeListTabIdentifier;
            IsClosable = false;
            InitializeComponent();
        }

        public string IconText
        {
            // Always the add-new caption; the empty setter discards any value, so a binding cannot
            // change it.
            get => PublicBase.ActionButtonTextAddNew;
            set { }
        }

        /// <summary>
        /// Runs on every screen activation, first or not, so each one replaces the model and
        /// DataContext with fresh data.
        /// </summary>
        public override void OnFocusScreen(bool isFirstActivation)
        {
            LoadFirstData();
        }

        public override void OnFocusSheet()
        {
            LoadFirstData();
        }


        /// <summary>
        /// The savable action of this sheet opens an empty ContentTypeSheet instead of saving
        /// anything.
        /// </summary>
        public void OnSaveClick()
        {
            ShowNewContentTypeTab();
        }

        public void ShowNewContentTypeTab()
        {
            NavigationManager.SetActiveSheet<ContentTypeSheet>(new ContentTypeSheet());
        }

        private void GridSearchResultsOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _contentTypeListModel.OpenSelectedItemInNewTab();
        }

        /// <summary>
        /// A failed response gives the grid an empty list instead of an error. ContentTypes and
        /// SearchResults start as the same list instance, so the unfiltered list shows until a
        /// search runs.
        /// </summary>
        private async void LoadFirstData()
        {
            var response = await Function.Waiter(ApolloServiceProxy.ContentType.GetList, GridSearchResults);

            var data = response.IsSuccessStatusCode
                ? response.Result
                    .Select(x => new ObservableContentType(x))
                    .ToList()
                : new List<ObservableContentType>();

            _contentTypeListModel = new ContentTypeListModel
            {
                ContentTypes = data,
                SearchResults = data
            };
            DataContext = _contentTypeListModel;

            SetEventListeners();
        }



        #region Context

        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left click opens the TextBlock's own context menu anchored to it, so the menu does
            // not need a right click.
            var menu = ((TextBlock)sender).ContextMenu;
            if (menu == null) return;

            menu.PlacementTarget = (UIElement)sender;
            menu.IsOpen = true;
        }

        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            // The menu item inherits the row's data context, which is selected on the model before
            // it is opened.
            var mi = (MenuItem)sender;
            _contentTypeListModel.SelectedContentType = (ObservableContentType)mi.DataContext;
            _contentTypeListModel.OpenSelectedItemInNewTab();
        }

        #endregion


        #region Listener

        /// <summary>
        /// Only ContentTypeSearchString changes are handled, and blank text shows the full
        /// ContentTypes list again. Otherwise it keeps names that contain the search text,
        /// comparing both through ComparableSituation and ordinally. It then selects the first hit
        /// and grid row 0, so Enter opens it.
        /// </summary>
        private void OnContentTypeListModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Dequeued before the type and property checks, so every notification from the model,
            // for any property, removes one entry.
            _isLoading.TryDequeue(out var isLoadingValue);
            if (!(sender is ContentTypeListModel model)) return;
            if (e.PropertyName != nameof(_contentTypeListModel.ContentTypeSearchString)) return;

            if (string.IsNullOrWhiteSpace(model.ContentTypeSearchString))
            {
                model.SearchResults = _contentTypeListModel.SearchResults;
            }

            _isLoading.Enqueue(true);

            if (string.IsNullOrWhiteSpace(model.ContentTypeSearchString))
            {
                model.SearchResults = _contentTypeListModel.ContentTypes;
                return;
            }
            
            var searchResult = _contentTypeListModel.ContentTypes.Where(x =>
                        x.Name.ComparableSituation().IndexOf(
                            model.ContentTypeSearchString.ComparableSituation(),
                            System.StringComparison.Ordinal) != -1)
                .ToList();
            model.SearchResults = searchResult;
            // With no matches, the model keeps its previous selection.
            if (!searchResult.Any()) return;

            model.SelectedContentType = searchResult.FirstOrDefault();
            GridSearchResults.SelectedIndex = 0;
        }


        private async void SearchBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;

            // With a blank box, Enter opens the selected type, or a new one if nothing is
            // selected. With text, it first waits on a pool thread, checking every 100 ms, for the
            // queue to drain, then opens the selection and clears the box.
            if (e.Key == Key.Return)
            {
                if (textBox != null && string.IsNullOrWhiteSpace(textBox.Text))
                {
                    var selectedContent = _contentTypeListModel?.SelectedContentType;
                    if (selectedContent != null)
                        NavigationManager.SetActiveSheet<ContentTypeSheet>(new ContentTypeSheet(selectedContent));
                    else
                        ShowNewContentTypeTab();
                }
                else
                {
                    await Task.Run(() =>
                    {
                        while (!_isLoading.IsEmpty)
                            System.Threading.Thread.Sleep(100);
                    });
                    _contentTypeListModel.OpenSelectedItemInNewTab();
                    if (textBox != null)
                        textBox.Text = string.Empty;
                }
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (_contentTypeListModel.SearchResults != null &&
                    _contentTypeListModel.SearchResults.Any())
                {
                    var index = GridSearchResults.SelectedIndex;
                    switch (e.Key)
                    {
                        case Key.Up:
                            index--;
                            break;
                        case Key.Down:
                            index++;
                            break;
                    }

                    // Wraps around. With 3 results, Up from row 0 gives -1, which becomes 2, and
                    // Down from row 2 gives 3, which becomes 0. With no selection the index is -1,
                    // so Down lands on row 0 and Up on the last row (-2 becomes 2).
                    var maxIndex = _contentTypeListModel.SearchResults.Count;
                    if (index < 0) index = maxIndex - 1;
                    else if (index >= maxIndex) index = 0;
                    GridSearchResults.SelectedIndex = index;
                    if (GridSearchResults.SelectedItem != null)
                        GridSearchResults.ScrollIntoView(GridSearchResults.SelectedItem);
                }
            }
        }


        private void SetEventListeners()
        {
            // Links the new model's search changes to the filter handler and focuses the search
            // box when the sheet loads or becomes visible.
            _contentTypeListModel.PropertyChanged += OnContentTypeListModelPropertyChanged;
            Loaded += (s, e) =>
            {
                SearchBox.Focus();
            };
            IsVisibleChanged += (s, e) =>
            {
                if (Visibility != Visibility.Visible) return;
                // Queued at Render priority so the reset and focus run after the visibility change
                // is handled; clearing the search string lets the change handler show the full
                // list again.
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    _contentTypeListModel.ContentTypeSearchString = "";
                    SearchBox.Focus();
                }), System.Windows.Threading.DispatcherPriority.Render);
            };
        }

        #endregion
    }
}
