#region -- Using Directives --
// StdLib
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Models;
// EXTERNAL
using static ApolloServiceProxy.ContentCategory;
using LocalizationService;
#endregion

namespace Apollo.Windows.Main.Screens.ContentType.Sheets.Sections
  {
    public partial class ContentCategoriesSection
    {
      // -------------------------------------------------------------------
      public ObservableList<MultipleSelectionBoxItem> SelectedTags { get; set; }
      /// <summary>
      /// Set from DataContext on each RefreshData call. The event handlers and the detail dialog
      /// dereference it without a null check, so RefreshData must have run before any of them
      /// fires.
      /// </summary>
      private ContentTypePageModel _parentModel;
      // -------------------------------------------------------------------
      public ContentCategoriesSection()
      {
        InitializeComponent();
      }
      // -------------------------------------------------------------------
      public async void RefreshData()
      {
        // DataContext must be a ContentTypePageModel or the cast throws InvalidCastException. Its
        // ContentType must be set, because its Id is read next.
        _parentModel = (ContentTypePageModel)DataContext;

        // Function.Waiter runs the list request for the current content type, with
        // GridSearchResults passed alongside. The method is async void, so callers cannot await
        // the reload or catch its exceptions.
        var result = await
          Function.Waiter(() => GetList(_parentModel.ContentType.Id),
                GridSearchResults);

        // On a failed response the existing ContentCategories stay as they are and no error is
        // shown.
        if (!result.IsSuccessStatusCode) return;
        // Assigns a new collection sorted by Name rather than filling the old one. For example,
        // server order Sports, Food, Art loads as Art, Food, Sports.
        _parentModel.ContentCategories =
          new ObservableCollection<ObservableContentCategory>(result.Result
                                    .Select(x => new
                                                   ObservableContentCategory(x))
                                    .OrderBy(x => x.Name));
      }
      // -------------------------------------------------------------------
      private void OnEditClick(object sender, RoutedEventArgs e)
      {
        // The menu item's DataContext is the category row the menu was opened from. The cast
        // throws if the item is bound to anything else.
        var model = (ObservableContentCategory)((MenuItem)sender).DataContext;

        ShowDetailModal(model);
      }
      // -------------------------------------------------------------------
      private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
        // A left click opens the text block's own context menu. Blocks without a menu are ignored.
        var menu = ((TextBlock)sender).ContextMenu;
        if (menu == null) return;
        // PlacementTarget is set before IsOpen so the menu is positioned relative to the clicked
        // block.
        menu.PlacementTarget = (TextBlock)sender;
        menu.IsOpen = true;
      }
      // -------------------------------------------------------------------
      private void GridSearchResultsOnPreviewMouseDoubleClick(object         sender,
                                                          MouseButtonEventArgs e)
      {
        // Passes the model's SelectedContentCategory. When that is null, ShowDetailModal opens a
        // blank new-category form instead of an edit form.
        ShowDetailModal(_parentModel.SelectedContentCategory);
      }
      // -------------------------------------------------------------------
      private void AddNewCategory_OnClick(object sender, RoutedEventArgs e)
      {
        // A null model makes ShowDetailModal build a blank category for the current content type.
        ShowDetailModal(null);
      }

      // -------------------------------------------------------------------
      private void SearchBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
      {
        // Enter opens the selected category, or a new-category form when nothing is selected.
        if (e.Key == Key.Enter)
        {
          ShowDetailModal(_parentModel.SelectedContentCategory);
          return;
        }
        // Only Up and Down go further. Every other key returns here, and no key is marked handled.
        if (e.Key != Key.Up && e.Key != Key.Down) return;
        // With no categories there is no row to move to.
        if (_parentModel.ContentCategories == null ||
            !_parentModel.ContentCategories.Any()) return;
        // SelectedIndex is -1 when nothing is selected. From there Down gives 0 and selects the
        // first row, while Up gives -2, which wraps to the last row.
        var currentSelectedIndex = GridSearchResults.SelectedIndex;
        switch (e.Key)
        {
          case Key.Up:
            currentSelectedIndex--;
            break;
          case Key.Down:
            currentSelectedIndex++;
            break;
        }
        // Wraps at both ends using the collection count. With 3 categories, Up from row 0 gives -1
        // and jumps to row 2, and Down from row 2 gives 3 and jumps to row 0. This relies on the
        // grid showing exactly the items of ContentCategories in the same order.
        var maxIndex = _parentModel.ContentCategories.Count;
        if (currentSelectedIndex < 0)
          currentSelectedIndex = maxIndex - 1;
        else if (currentSelectedIndex >= maxIndex)
          currentSelectedIndex = 0;
        GridSearchResults.SelectedIndex = currentSelectedIndex;
      }
      // -------------------------------------------------------------------
      private void ShowDetailModal(ObservableContentCategory model)
      {
        // A null model means a new category. It gets the current content type's id and an empty
        // tag list, so the tag code below can enumerate model.Tags without a null check.
        if (model == null)
          model = new ObservableContentCategory(new ContentCategory()
                                                {
                                                  ContentTypeId  =
                                                    _parentModel.ContentType.Id,
                                                  Tags = new List<Tag>(),
                                                });
        // The dialog body. Its DataContext is the category being edited, so the Name binding below
        // resolves against it.
        var stackpanel = new StackPanel
                         {
                           Margin = new Thickness(0),
                           DataContext = model
                         };

        // Name
        var materialBoxName = new MaterialBox
                              {
                                Header = Globalization.Translate("Name")
                              };

        // Binds the MaterialBox's SelectedValue two-way to the category's Name through the panel's
        // DataContext.
        materialBoxName.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Name")
                                                                     {
                                                                       Mode =
                                                                         BindingMode
                                                                           .TwoWay
                                                                     });

        // The text box is filled once from the model and is not bound. Save reads nameTextBox.Text
        // directly, so typed edits reach the category only when Save copies them.
        var nameTextBox = new TextBox
                          {
                            Text = model.Name,

                          };
        materialBoxName.Content = nameTextBox;
        stackpanel.Children.Add(materialBoxName);

        // Description
        var materialBoxDescription = new MaterialBox
                                     {
                                       Header = Globalization.Translate("Description"),
                                     };
        // Like the name box, this is a one-time copy that Save reads back.
        var descriptionTextBox = new TextBox
                                 {
                                   Text = model.Description
                                 };
        materialBoxDescription.Content = descriptionTextBox;
        stackpanel.Children.Add(materialBoxDescription);

        // Tags
        var materialBoxTags = new MaterialBox
                              {
                                Header = Globalization.Translate("Tags")
                              };
        // Wraps each current tag as a selection item keyed by its Id as a string, which is what
        // lets the change handler below parse the keys back into Guids. Each opening of the dialog
        // replaces the public SelectedTags list.
        SelectedTags =
          new ObservableList<MultipleSelectionBoxItem>(model.Tags
                                                            .Select(x => new
                                                                           MultipleSelectionBoxItem(x.Id
                                                                                               .ToString(), x.Name, x.Color)));
        // Every change to the selection rebuilds the edited tag list in full. Guid.Parse throws if
        // a key is not a Guid string, and a missing colour becomes default.
        var editedTags = model.Tags;
        // editedTags is shared by this lambda and the Save handler. If the selection never
        // changes, Save works with the original model.Tags object itself rather than a rebuilt
        // list.
        SelectedTags.CollectionChanged +=
          (sender, args) => editedTags = new ObservableList<Tag>(SelectedTags
                                                                   .Select(x => new
                                                                                  Tag()
                                                                                  {
                                                                                    Id =
                                                                                      Guid
                                                                                        .Parse(x.Key),
                                                                                    Name =
                                                                                      x.Value,
                                                                                    Color =
                                                                                      x.Color
                                                                                       .GetValueOrDefault(),
                                                                                  }));
        // Items offers every tag from the parent model. SelectedItems is the list whose changes
        // drive editedTags.
        var tagsSelectionBox = new MultipleSelectionBox
                            {
                              Items          = _parentModel.Tags,
                              SelectedItems  = SelectedTags
                            };
        materialBoxTags.Content = tagsSelectionBox;
        stackpanel.Children.Add(materialBoxTags);

        // This hidden box carries the category Id as text. Save compares it with "0" to choose
        // between creating and updating.
        var contentId = new TextBox{Text = model.Id.ToString(), Visibility = Visibility.Collapsed};
        stackpanel.Children.Add(contentId);


        // Shows the dialog with an empty Cancel callback and an async Save callback. Save closes
        // the dialog itself only after the server accepts the change, so after a validation or
        // server error the form stays open with the user's input.
        AlertManager.ShowAlert(167,
                               Globalization.Translate("ContentCategory"),
                               stackpanel,
                               Globalization.Translate("Cancel"),
                               Globalization.Translate("Save"),
                               a =>
                               {

                               },
                               async a =>
                               {
                                 // A fresh entity is built from the text boxes, so validation
                                 // always checks what was typed. MallCode comes from the current
                                 // mall state, and Tags is a new list copied from editedTags by
                                 // ToList.
                                 var entity
                                   = new
                                     ObservableContentCategory(new
                                                                 ContentCategory
                                                                 {
                                                                   ContentTypeId  = _parentModel.ContentType.Id,
                                                                   Name           = nameTextBox.Text,
                                                                   Description    = descriptionTextBox.Text,
                                                                   MallCode       = State.CurrentMallInfo.Code,
                                                                   Tags = editedTags.ToList(),
                                                                 });

                                 // HasErrors comes from this newly built object. When it is set, a
                                 // warning is shown and the handler returns before any request.
                                 if (entity.HasErrors)
                                   {
                                     AlertManager.ShowAlert(151,
                                                            Globalization
                                                              .Translate("Warning"),
                                                            Globalization
                                                              .Translate("MissingOrIncorrectData") +
                                                            "\r\n" +
                                                            Globalization
                                                              .Translate("FieldValidError"),
                                                            Globalization
                                                              .Translate("Ok"),
                                                            p => { },
                                                            true);
                                     return;
                                   }

                                 // An Id text of "0" takes the create path. Any other value is
                                 // treated as an existing category and goes to Update.
                                 if (contentId.Text.Equals("0"))
                                   {
                                     // Create sends the validated entity built above, not the
                                     // model the dialog was opened with.
                                     var result = await Create(entity.Entity);

                                     // A 409 Conflict is reported as an existing record, and any
                                     // other failure as a generic save failure.
                                     if (!result.IsSuccessStatusCode)
                                       {
                                         AlertManager.ShowAlert(168,
                                                                Globalization
                                                                  .Translate("Error"),
                                                                result.StatusCode ==
                                                                HttpStatusCode
                                                                  .Conflict
                                                                  ? Globalization
                                                                    .Translate("ExistRecord")
                                                                  : Globalization
                                                                    .Translate("SavingFailed"),
                                                                Globalization
                                                                  .Translate("Close"),
                                                                s => { },
                                                                true);
                                         return;
                                       }
                                     // Creates the collection when no list was ever loaded, so the
                                     // first category can still be added.
                                     if (_parentModel.ContentCategories == null)
                                       _parentModel.ContentCategories = new ObservableCollection<ObservableContentCategory>();
                                     // Appends the category as returned by the server, so it
                                     // carries whatever values the server sent back. The new item
                                     // is added at the end, not sorted into the Name order that
                                     // RefreshData produced.
                                     _parentModel.ContentCategories
                                                 .Add(new
                                                        ObservableContentCategory(result
                                                                                .Result));
                                     // The dialog closes only once the created category is in the
                                     // list.
                                     a.Close();
                                   }
                                 else
                                   {
                                     // Single throws if no category, or more than one, has this
                                     // Id, for example when the list was reloaded without it.
                                     // ContentCategories must not be null here.
                                     _parentModel.SelectedContentCategory = _parentModel.ContentCategories.Single(c => c.Id == model.Id);
                                     var cat = _parentModel.SelectedContentCategory;
                                     // The list item is changed in place before the update request
                                     // is sent.
                                     cat.Name = nameTextBox.Text;
                                     cat.Description = descriptionTextBox.Text;
                                     cat.Tags = editedTags;

                                     // The first argument is the name before editing when the
                                     // model tracks an original value, and its current Name
                                     // otherwise. The service receives that name together with the
                                     // changed entity.
                                     var result =
                                       await
                                         ApolloServiceProxy.ContentCategory.Update(model.GetOriginalValue("Name")?.ToString() ?? model.Name , cat.Entity);

                                     // Failures are handled the same way as on the create path:
                                     // Conflict means an existing record, anything else a failed
                                     // save.
                                     if (!result.IsSuccessStatusCode)
                                       {
                                         AlertManager.ShowAlert(168,
                                                                Globalization
                                                                  .Translate("Error"),
                                                                result.StatusCode ==
                                                                HttpStatusCode
                                                                  .Conflict
                                                                  ? Globalization
                                                                    .Translate("ExistRecord")
                                                                  : Globalization
                                                                    .Translate("SavingFailed"),
                                                                Globalization
                                                                  .Translate("Close"),
                                                                s => { },
                                                                true);
                                         return;
                                       }

                                     _parentModel.SelectedContentCategory.Name =
                                       nameTextBox.Text;
                                     _parentModel.SelectedContentCategory.Description =
                                       descriptionTextBox.Text;

                                     // Closed only after the server accepts the update.
                                     a.Close();

                                   }
                               });

      }
      // -------------------------------------------------------------------
    }
  }
