/*
 * Code-behind for a sheet that creates a new content type or edits an existing one. The public
 * constructors pick the sheet id, which is either the shared new-tab identifier or the type's Id.
 * Loading is deferred through the dispatcher and runs in a fixed order: ViewModelInitializer fills
 * the page model, SetEventListeners subscribes to what it filled, and then the Information page is
 * shown. Save checks for validation errors, then either creates the type and swaps this sheet for
 * one showing the created type, or updates it in place. Moving between the Information and
 * Categories pages goes through CheckIsChangeData, which can stop the move to ask about unsaved
 * edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.ContentType.Sheets.Sections;
using Models;

namespace Apollo.Windows.Main.Screens.ContentType.Sheets
{
    public partial class ContentTypeSheet : Sheet, ISavable, IParentSheet
    {
        ContentTypePageModel _contentTypePageModel;
        public TreeViewItem ActiveTreeViewItem { get; set; }

        /// <summary>
        /// The private constructor sets SheetId from the new object's Id and queues the loading
        /// work. This body then overwrites SheetId. BeginInvoke queues rather than runs inline, so
        /// the queued work sees the new-tab identifier.
        /// </summary>
        public ContentTypeSheet() : this(CreateNewContentType(), LocalizationService.Globalization.Translate("NewContentType"))
        {
            SheetId = Constants.ContentTypeNewTabIdentifier;
            SheetName = LocalizationService.Globalization.Translate("NewContentType");
        }

        public ContentTypeSheet(ObservableContentType contentType) : this(contentType, contentType.Name)
        {
        }

        public static string GenerateSheetId(ObservableContentType contentType)
        {
            // A null content type gives a null id instead of throwing.
            return contentType?.Id.ToString();
        }

        private ContentTypeSheet(ObservableContentType contentType, string sheetName)
        {
            SheetName = sheetName;
            SheetId = GenerateSheetId(contentType);
            InitializeComponent();

            // The Categories link stays disabled while loading, and afterwards it is enabled only
            // for an existing type.
            ChangeNavigationLinksActiveness(false);

            // The order matters: SetEventListeners needs ContentType and SelectedTags, which
            // ViewModelInitializer assigns. SetNavigation succeeds here because ActiveTreeViewItem
            // is still null, so no unsaved-changes prompt can fire.
            Dispatcher.BeginInvoke(new System.Action(async () =>
            {
                await ViewModelInitializer(contentType);
                SetEventListeners();
                SetNavigation(InformationNavigationItem);
                ChangeNavigationLinksActiveness(SheetId != Constants.ContentTypeNewTabIdentifier);
            }));
        }

        public string IconText
        {
            get => PublicBase.ActionButtonTextSave;
            // The setter ignores assignments, so the text always follows
            // PublicBase.ActionButtonTextSave.
            set { }
        }

        public void OnSaveClick()
        {
            Save(() => { App.GetMainWindow().ShowSaveSuccessAnimation(); });
        }

        private static ObservableContentType CreateNewContentType()
        {
            return new ObservableContentType(new Models.ContentType
            {
                Tags = new List<Tag>()
            });
        }

        public bool CheckIsChangeData(TreeViewItem treeViewItem)
        {
            // No prompt is shown when nothing is loaded, when the active page is not Information,
            // or when the type has neither errors nor changes. The && binds tighter than ||, so
            // the last case is both false together. Returning true tells SetNavigation that the
            // move was intercepted.
            if (_contentTypePageModel?.ContentType == null ||
                !Equals(ActiveTreeViewItem, InformationNavigationItem) ||
                !_contentTypePageModel.ContentType.HasErrors && !_contentTypePageModel.ContentType.IsChanged)
                return false;

            AlertManager.ShowAlert(162,
                LocalizationService.Globalization.Translate("HaveUnsavedChanges"),
                LocalizationService.Globalization.Translate("SaveChanges"),
                new[]
                {
                    new AlertAction(LocalizationService.Globalization.Translate("Save"), p =>
                    {
                        // Navigates to the requested page only if the save succeeds.
                        Save(() =>
                        {
                            App.GetMainWindow().ShowSaveSuccessAnimation();
                            SetNavigation(treeViewItem);
                        });
                    }),
                    new AlertAction(LocalizationService.Globalization.Translate("DiscardChanges"), p =>
                    {
                        // After the revert, SetNavigation runs CheckIsChangeData again. It prompts
                        // again unless the type now has neither errors nor changes.
                        _contentTypePageModel.ContentType.RevertChanges();
                        SetNavigation(treeViewItem);
                    }),
                    new AlertAction(LocalizationService.Globalization.Translate("Cancel"), p =>
                    {
                    })
                });

            return true;
        }

        private void MouseLeftButtonUpNavigation(object sender, RoutedEventArgs e)
        {
            // Only TreeView senders are handled. A selected item that is not a TreeViewItem
            // becomes null, which SetNavigation ignores.
            if (!(sender is TreeView treeView)) return;
            var item = treeView.SelectedItem as TreeViewItem;
            SetNavigation(item);
        }

        private async void Save(System.Action successAction)
        {
            if (_contentTypePageModel == null) return;
            // Validation errors block the save and bring the user back to Information.
            // CheckIsChangeData passes here when the active page is Categories.
            if (_contentTypePageModel.ContentType != null && _contentTypePageModel.ContentType.HasErrors)
            {
                AlertManager.ShowAlert(151, LocalizationService.Globalization.Translate("Warning"),
                    "" + LocalizationService.Globalization.Translate("MissingOrIncorrectData") + "\r\n" + LocalizationService.Globalization.Translate("FieldValidError") + "",
                    LocalizationService.Globalization.Translate("Ok"), p =>
                    {
                    });
                SetNavigation(InformationNavigationItem);
                return;
            }

            if (await SaveInner())
            {
                successAction?.Invoke();
            }
        }

        private async Task<bool> SaveInner()
        {
            // The finally block hides the loading overlay on every exit, including early returns
            // and exceptions.
            App.GetMainWindow().ShowLoading();
            try
            {
                if (SheetId == Constants.ContentTypeNewTabIdentifier)
                {
                    var contentType = await _contentTypePageModel.OnSave();

                    if (contentType == null) return false;
                    
                    // Replaces the new-item tab with a sheet for the created type. That sheet has
                    // a real id, so it reloads the type from the service.
                    NavigationManager.GetActiveScreen().CloseSheet(Constants.ContentTypeNewTabIdentifier);
                    NavigationManager.SetActiveSheet<ContentTypeSheet>(new ContentTypeSheet(contentType));
                }
                else
                {
                    var updateResult = await _contentTypePageModel.OnUpdate();

                    // OnUpdate returns false for a conflict, a failed request or an unchanged
                    // type. The generic error appears only while the sheet is dirty, so saving an
                    // untouched type shows no error.
                    if (!updateResult && IsDataDirty)
                    {
                        AlertManager.ShowAlert(-1,
                            LocalizationService.Globalization.Translate("Warning"),
                            "" + LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"),
                            LocalizationService.Globalization.Translate("Ok"), p => {});
                        return false;
                    }

                    // An update with no changes still counts as a failure, so the success action
                    // does not run.
                    if (updateResult == false) return false;
                }

                return true;
            }
            finally
            {
                App.GetMainWindow().HideLoading();
            }
        }

        public void SetEventListeners()
        {
            var contentType = _contentTypePageModel.ContentType;

            if (contentType == null) return;
            _contentTypePageModel.PropertyChanged += (s, e) =>
            {
                // Any non-empty image URI marks the sheet dirty. Clearing the URI does not reset
                // the flag.
                if (e.PropertyName == nameof(_contentTypePageModel.ImageUri) &&
                    !string.IsNullOrEmpty(_contentTypePageModel.ImageUri))
                {
                    IsDataDirty = true;
                }
            };

            // A tag selection change flags the type as changed. That feeds IsDataDirty through the
            // handler below and lets OnUpdate send. The handler binds to the SelectedTags list
            // current at this point.
            _contentTypePageModel.SelectedTags.CollectionChanged += (s, e) =>
            {
                contentType.IsChanged = true;
            };

            contentType.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(contentType.IsChanged):
                        // IsDataDirty mirrors IsChanged in both directions, so AcceptChanges or
                        // RevertChanges can clear it.
                        IsDataDirty = contentType.IsChanged;
                        break;
                    case nameof(contentType.Name):
                        // Only existing types rename their tab, in upper case, and a null name
                        // gives an empty title. A new tab keeps its "NewContentType" name.
                        if (SheetId != Constants.ContentTypeNewTabIdentifier)
                        {
                            Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                SheetName = contentType.Name?.ToUpper() ?? "";
                            }));
                        }

                        break;
                }
            };
        }

        public void SetNavigation(TreeViewItem treeViewItem)
        {
            // Null items and a reselection of the active page do nothing.
            if (treeViewItem == null || treeViewItem.Equals(ActiveTreeViewItem)) return;
            if (CheckIsChangeData(treeViewItem)) return;

            if (treeViewItem.Equals(InformationNavigationItem))
            {
                ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, treeViewItem);
                return;
            }

            if (treeViewItem.Equals(CategoriesNavigationItem))
            {
                // Category data is reloaded every time the page is shown.
                CategoriesPage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, CategoriesPage, treeViewItem);
            }
        }

        public async Task ViewModelInitializer(ObservableContentType contentType)
        {
            // The DataContext must already be a ContentTypePageModel, otherwise this cast throws.
            _contentTypePageModel = (ContentTypePageModel)DataContext;
            _contentTypePageModel.IsNewContentType = SheetId == Constants.ContentTypeNewTabIdentifier;

            if (!_contentTypePageModel.IsNewContentType)
            {
                // An existing type is fetched again by Id rather than using the object passed in.
                var result = await ApolloServiceProxy.ContentType.Get(contentType.Id);
                if (!result.IsSuccessStatusCode)
                {
                    // Cancel closes this sheet. Retry reruns the initializer and discards the
                    // returned task.
                    AlertManager.ShowAlert(166, LocalizationService.Globalization.Translate("AnErrorOccurred"),
                        "" + LocalizationService.Globalization.Translate("CanNotBeLoaded") + "",
                        LocalizationService.Globalization.Translate("Cancel"), LocalizationService.Globalization.Translate("Retry"),
                        a =>
                        {
                            NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                            a.Close();
                        }, b =>
                        {
                            b.Close();
                            _ = ViewModelInitializer(contentType);
                        });
                    return;
                }
                
                var observableContentType = new ObservableContentType(result.Result);
                _contentTypePageModel.ContentType = observableContentType;
            }
            else
            {
                _contentTypePageModel.ContentType = contentType;
            }

            // Both lists are reset before the fetch, so bindings get empty lists even if it fails.
            // Assigning SelectedTags also hooks the page model's sync handler.
            _contentTypePageModel.Tags = new ObservableList<MultipleSelectionBoxItem>();
            _contentTypePageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>();
            var tagResult = await ApolloServiceProxy.Tag.GetListByTo(TagTypes.ContentType.ToString());
            if (tagResult.IsSuccessStatusCode)
            {
                _contentTypePageModel.Tags = new ObservableList<MultipleSelectionBoxItem>(
                    tagResult.Result.Select(x => new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
                // Tags are preselected only when the tag fetch succeeded and the type already has
                // tags. The items are built from the type's own tags, not from the fetched list.
                if (_contentTypePageModel.ContentType.Tags.Any())
                {
                    _contentTypePageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>(
                        _contentTypePageModel.ContentType.Tags.Select(x =>
                            new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
                }
            }
        }

        public void ChangeNavigationLinksActiveness(bool isActive)
        {
            // Only the Categories link is toggled; Information always stays reachable.
            SetControlStatus(CategoriesNavigationItem, isActive);
        }
    }
}
