/*
 * Lists the push-notification trigger templates for the current mall and lets the user add, edit
 * and delete them. RefreshData takes the MallSettingsModel from DataContext, and InitData reloads
 * both the template list and the member filter list into it. Every successful create, update or
 * delete calls InitData again. OpenModal builds an edit form in code, bound to one
 * ObservablePushNotificationTriggerTemplate, and shows it through AlertManager. A property-changed
 * handler on the model shows or hides the member-update fields and calls ModalContentCreator,
 * which rebuilds the old and new value editors for the chosen Member property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using LocalizationService;
using Models;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    public partial class PushNotificationTriggerTemplateSection : Sheet
    {
        /// <summary>
        /// Set only in RefreshData, and read by every handler and by InitData, so RefreshData must
        /// run before any of them or they hit a null reference.
        /// </summary>
        private MallSettingsModel _parentModel;

        public PushNotificationTriggerTemplateSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast throws if DataContext is some other type. A null DataContext passes the cast,
        /// and InitData then fails on its first assignment.
        /// </summary>
        public async void RefreshData()
        {
            _parentModel = (MallSettingsModel) DataContext;

            await InitData();
        }

        private async Task InitData()
        {
            // The list is emptied before the request, so stale rows are not shown while the
            // service call is pending.
            _parentModel.PushNotificationTriggerTemplates = new ObservableCollection<ObservablePushNotificationTriggerTemplate>();

            var pushNotificationTriggerTemplates = await Function.Waiter(async () => await ApolloServiceProxy.PushNotificationTriggerTemplate.GetList(), ListView);
            // On success each entity is wrapped and the list is ordered by TriggerTypeId. On
            // failure the list is left empty and no alert is shown.
            _parentModel.PushNotificationTriggerTemplates = pushNotificationTriggerTemplates.IsSuccessStatusCode
                ? new ObservableCollection<ObservablePushNotificationTriggerTemplate>(pushNotificationTriggerTemplates.Result.Select(x => new ObservablePushNotificationTriggerTemplate(x)).OrderBy(u => u.TriggerTypeId).ToList())
                : new ObservableCollection<ObservablePushNotificationTriggerTemplate>();

            //-- Filters

            _parentModel.MemberFilters = new List<Models.MemberFilter>() {new Models.MemberFilter() {Name = Globalization.Translate("PleaseChoose"), Guid = null}};

            // The list already holds a "PleaseChoose" entry with a null Guid. A template whose
            // MemberFilterId is null therefore matches it in the member filter combo box built in
            // OpenModal.
            var filters = await ApolloServiceProxy.MemberFilter.GetList();

            // On a failed call or a null result, the list keeps only the placeholder entry.
            if (!filters.IsSuccessStatusCode || filters.Result == null) return;

            _parentModel.MemberFilters.AddRange(filters.Result);
        }

        /// <summary>
        /// Opens the clicked text block's context menu anchored to that block on a left click. A
        /// block without a menu does nothing.
        /// </summary>
        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var textBlock = (TextBlock) sender;
            var contextMenu = textBlock.ContextMenu;
            if (contextMenu == null) return;

            contextMenu.PlacementTarget = textBlock;
            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// The template comes from the clicked menu item's DataContext. It becomes the selection
        /// before the delete request is sent.
        /// </summary>
        private async void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            var model = (ObservablePushNotificationTriggerTemplate) ((MenuItem) sender)?.DataContext;

            if (model == null)
                return;

            _parentModel.SelectedPushNotificationTriggerTemplate = model;
            var result = await ApolloServiceProxy.PushNotificationTriggerTemplate.Delete(_parentModel.SelectedPushNotificationTriggerTemplate.Id);

            // On failure an error alert is shown and the list is not reloaded, so the row stays
            // visible.
            if (!result.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(-1, Globalization.Translate("Error"), Globalization.Translate("AnErrorOccurred"), Globalization.Translate("Close"), x => { x.Close(); }, true);

                return;
            }

            await InitData();
        }

        /// <summary>
        /// Any key pressed while the list has focus opens the form for the current selection. With
        /// no selection the value is null, and OpenModal then builds a new record.
        /// </summary>
        private async void OpenDetailModal_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            await OpenModal(_parentModel.SelectedPushNotificationTriggerTemplate);
        }

        private async void OpenDetailModal_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            await OpenModal(_parentModel.SelectedPushNotificationTriggerTemplate);
        }

        /// <summary>
        /// The menu item's DataContext is the row it was opened on, so this edits that row whatever
        /// the list selection is.
        /// </summary>
        private async void OpenDetailModal_OnClick(object sender, RoutedEventArgs e)
        {
            var model = (ObservablePushNotificationTriggerTemplate) ((MenuItem) sender).DataContext;
            await OpenModal(model);
        }

        /// <summary>
        /// Passing null makes OpenModal create a blank record and save it with Create rather than
        /// Update.
        /// </summary>
        private async void OpenNewRecordModal_OnClick(object sender, RoutedEventArgs e)
        {
            await OpenModal(null);
        }

        private async Task OpenModal(ObservablePushNotificationTriggerTemplate model)
        {
            // No form is built until the current mall has a push notification provider.
            if (State.CurrentMallInfo.PushNotificationProvider == null)
            {
                AlertManager.ShowAlert(0, Globalization.Translate("Warning"), "ShouldChooseThePushNotificationProvider", Globalization.Translate("Close"), x => { }, true);

                return;
            }

            var isNewRecord = false;

            if (model == null)
            {
                // New records start with TriggerTypeId 0, active, and tied to the current mall's
                // code.
                model = new ObservablePushNotificationTriggerTemplate(new PushNotificationTriggerTemplate
                {
                    TriggerTypeId = 0,
                    IsActive = true,
                    MallCode = State.CurrentMallInfo.Code
                });

                isNewRecord = true;
            }

            var dictionaries = Dictionaries.Instance;

            // Every binding below uses a bare property path, so all of them resolve against this
            // panel's DataContext, the edited model.
            var sp = new StackPanel
            {
                Margin = new Thickness(0),
                DataContext = model
            };

            var activeBox = new MaterialBox
            {
                Header = Globalization.Translate("IsActive"),
            };
            activeBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("IsActive"));

            // The initial SelectedValue is replaced by the two-way binding set next, which takes
            // its value from model.IsActive.
            var activeComboBox = new ComboBox
            {
                ItemsSource = dictionaries.ActivePassive,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value",
                SelectedValue = isNewRecord || model.IsActive
            };
            activeComboBox.SetBinding(Selector.SelectedValueProperty, new Binding("IsActive") {Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});
            activeBox.Content = activeComboBox;

            sp.Children.Add(activeBox);

            // The trigger type combo writes TriggerTypeId straight to the model, and that change
            // drives the handler further down.
            var triggerTypeBox = new MaterialBox
            {
                Header = Globalization.Translate("PushTriggerType")
            };
            triggerTypeBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("TriggerTypeId"));

            var triggerTypeComboBox = new ComboBox
            {
                ItemsSource = dictionaries.PushTriggerType,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value",
                SelectedValue = model.TriggerTypeId
            };
            triggerTypeComboBox.SetBinding(Selector.SelectedValueProperty, new Binding("TriggerTypeId") {Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});
            triggerTypeBox.Content = triggerTypeComboBox;

            sp.Children.Add(triggerTypeBox);

            // Holds the field, old value and new value editors. It is shown only for the
            // MemberUpdate trigger type.
            var memberUpdateTriggerSp = new StackPanel
            {
                Visibility = Visibility.Collapsed
            };

            //-- get editable Member properties
            var propertyInfo = typeof(Member).GetProperties().Where(x => x.CustomAttributes.All(y => y.AttributeType.Name != "ReadOnlyAttribute" && y.AttributeType.Name != "NotSqlColumnAttribute" && y.AttributeType.Name != "ExcelIgnoreAttribute"))
                .ToList();

            // Maps each Member property that survived the attribute-name filter to its translated
            // label. For example, a property named "Gender" becomes key "Gender" with the
            // translation of "Gender" as its text. The same property list is passed to
            // ModalContentCreator to look up the chosen field's type.
            var fieldDictionary = propertyInfo.ToDictionary(x => x.Name, y => Globalization.Translate(y.Name));

            var fieldMbox = new MaterialBox
            {
                Header = Globalization.Translate("UpdatedField")
            };

            fieldMbox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Field"));

            // Shows the translated label and stores the property name in Field.
            var fieldComboBox = new ComboBox
            {
                ItemsSource = fieldDictionary,
                DisplayMemberPath = "Value",
                SelectedValuePath = "Key",
                SelectedValue = model.Field
            };

            fieldComboBox.SetBinding(Selector.SelectedValueProperty, new Binding("Field") {Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});
            fieldMbox.Content = fieldComboBox;

            memberUpdateTriggerSp.Children.Add(fieldMbox);

            // The old and new value boxes get no content here. ModalContentCreator fills them once
            // a field is known.
            var oldValueMbox = new MaterialBox
            {
                Header = Globalization.Translate("OldValue"),
            };

            oldValueMbox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("FromValue"));

            memberUpdateTriggerSp.Children.Add(oldValueMbox);

            var newValueMbox = new MaterialBox
            {
                Header = Globalization.Translate("NewValue")
            };
            newValueMbox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ToValue"));

            memberUpdateTriggerSp.Children.Add(newValueMbox);

            sp.Children.Add(memberUpdateTriggerSp);

            // Runs for every change of the model's properties while it is shown in this form. The
            // first matching case wins, so the guarded TriggerTypeId case must stay above the
            // plain one.
            model.PropertyChanged += async (o, args) =>
            {
                switch (args.PropertyName)
                {
                    case "TriggerTypeId" when model.TriggerTypeId == (int)PushTriggerType.MemberUpdate:
                        // Switching to MemberUpdate preselects the first editable Member property,
                        // so a field is always chosen.
                        model.Field = fieldDictionary.First().Key;
                        memberUpdateTriggerSp.Visibility = Visibility.Visible;
                        break;
                    case "TriggerTypeId":
                        // Any other trigger type hides the member-update editors and clears all
                        // three values, so no stale member-update data is saved.
                        memberUpdateTriggerSp.Visibility = Visibility.Collapsed;
                        model.Field = model.FromValue = model.ToValue = null;
                        break;

                    case "Field":
                        // Old values belong to the previous field, so they are cleared before the
                        // editors are rebuilt for the new field's type.
                        model.FromValue = model.ToValue = null;
                        await ModalContentCreator(model, propertyInfo, dictionaries, oldValueMbox, newValueMbox);
                        break;
                }
            };

            var memberFilterBox = new MaterialBox
            {
                Header = Globalization.Translate("MemberFilter")
            };
            memberFilterBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("MemberFilterId"));

            // SelectedValuePath is "Guid", so MemberFilterId holds the chosen filter's Guid, or
            // null for the placeholder entry.
            var memberFilterComboBox = new ComboBox
            {
                ItemsSource = _parentModel.MemberFilters,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Guid",
                SelectedValue = model.MemberFilterId
            };

            memberFilterComboBox.SetBinding(Selector.SelectedValueProperty, new Binding("MemberFilterId") {Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});
            memberFilterBox.Content = memberFilterComboBox;

            sp.Children.Add(memberFilterBox);

            //-- Title Content

            var titleContentBox = new MaterialBox
            {
                Header = Globalization.Translate("TitleContent"),
            };
            titleContentBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("TitleContent"));

            sp.Children.Add(titleContentBox);

            // Content assist offers the placeholder display values, which is the form the text
            // takes while it is being edited.
            var astTitleContent = new RichTextBoxEx
            {
                AcceptsReturn = true,
                AutoAddWhiteSpaceAfterTriggered = false,
                Width = 350,
                ContentAssistSource = dictionaries.TriggerPlaceholders.Select(x => x.Value).ToList()
            };

            // Turns stored tokens into their display values for editing. With a key K and value V,
            // "Hi [K]" becomes "Hi V". Null content stays null.
            foreach (var keyValue in dictionaries.TriggerPlaceholders)
                model.TitleContent = model.TitleContent?.Replace("[" + keyValue.Key + "]", keyValue.Value);

            // The rich text box is not bound, so its text is set here and read back in the Save
            // action.
            astTitleContent.SetText(model.TitleContent);

            titleContentBox.Content = new Grid {Width = 350, Children = {astTitleContent}};
            sp.Children.Add(new Label {Content = Globalization.Translate("TryTypeAtPlaceholderSuggestion")});

            var templateContentBox = new MaterialBox
            {
                Header = Globalization.Translate("TemplateContent")
            };
            templateContentBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("TemplateContent"));

            sp.Children.Add(templateContentBox);

            // Same setup as the title editor but taller, for longer template bodies.
            var astTemplateContent = new RichTextBoxEx
            {
                AcceptsReturn = true,
                AutoAddWhiteSpaceAfterTriggered = false,
                Height = 70,
                Width = 350,
                ContentAssistSource = dictionaries.TriggerPlaceholders.Select(x => x.Value).ToList()
            };

            // Same key-to-value conversion as for the title, applied to the template body.
            foreach (var keyValue in dictionaries.TriggerPlaceholders)
                model.TemplateContent = model.TemplateContent?.Replace("[" + keyValue.Key + "]", keyValue.Value);

            astTemplateContent.SetText(model.TemplateContent);

            templateContentBox.Content = new Grid {Width = 350, Children = {astTemplateContent}};
            sp.Children.Add(new Label {Content = Globalization.Translate("TryTypeAtPlaceholderSuggestion")});

            // Builds the value editors for an existing Field before the form opens. For a new
            // record Field is null, so the call returns at once and the boxes stay empty.
            await ModalContentCreator(model, propertyInfo, dictionaries, oldValueMbox, newValueMbox);

            // The PropertyChanged handler reacts only to later changes, so an existing
            // MemberUpdate record must be made visible here.
            if (model.TriggerTypeId == (int)PushTriggerType.MemberUpdate)
            {
                memberUpdateTriggerSp.Visibility = Visibility.Visible;
            }

            // Titled Edit or Add, and the empty-string fallback covers a missing translation.
            // Close discards nothing explicitly, but edits made through the bindings are already
            // on the model object.
            AlertManager.ShowAlert(272, !isNewRecord ? Globalization.Translate("Edit") ?? "" : Globalization.Translate("Add") ?? "", sp,
                new List<AlertAction>
                {
                    new AlertAction(Globalization.Translate("Close"), (p) => { }, true),
                    new AlertAction(Globalization.Translate("Save"), async (p) =>
                    {
                        // Both rich text boxes are read back manually because they have no binding
                        // to the model.
                        model.TemplateContent = astTemplateContent.GetText();
                        model.TitleContent = astTitleContent.GetText();

                        // Reverses the opening conversion, so each display value V is stored again
                        // as "[K]".
                        foreach (var keyValue in dictionaries.TriggerPlaceholders)
                        {
                            model.TemplateContent = model.TemplateContent?.Replace(keyValue.Value, "[" + keyValue.Key + "]");
                            model.TitleContent = model.TitleContent?.Replace(keyValue.Value, "[" + keyValue.Key + "]");
                        }

                        // Blank text is stored as null, which also covers values emptied by a text
                        // box.
                        if (string.IsNullOrWhiteSpace(model.FromValue))
                        {
                            model.FromValue = null;
                        }

                        if (string.IsNullOrWhiteSpace(model.ToValue))
                        {
                            model.ToValue = null;
                        }

                        // Create for a record built in this modal, Update otherwise. After a
                        // failure the modal stays open with the entered edits after the error
                        // alert.
                        var success = isNewRecord
                            ? (await ApolloServiceProxy.PushNotificationTriggerTemplate.Create(model.Entity)).IsSuccessStatusCode
                            : (await ApolloServiceProxy.PushNotificationTriggerTemplate.Update(model.Entity)).IsSuccessStatusCode;

                        if (!success)
                        {
                            AlertManager.ShowAlert(138, Globalization.Translate("Error"), Globalization.Translate("UnableToProcess"), Globalization.Translate("Close"), x => { }, true);

                            return;
                        }

                        // The list is reloaded before the form closes, so it shows the saved
                        // record.
                        await InitData();
                        p.Close();
                    }, false)
                }, 70);
        }

        /// <summary>
        /// Replaces the content of the old and new value boxes with editors suited to the Member
        /// property named in model.Field. It runs once when the form opens and again each time
        /// Field changes.
        /// </summary>
        private static async Task ModalContentCreator(ObservablePushNotificationTriggerTemplate model, List<PropertyInfo> propertyInfos, Dictionaries dictionaries,
            MaterialBox oldValueMbox, MaterialBox newValueMbox)
        {
            // With no matching property, for example while Field is null, the method returns and
            // the boxes keep their previous content.
            var propertyInfo = propertyInfos.FirstOrDefault(x => x.Name == model.Field);

            if (propertyInfo == null) return;

            // Both combo boxes are created and bound up front. They are placed in the form only if
            // they get items, either in the bool branch or in the final check.
            var fromValueComboBox = new ComboBox
            {
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value",
                SelectedValue = model.FromValue
            };
            fromValueComboBox.SetBinding(Selector.SelectedValueProperty, new Binding("FromValue") {Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

            var toValueComboBox = new ComboBox
            {
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value",
                SelectedValue = model.ToValue
            };
            toValueComboBox.SetBinding(Selector.SelectedValueProperty, new Binding("ToValue") {Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

            switch (propertyInfo.Name)
            {
                // These four fields read a Dictionaries property with the same name through
                // reflection. If that property is missing or has another type, the source is null
                // and the final check leaves the old editors in place.
                case "Gender":
                case "MaritalStatus":
                case "Education":
                case "WorkArea":

                    var property =
                        typeof(Dictionaries).GetProperty(propertyInfo.Name)?.GetValue(dictionaries) as IEnumerable<MultiLanguageDictionaryEntry>;

                    fromValueComboBox.ItemsSource = toValueComboBox.ItemsSource = property;

                    break;

                case "Nationality":
                    // Nationality pairs are converted to NameValue entries, using the key as name
                    // and the value as value.
                    fromValueComboBox.ItemsSource = toValueComboBox.ItemsSource = dictionaries.Nationality.Select(x => new NameValue(x.Key, x.Value));

                    break;

                case "OccupationName":

                    // Fetched from the service each time this field is chosen. On failure the
                    // method returns and the previous editors remain.
                    var occupations = await ApolloServiceProxy.Occupation.GetList();

                    if (!occupations.IsSuccessStatusCode)
                        return;

                    // The name serves as both the shown text and the stored value, so FromValue
                    // and ToValue hold occupation names.
                    var occupationNameValues = occupations.Result.Select(x => new NameValue(x.Name, x.Name)).ToList();
                    fromValueComboBox.ItemsSource = toValueComboBox.ItemsSource = occupationNameValues;

                    break;

                case "Type":

                    var memberTypes = await ApolloServiceProxy.MemberType.GetList();

                    if (!memberTypes.IsSuccessStatusCode)
                        return;

                    // As with occupations, member type names are stored as the values.
                    var memberTypeNameValues = memberTypes.Result.Select(x => new NameValue(x.Name, x.Name)).ToList();

                    fromValueComboBox.ItemsSource = toValueComboBox.ItemsSource = memberTypeNameValues;

                    break;

                // Other fields get an editor chosen by the property's CLR type. Text boxes are the
                // fallback for every type not listed.
                default:

                    var fromValueTextBox = new TextBox {Text = model.FromValue};
                    fromValueTextBox.SetBinding(TextBox.TextProperty, new Binding("FromValue") {Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

                    var toValueTextBox = new TextBox {Text = model.ToValue};
                    toValueTextBox.SetBinding(TextBox.TextProperty, new Binding("ToValue") {Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

                    if (propertyInfo.PropertyType == typeof(bool) || propertyInfo.PropertyType == typeof(bool?))
                    {
                        // A nullable bool gets the NullYesNo list, which presumably includes a
                        // null choice; a plain bool gets YesNo.
                        IEnumerable<MultiLanguageDictionaryEntry> yesNoDictionary = propertyInfo.PropertyType == typeof(bool) ? dictionaries.YesNo : dictionaries.NullYesNo;
                        fromValueComboBox.ItemsSource = toValueComboBox.ItemsSource = yesNoDictionary;

                        oldValueMbox.Content = fromValueComboBox;
                        newValueMbox.Content = toValueComboBox;
                    }
                    else if (propertyInfo.PropertyType == typeof(int) || propertyInfo.PropertyType == typeof(int?) || propertyInfo.PropertyType == typeof(long) || propertyInfo.PropertyType == typeof(long?))
                    {
                        oldValueMbox.Content = fromValueTextBox;
                        newValueMbox.Content = toValueTextBox;
                    }
                    else if (propertyInfo.PropertyType == typeof(DateTime) || propertyInfo.PropertyType == typeof(DateTime?))
                    {
                        // The date pickers show only the date and hide the time picker and
                        // spinners.
                        var fromValueDateTimePicker = new DateTimePicker
                        {
                            AllowSpin = false,
                            TimePickerVisibility = Visibility.Hidden,
                            TimePickerAllowSpin = false,
                            TextAlignment = TextAlignment.Left,
                            AutoCloseCalendar = true,
                            ShowButtonSpinner = false,
                            Format = DateTimeFormat.ShortDate,
                        };
                        fromValueDateTimePicker.SetBinding(UpDownBase<DateTime?>.ValueProperty, new Binding("FromValue") {Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

                        var toValueDateTimePicker = new DateTimePicker
                        {
                            AllowSpin = false,
                            TimePickerVisibility = Visibility.Hidden,
                            TimePickerAllowSpin = false,
                            TextAlignment = TextAlignment.Left,
                            AutoCloseCalendar = true,
                            ShowButtonSpinner = false,
                            Format = DateTimeFormat.ShortDate
                        };

                        toValueDateTimePicker.SetBinding(UpDownBase<DateTime?>.ValueProperty, new Binding("ToValue") {Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

                        oldValueMbox.Content = fromValueDateTimePicker;
                        newValueMbox.Content = toValueDateTimePicker;
                    }
                    else
                    {
                        oldValueMbox.Content = fromValueTextBox;
                        newValueMbox.Content = toValueTextBox;
                    }

                    break;
            }

            // Places the lookup combo boxes for the named-field cases. It also repeats the bool
            // assignment, and is skipped whenever either source is null.
            if (fromValueComboBox.ItemsSource != null && toValueComboBox.ItemsSource != null)
            {
                oldValueMbox.Content = fromValueComboBox;
                newValueMbox.Content = toValueComboBox;
            }
        }
    }
}
