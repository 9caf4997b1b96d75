/*
 * Drives the edit sheet for one content page, either a new page in a given category or an existing
 * page. It loads categories, member filters, shops, the page and its tags into the
 * ContentPagePageModel taken from DataContext, then wires listeners that keep IsDataDirty and the
 * sheet title current. Loading runs after construction through the dispatcher, and the Images link
 * stays disabled until loading ends and stays off for new pages. Moving between the Information
 * and Images panes goes through SetNavigation, which first offers to save or discard unsaved
 * edits. Saving a new page creates it, closes the new-page sheet and opens a sheet for the stored
 * page; saving an existing page calls OnUpdate.
 */
using System;
using System.Threading.Tasks;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using Models;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Apollo.Windows.Main.Screens.ContentPage.Sheets
{
    /// <summary>
    ///     Interaction logic for ContentPageSheet.xaml
    /// </summary>
    public partial class ContentPageSheet : ISavable, IParentSheet
    {
        /// <summary>
        /// Taken from DataContext by ViewModelInitializer and null until then; the save and prompt
        /// paths check for that.
        /// </summary>
        private ContentPagePageModel _contentPagePageModel;
        /// <summary>
        /// The navigation item whose pane is shown; SetNavigation ignores a click on this same
        /// item.
        /// </summary>
        public TreeViewItem ActiveTreeViewItem { get; set; }

        #region Construction
        /// <summary>
        /// Constructor helper for new content pages
        /// </summary>
        /// <param name="contentCategoryId"></param>
        public ContentPageSheet(int contentCategoryId) : this(CreateNewContentPage(contentCategoryId),
            LocalizationService.Globalization.Translate("NewContentPage"))
        {
            // Replaces the Id-based sheet id set by the private constructor, so every new-page
            // sheet uses one fixed identifier. Because loading is queued on the dispatcher, it
            // runs after this assignment and sees that identifier.
            SheetId = Constants.ContentPageNewTabIdentifier;
            SheetName = LocalizationService.Globalization.Translate("NewContentPage");
        }

        public ContentPageSheet(ObservableContentPage contentPage) : this(contentPage, contentPage.Title)
        {
        }

        public static string GenerateSheetId(ObservableContentPage contentPage)
        {
            // Null when contentPage is null; otherwise the page Id as text.
            return contentPage?.Id.ToString();
        }

        private ContentPageSheet(ObservableContentPage contentPage, string sheetName)
        {
            SheetName = sheetName;
            SheetId = GenerateSheetId(contentPage);

            InitializeComponent();

            // The Images link is disabled and Information shown before any data exists; with the
            // model still null, the unsaved-changes check in SetNavigation returns false.
            ChangeNavigationLinksActiveness(false);
            SetNavigation(InformationNavigationItem);

            // Loading is queued rather than awaited, so the constructor returns first and the
            // public constructors finish setting SheetId before loading reads it.
            Dispatcher.BeginInvoke(new System.Action(async () =>
            {
                await InitializeSheet(contentPage);
            }));
        }

        private async Task InitializeSheet(ObservableContentPage contentPage)
        {
            await ViewModelInitializer(contentPage);
            // A failed load leaves ContentPage null, so no listeners are attached and the Images
            // link stays off; the retry path calls this method again.
            if (_contentPagePageModel?.ContentPage == null) return;
            SetEventListeners();

            // Enables Images only for pages that already exist.
            ChangeNavigationLinksActiveness(true && SheetId != Constants.ContentPageNewTabIdentifier);
        }

        public string IconText
        {
            get => PublicBase.ActionButtonTextSave;
            // Assignments are ignored; the text is always the save label.
            set { }
        }

        public void OnSaveClick()
        {
            Save(() =>
            {
                App.GetMainWindow().ShowSaveSuccessAnimation();
            });
        }

        #endregion

        #region Screen Logic

        private static ObservableContentPage CreateNewContentPage(int contentCategoryId)
        {
            return new ObservableContentPage(new Models.ContentPage
                {IsActive = true, ContentCategoryId = contentCategoryId, Tags = new List<Models.Tag>()});
        }

        /// <summary>
        /// Checks for unsaved data that WILL be lost if it changes the page - Shows AlertManager
        /// </summary>
        /// <param name="treeViewItem"></param>
        public bool CheckIsChangeData(TreeViewItem treeViewItem)
        {
            // The prompt needs a loaded model, a non-null image list and a page. When
            // ContentPageImages is null, no prompt appears even if the page has edits. Validation
            // errors count as unsaved data too.
            if (_contentPagePageModel?.ContentPageImages != null && (_contentPagePageModel?.ContentPage != null && (_contentPagePageModel.ContentPage.HasErrors || _contentPagePageModel.ContentPage.IsChanged || _contentPagePageModel.ContentPageImages.Any(x => x.IsChanged))))
            {
                AlertManager.ShowAlert(AlertIdentifiers.ContentPageSheetSaveChanges, LocalizationService.Globalization.Translate("HaveUnsavedChanges"), LocalizationService.Globalization.Translate("SaveChanges"), new[]
                {
                    #region Save Action (Save)

                    //Save Action (Save)
                    new AlertAction(LocalizationService.Globalization.Translate("Save"), p =>
                    {
                        // Navigation continues only from the success callback, so an invalid or
                        // failed save keeps the current pane.
                        Save(() =>
                        {
                            App.GetMainWindow().ShowSaveSuccessAnimation();
                            SetNavigation(treeViewItem);
                        });
                    }) ,

                    #endregion

                    #region Discard Action (Discard)

                    //Discard Action (Discard)
                    new AlertAction(LocalizationService.Globalization.Translate("DiscardChanges"), p =>
                    {
                        // Images are reverted and their flags cleared before the page is reverted;
                        // then navigation goes to the requested item.
                        foreach (ObservableContentPageImage contentPageImage in _contentPagePageModel.ContentPageImages)
                        {
                            contentPageImage.RevertChanges();
                            contentPageImage.IsChanged = false;
                        }
                        _contentPagePageModel.ContentPage.RevertChanges();
                        SetNavigation(treeViewItem);
                    }) ,
                    #endregion

                    #region Cancel Action (Cancel)

                    //Cancel Action (Cancel)
                    new AlertAction(LocalizationService.Globalization.Translate("Cancel"), p =>
                    {
                    })

                    #endregion
                });

                // True tells SetNavigation to stop; the chosen alert action navigates later if
                // needed.
                return true;
            }

            return false;
        }

        private void MouseLeftButtonUpNavigation(object sender, RoutedEventArgs e)
        {
            // Only a TreeView sender is handled; its selected item becomes the navigation target.
            if (!(sender is TreeView clickedTreeView))
            {
                return;
            }
            TreeViewItem routeNode = clickedTreeView.SelectedItem as TreeViewItem;

            SetNavigation(routeNode);
        }

        /// <summary>
        /// Runs as a fire-and-forget UI action; successAction runs only when SaveInner reports
        /// success.
        /// </summary>
        private async void Save(System.Action successAction)
        {
            if (_contentPagePageModel == null) return;

            if (_contentPagePageModel.ContentPage != null && _contentPagePageModel.ContentPage.HasErrors)
            {
                AlertManager.ShowAlert(AlertIdentifiers.EditPageMissingData, LocalizationService.Globalization.Translate("Warning"),
                    LocalizationService.Globalization.Translate("MissingOrIncorrectData") + "\r\n" + LocalizationService.Globalization.Translate("FieldValidError"), LocalizationService.Globalization.Translate("Ok"), p =>
                    {
                    });
                // Jumps to Information, where the invalid fields are, without going through
                // SetNavigation, so the unsaved-changes prompt does not appear here.
                ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, InformationNavigationItem);
            }
            else
            {
                if (await SaveInner())
                {
                    successAction?.Invoke();
                }
            }

        }

        private async Task<bool> SaveInner()
        {
            App.GetMainWindow().ShowLoading();
            // The finally block removes the loading overlay even if a save call throws.
            try
            {
                if (SheetId == Constants.ContentPageNewTabIdentifier)
                {
                    // Creates the page; on success the new-page sheet is replaced by a sheet keyed
                    // by the stored page Id, which loads the page again from the service.
                    ObservableContentPage ret = await _contentPagePageModel.OnSave();
                    if (ret == null) return false;

                    // Close the sheet correctly
                    NavigationManager.GetActiveScreen().CloseSheet(Constants.ContentPageNewTabIdentifier);

                    // Open new sheet
                    NavigationManager.SetActiveSheet<ContentPageSheet>(new ContentPageSheet(ret));
                }
                else
                {
                    bool ret = await _contentPagePageModel.OnUpdate();
                    // A false result raises this alert only when the sheet is marked dirty; either
                    // way false is returned, so successAction is skipped.
                    if (!ret && IsDataDirty)
                    {
                        AlertManager.ShowAlert(AlertIdentifiers.Error, LocalizationService.Globalization.Translate("Warning"),
                            LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                            LocalizationService.Globalization.Translate("TryAgainLater"), LocalizationService.Globalization.Translate("Ok"), p =>
                            {
                            });
                        return false;
                    }

                    if (!ret) return false;
                }
                return true;
            }
            finally
            {
                App.GetMainWindow().HideLoading();
            }
        }

        /// <summary>
        /// Receives model data and responds to events
        /// </summary>
        public void SetEventListeners()
        {
            // Handlers attach to the list and page instances present now; lists or a page assigned
            // later are not watched.
            var context = _contentPagePageModel;
            var contentPage = context.ContentPage;
            if (contentPage == null) return;

            context.PropertyChanged += (s, e) =>
            {
                // Mirrors the shop flag into IsDataDirty, so clearing the flag after a successful
                // save also clears the dirty mark.
                if (e.PropertyName == nameof(_contentPagePageModel.SelectedShopsIsChanged))
                    IsDataDirty = _contentPagePageModel.SelectedShopsIsChanged;
            };

            // For existing pages, ViewModelInitializer also hooks SelectedShops_CollectionChanged
            // to this list; both handlers set the same flag.
            _contentPagePageModel.SelectedShops.CollectionChanged += (s, e) =>
            {
                _contentPagePageModel.SelectedShopsIsChanged = true;
            };
            
            context.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(context.ImageUri) && !string.IsNullOrEmpty(context.ImageUri))
                    IsDataDirty = true;
            };

            context.SelectedTags.CollectionChanged += (s, e) =>
            {
                // Marks the page as changed so that tag edits are sent by OnUpdate, which only
                // updates the page when IsChanged is true.
                contentPage.IsChanged = true;
            };



            contentPage.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(contentPage.IsChanged):
                        IsDataDirty = contentPage.IsChanged;
                        break;
                    case nameof(contentPage.Title):
                        if (SheetId != Constants.ContentPageNewTabIdentifier)
                            Dispatcher.BeginInvoke(new System.Action(() => SheetName = contentPage.Title?.ToUpper() ?? ""));
                        break;
                }
            };
        }

        /// <summary>
        /// Sets sheet content page that is the parent of selected tree view item, if selected new item content is null ignores it
        /// </summary>
        /// <param name="treeViewItem"></param>
        public void SetNavigation(TreeViewItem treeViewItem)
        {
            if (treeViewItem == null || Equals(treeViewItem, ActiveTreeViewItem)) 
                return;
            // When unsaved data exists, the alert actions take over and navigate after a save or
            // discard.
            if (CheckIsChangeData(treeViewItem)) //Prevent loss of data
                return;

            if (Equals(treeViewItem, InformationNavigationItem))
                ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, treeViewItem);
            else if (Equals(treeViewItem, ImagesNavigationItem))
            {
                // Images data is refreshed each time that pane is opened.
                ImagesPage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, ImagesPage, treeViewItem);
            }
        }
        #endregion

        #region Card Logic

        /// <summary>
        /// Verileri viewModela yükleyen kod
        /// </summary>
        /// <param name="contentPage"></param>
        public async Task ViewModelInitializer(ObservableContentPage contentPage)
        {
            // DataContext must hold a ContentPagePageModel or the cast throws.
            _contentPagePageModel = (ContentPagePageModel)DataContext;
            // Shop lists are reset first, so SetEventListeners finds a SelectedShops list even
            // when the shop requests fail.
            _contentPagePageModel.Shops = new ObservableList<MultipleSelectionBoxItem>();
            _contentPagePageModel.SelectedShops = new ObservableList<MultipleSelectionBoxItem>();


            ApiResult<IEnumerable<Models.ContentCategory>> getContentCategoryList = await ApolloServiceProxy.ContentCategory.GetList();
            if (!getContentCategoryList.IsSuccessStatusCode)
            {
                // Cancel closes this sheet. Returning here leaves ContentPage unset, which stops
                // InitializeSheet.
                AlertManager.ShowAlert(AlertIdentifiers.ContentCategoriesCouldNotBeLoaded, LocalizationService.Globalization.Translate("AnErrorOccurred"), LocalizationService.Globalization.Translate("ContentCategoriesCanNotBeLoaded"), LocalizationService.Globalization.Translate("Cancel"), LocalizationService.Globalization.Translate("Retry"), delegate (AlertControl a) { NavigationManager.GetActiveScreen().CloseSheet(SheetId); a.Close(); }, async delegate (AlertControl a)
                {
                    a.Close();
                    // A retry restarts loading from the start, and SetEventListeners is then
                    // called by the run that loads the page.
                    await InitializeSheet(contentPage);
                }, true, true);
                return;
            }
            // Categories are sorted by name in descending order; a null result leaves the list
            // null.
            _contentPagePageModel.ContentCategories = getContentCategoryList.Result?.Select(x => new ObservableContentCategory(x)).OrderByDescending(x => x.Name).ToList();

            ApiResult<IList<Models.MemberFilter>> memberFilter = await ApolloServiceProxy.MemberFilter.GetList();
            if (memberFilter.IsSuccessStatusCode)
            {
                // Filled only when the request succeeds; otherwise MemberFilters keeps its
                // previous value.
                _contentPagePageModel.MemberFilters = new List<Tuple<string, string>>
                {
                    new Tuple<string, string>(LocalizationService.Globalization.Translate("PleaseChoose"), null)
                };

                if (memberFilter.Result != null)
                    _contentPagePageModel.MemberFilters.AddRange(
                        memberFilter.Result.Select(x => new Tuple<string, string>(x.Name, x.Guid)));
            }

            ApiResult<IEnumerable<Models.Shop>> shops = await ApolloServiceProxy.Shop.GetList();
            if (shops.IsSuccessStatusCode)
            {
                // On failure Shops stays the empty list set above.
                _contentPagePageModel.Shops =
                    new ObservableList<MultipleSelectionBoxItem>(
                        shops.Result.Select(x =>
                            new MultipleSelectionBoxItem(x.BoardName, null, null)));
            }

            _contentPagePageModel.IsNewContentPage = SheetId == Constants.ContentPageNewTabIdentifier;
            
            if (!_contentPagePageModel.IsNewContentPage)
            {
                // ContentPage bilgileri
                ApiResult<Models.ContentPage> onlineContentPages = await ApolloServiceProxy.ContentPage.Get(contentPage.Id);
                if (!onlineContentPages.IsSuccessStatusCode)
                {
                    AlertManager.ShowAlert(AlertIdentifiers.ContentPageDataCouldNotBeLoaded, LocalizationService.Globalization.Translate("AnErrorOccurred"), LocalizationService.Globalization.Translate("ContentPageCanNotBeLoaded"), LocalizationService.Globalization.Translate("Cancel"), LocalizationService.Globalization.Translate("Retry"), delegate (AlertControl a) { NavigationManager.GetActiveScreen().CloseSheet(SheetId); a.Close(); }, async delegate (AlertControl a)
                    {
                        a.Close();
                        await InitializeSheet(contentPage);
                    }, true, true);
                    return;
                }

                var result = onlineContentPages.Result;
                // The server copy replaces the page object that was passed in; from here on,
                // contentPage refers to it.
                contentPage = new ObservableContentPage(result);


                ApiResult<IEnumerable<Models.ContentPageIncludedShop>> shopIncludedContentPages =
                    await ApolloServiceProxy.ContentPageIncludedShop.GetList(contentPage.Id);

                if (shopIncludedContentPages.IsSuccessStatusCode)
                {
                    _contentPagePageModel.SelectedShops =
                        new ObservableList<MultipleSelectionBoxItem>(shopIncludedContentPages.Result.Select(x
                            => new MultipleSelectionBoxItem(x.ShopBoardName, null, null)));
                    // Hooked after construction, so the initial items raise no change and the flag
                    // stays false until the user edits the list.
                    _contentPagePageModel.SelectedShops.CollectionChanged += SelectedShops_CollectionChanged;
                }

                // Set after the shop lists and before the tag lists, whose setter hooks a handler
                // that writes to ContentPage.Tags.
                _contentPagePageModel.ContentPage = contentPage;
            }
            else
            {
                _contentPagePageModel.ContentPage = contentPage;
            }
            // Both tag lists are reset on every load, so a retry starts from empty lists.
            _contentPagePageModel.Tags = new ObservableList<MultipleSelectionBoxItem>();
            _contentPagePageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>();
            var tags = await ApolloServiceProxy.Tag.GetListByTo(TagTypes.ContentPage.ToString());
            if (tags.IsSuccessStatusCode)
            {
                _contentPagePageModel.Tags = new ObservableList<MultipleSelectionBoxItem>(tags.Result.Select(x =>
                    new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
                // Selected tags come from the page only when the tag request succeeded. Assigning
                // a freshly built list raises no CollectionChanged, so ContentPage.Tags is not
                // rewritten here.
                if (contentPage.Tags.Any())
                {
                    _contentPagePageModel.SelectedTags =
                        new ObservableList<MultipleSelectionBoxItem>(contentPage.Tags.Select(x =>
                            new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
                }
            }

        }

        public void ChangeNavigationLinksActiveness(bool isActive)
        {
            // Only the Images link is toggled; Information stays available.
            SetControlStatus(ImagesNavigationItem, isActive);
        }

        private void SelectedShops_CollectionChanged(object sender, NotifyCollectionChangedEventArgs
            e)
        {
            // Any change to the included-shop list marks the shops for resending on the next save.
            _contentPagePageModel.SelectedShopsIsChanged = true;
        }

        #endregion



    }
}
