/*
 * Lists content pages and lets the user filter them by content type, then category, then a title
 * search, and open one in its own sheet. Each focus of the screen or sheet runs LoadFirstData: the
 * first run builds the ContentPageListModel, binds it and registers the listeners, and later runs
 * merge newly fetched types and categories into the existing model. Choosing a type narrows
 * ContentCategories while SourceContentCategories keeps the complete set. Choosing a category
 * loads its pages into ContentPages, and search-string changes filter those pages into
 * SearchResults, which the keyboard handlers then navigate and open.
 */
namespace Apollo.Windows.Main.Screens.ContentPage.Sheets
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Apollo.NavigationBases;
    using Apollo.Observables;
    using Models;

    /// <summary>Interaction logic for ContentPageListSheet.xaml</summary>
    public partial class ContentPageListSheet : Sheet, ISavable
    {

        #region Data Members

        /// <summary>
        /// Handshake between the search filter and the Enter key: every model PropertyChanged
        /// dequeues one marker, a search-string change enqueues one, and Enter polls until the
        /// queue is empty before opening the selection.
        /// </summary>
        private readonly ConcurrentQueue<bool> _isLoading = new();
        /// <summary>
        /// Null until the first LoadFirstData completes; that null check is what separates the
        /// one-time setup from later refreshes.
        /// </summary>
        private ContentPageListModel _contentPageListModel;

        #endregion

        #region Constructors

        /// <summary>
        /// The list sheet is fixed: it cannot be closed, and its name is the translated "List" in
        /// upper case.
        /// </summary>
        public ContentPageListSheet()
        {
            SheetName = LocalizationService.Globalization.Translate("List").ToUpper();
            SheetId = Constants.ContentPageListTabIdentifier;
            IsClosable = false;
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// The getter always returns the shared add-new action text; the setter discards any value.
        /// </summary>
        public string IconText
        {
            get => PublicBase.ActionButtonTextAddNew;
            set { }
        }

        /// <inheritdoc/>
        public override void OnFocusScreen(bool isFirstActivation)
        {
            LoadFirstData();
        }

        /// <inheritdoc/>
        public override void OnFocusSheet()
        {
            LoadFirstData();
        }

        /// <summary>
        /// The save action of this sheet creates a new content page rather than saving anything.
        /// </summary>
        public void OnSaveClick()
        {
            ShowNewContentPageTab();
        }

        /// <summary>Shows the new content page sheet.</summary>
        public void ShowNewContentPageTab()
        {
            // Falls back from the selected category to the first listed one, then to 0 when the
            // list is empty; with no selection and categories whose first Id is 7, the new sheet
            // gets 7.
            int categoryId = _contentPageListModel.SelectedContentCategory?.Id ?? _contentPageListModel.ContentCategories.FirstOrDefault()?.Id ?? 0;
            NavigationManager.SetActiveSheet(new ContentPageSheet(categoryId));
        }

        /// <summary>
        /// Narrows the category list to the chosen type; a null type is treated as Id 0. The first
        /// call (source empty) stashes the full list in SourceContentCategories; later calls first
        /// union the stash with the current view so no category is lost, then refilter, always
        /// sorted by name descending.
        /// </summary>
        private void ContentTypeSelectorSelection(ObservableContentType selectedContentType)
        {
            int selectedTypeId = 0;
            if (selectedContentType != null)
            {
                selectedTypeId = selectedContentType.Id;
            }

            if (_contentPageListModel != null)
            {
                // Update content categories:
                if (!_contentPageListModel.SourceContentCategories.Any())
                {
                    _contentPageListModel.SourceContentCategories = _contentPageListModel.ContentCategories;
                    _contentPageListModel.ContentCategories = new(_contentPageListModel.ContentCategories.Where(c => c.ContentTypeId == selectedTypeId).OrderByDescending(x => x.Name));
                }
                else
                {
                    _contentPageListModel.SourceContentCategories = new(_contentPageListModel.SourceContentCategories.Union(_contentPageListModel.ContentCategories));
                    _contentPageListModel.ContentCategories = new(_contentPageListModel.SourceContentCategories.Where(c => c.ContentTypeId == selectedTypeId).OrderByDescending(x => x.Name));
                }

                // Revert to an empty state.
                if (_contentPageListModel.SelectedContentCategory != null)
                {
                    // The selected category belongs to another type, so the pages shown for it no
                    // longer apply.
                    if (_contentPageListModel.SelectedContentCategory.ContentTypeId != _contentPageListModel.SelectedContentType.Id)
                    {
                        _contentPageListModel.ContentPages = new ObservableCollection<ObservableContentPage>();
                        _contentPageListModel.SearchResults = new ObservableCollection<ObservableContentPage>();
                    }
                }
                else
                {
                    _contentPageListModel.ContentPages = new ObservableCollection<ObservableContentPage>();
                    _contentPageListModel.SearchResults = new ObservableCollection<ObservableContentPage>();
                }

                // The selection is kept when it is still one of the chosen type's categories;
                // otherwise the first category of that type is selected, and none is set if the
                // type has no categories.
                var unionedList = _contentPageListModel.SourceContentCategories.Union(_contentPageListModel.ContentCategories).ToList();
                ObservableContentCategory firstCategory = unionedList.FirstOrDefault(c => c.ContentTypeId == selectedTypeId);

                if (firstCategory != null)
                {
                    if (_contentPageListModel.SelectedContentCategory == null
                        || !unionedList.Where(c => c.ContentTypeId == selectedTypeId).Contains(_contentPageListModel.SelectedContentCategory))
                    {
                        _contentPageListModel.SelectedContentCategory = firstCategory;
                    }
                }
            }

            // Clearing the box also clears any title filter from the previous selection.
            SearchBox.Text = string.Empty;
        }

        private void ContentTypeSelectorOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ComboBox comboBox)
            {
                return;
            }

            ContentTypeSelectorSelection((ObservableContentType)comboBox.SelectedItem);
        }

        /// <summary>
        /// Prefers the model's bound selection and uses the combo box item only when that is null,
        /// then loads its pages and resets the search text.
        /// </summary>
        private async void ContentCategorySelector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ComboBox comboBox) { return; }

            var selectedContentCategory = _contentPageListModel.SelectedContentCategory ?? (ObservableContentCategory)comboBox.SelectedItem;
            await ContentPageLoader(selectedContentCategory);
            SearchBox.Text = string.Empty;
        }

        /// <summary>
        /// A null category leaves the current pages untouched. A failed request yields an empty
        /// list, and SearchResults is set to the same list so the grid shows every page unfiltered.
        /// </summary>
        private async Task ContentPageLoader(ObservableContentCategory selectedContentCategory)
        {
            if (selectedContentCategory == null)
            {
                return;
            }

            var result = await Function.Waiter(() => ApolloServiceProxy.ContentPage.GetListByCategory(selectedContentCategory.Id), GridSearchResults);

            _contentPageListModel.ContentPages = result.IsSuccessStatusCode
                ? (result.Result.Select(x => new ObservableContentPage(x))).ToList()
                : (new List<ObservableContentPage>());
            _contentPageListModel.SearchResults = _contentPageListModel.ContentPages;
        }

        private void GridSearchResultsOnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _contentPageListModel.OpenSelectedItemInNewTab();
        }

        /// <summary>
        /// Categories are fetched directly, while types go through Function.Waiter with the result
        /// grid; both lists are sorted by name descending.
        /// </summary>
        private async void LoadFirstData()
        {
            var contentCategories = await ApolloServiceProxy.ContentCategory.GetList();
            var models = new ObservableCollection<ObservableContentCategory>(
                contentCategories.IsSuccessStatusCode
                    ? contentCategories.Result.Select(x => new ObservableContentCategory(x)).OrderByDescending(x => x.Name).ToList()
                    : Enumerable.Empty<ObservableContentCategory>().ToList());

            var contentTypes = await Function.Waiter(ApolloServiceProxy.ContentType.GetList, GridSearchResults);
            var modelTypeCollection = contentTypes.IsSuccessStatusCode
                ? contentTypes.Result.Select(x => new ObservableContentType(x)).OrderByDescending(x => x.Name).ToList()
                : new List<ObservableContentType>();

            if (_contentPageListModel != null)
            {
                // Copy the old content categories over to the source list:
                _contentPageListModel.SourceContentCategories = new(_contentPageListModel.SourceContentCategories.Union(_contentPageListModel.ContentCategories));
                _contentPageListModel.ContentCategories = new(_contentPageListModel.SourceContentCategories.OrderByDescending(x => x.Name));
                _contentPageListModel.SourceContentCategories = new();

                // Only items whose Id is not already present are appended, so existing objects,
                // and the selections that refer to them, survive a refresh.
                modelTypeCollection.ExceptBy(_contentPageListModel.ContentTypes.Select(c => c.Id), x => x.Id).ToList().ForEach(x => _contentPageListModel.ContentTypes.Add(x));
                models.ExceptBy(_contentPageListModel.ContentCategories.Select(c => c.Id), x => x.Id).ToList().ForEach(x => _contentPageListModel.ContentCategories.Add(x));

                await ContentPageLoader(_contentPageListModel.SelectedContentCategory);

                if (_contentPageListModel.SelectedContentType != null)
                {
                    ContentTypeSelectorSelection(_contentPageListModel.SelectedContentType);
                }

                return;
            }
            // First load: the model starts with the first category and first type selected (or
            // null on empty lists), and because the model is non-null afterwards, the listeners
            // below are attached only once.
            _contentPageListModel = new()
            {
                ContentCategories = models,
                ContentTypes = new(modelTypeCollection),
            };

            _contentPageListModel.SelectedContentCategory = _contentPageListModel.ContentCategories.FirstOrDefault();
            _contentPageListModel.SelectedContentType = _contentPageListModel.ContentTypes.FirstOrDefault();

            DataContext = _contentPageListModel;
            SetEventListeners();
        }

        /// <summary>
        /// A left click on the text opens its context menu anchored to that text; text without a
        /// menu is ignored.
        /// </summary>
        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var menu = ((TextBlock)sender).ContextMenu;
            if (menu == null)
            {
                return;
            }

            menu.PlacementTarget = (TextBlock)sender;
            menu.IsOpen = true;
        }

        /// <summary>
        /// The menu item's DataContext is the row's page, so the clicked row becomes the selection
        /// before it is opened.
        /// </summary>
        private void OnEditClick(object sender, RoutedEventArgs e)
        {
            var menu = (MenuItem)sender;
            _contentPageListModel.SelectedContentPage = (ObservableContentPage)menu.DataContext;
            _contentPageListModel.OpenSelectedItemInNewTab();
        }

        /// <summary>
        /// The dequeue runs for every property change before any filtering, which is what lets a
        /// waiting Enter press continue.
        /// </summary>
        private void OnContentPageListModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _isLoading.TryDequeue(out var stopLoading);

            if (sender is not ContentPageListModel model)
            {
                return;
            }

            if (e.PropertyName != nameof(model.ContentPageSearchString))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(model.ContentPageSearchString))
            {
                model.SearchResults = _contentPageListModel.SearchResults;
            }

            // Enqueued before the filter runs, so an Enter pressed meanwhile waits for a later
            // notification to dequeue it.
            _isLoading.Enqueue(true);
            if (string.IsNullOrWhiteSpace(model.ContentPageSearchString))
            {
                model.SearchResults = _contentPageListModel.ContentPages;
            }
            else
            {
                // Case of the match depends on ComparableSituation applied to both sides; the
                // comparison itself is an ordinal substring test on the title.
                var searchResult = (_contentPageListModel.ContentPages ?? new List<ObservableContentPage>())
                   .Where(x => x.Title.ComparableSituation().IndexOf(model.ContentPageSearchString.ComparableSituation(), StringComparison.Ordinal) != -1)
                   .ToList();

                model.SearchResults = searchResult;

                // A non-empty result selects its first page in both the model and the grid, so
                // Enter opens the top match.
                if (searchResult.Any())
                {
                    model.SelectedContentPage = searchResult.FirstOrDefault();
                    GridSearchResults.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Toggles the clicked page between active and passive. The header switches to the opposite
        /// action right away, but the page's local IsActive changes only when the server accepts
        /// the update.
        /// </summary>
        private async void OnMakePassiveClick(object sender, RoutedEventArgs e)
        {
            var menu = (MenuItem)sender;
            _contentPageListModel.SelectedContentPage = (ObservableContentPage)menu.DataContext;
            var toActive = !_contentPageListModel.SelectedContentPage.IsActive;
            menu.Header = toActive ? LocalizationService.Globalization.Translate("ToPassive") : LocalizationService.Globalization.Translate("ToActive");

            // Sends a partial update carrying only the IsActive field.
            var updateModel = new Dictionary<string, object> { { nameof(ObservableContentPage.IsActive), toActive } };
            bool success = (await ApolloServiceProxy.ContentPage.Update(_contentPageListModel.SelectedContentPage.Id, updateModel)).IsSuccessStatusCode;
            if (success)
            {
                _contentPageListModel.SelectedContentPage.IsActive = toActive;
            }
        }

        private async void SearchBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            if (e.Key == Key.Enter)
            {
                // With an empty box, Enter opens the selected page, or a new page when nothing is
                // selected.
                if (textBox != null && string.IsNullOrWhiteSpace(textBox.Text))
                {
                    var selectedContentPage = _contentPageListModel?.SelectedContentPage;
                    if (selectedContentPage != null)
                    {
                        NavigationManager.SetActiveSheet(new ContentPageSheet(selectedContentPage));
                    }
                    else
                    {
                        ShowNewContentPageTab();
                    }
                }
                else
                {
                    // Polls on a thread-pool thread every 100 ms so the UI thread stays free to
                    // process the pending filter that drains the queue.
                    await Task.Run(() =>
                    {
                        while (!_isLoading.IsEmpty)
                        {
                            Thread.Sleep(100);
                        }
                    });

                    _contentPageListModel.OpenSelectedItemInNewTab();
                    if (textBox != null) { textBox.Text = string.Empty; }
                }
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // Moves the grid selection and wraps at both ends: with 5 results, Up from index 0
                // gives -1 and becomes 4, and Down from 4 gives 5 and becomes 0; with no selection
                // (-1), Down selects 0.
                if (_contentPageListModel.SearchResults != null && _contentPageListModel.SearchResults.Any())
                {
                    var newIndex = GridSearchResults.SelectedIndex;
                    switch (e.Key)
                    {
                        case Key.Up:
                            newIndex = newIndex - 1;
                            break;
                        case Key.Down:
                            newIndex = newIndex + 1;
                            break;
                    }
                    int itemCount = _contentPageListModel.SearchResults.Count;
                    if (newIndex < 0)
                    {
                        newIndex = itemCount - 1;
                    }
                    else if (newIndex >= itemCount)
                    {
                        newIndex = 0;
                    }

                    GridSearchResults.SelectedIndex = newIndex;
                    if (GridSearchResults.SelectedItem != null)
                    {
                        GridSearchResults.ScrollIntoView(GridSearchResults.SelectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Runs once, from the first LoadFirstData, after DataContext is set.
        /// </summary>
        private void SetEventListeners()
        {
            _contentPageListModel.PropertyChanged += OnContentPageListModelPropertyChanged;
            Loaded += (s, e) => SearchBox.Focus();
            IsVisibleChanged += (s, e) =>
            {
                if (Visibility == Visibility.Visible)
                {
                    // Deferred to Render priority so focus is set once the sheet is shown;
                    // resetting the search string makes the property handler restore the full page
                    // list.
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        _contentPageListModel.ContentPageSearchString = "";
                        SearchBox.Focus();
                    }), System.Windows.Threading.DispatcherPriority.Render);
                }
            };
        }

    }
}
