/*
 * Loads, lists, deletes and edits SMS trigger templates for the mall settings sheet. RefreshData
 * takes the MallSettingsModel from the DataContext. InitData then fills that model's template
 * list, sorted by trigger type, and its member filter list from the service proxy. Delete, add and
 * edit all call InitData again after a successful server call. OpenModal builds the edit form in
 * code and binds each editor to one ObservableSmsTriggerTemplate, and a PropertyChanged handler on
 * that model swaps panels and clears dependent values when the trigger type or field changes.
 * ModalContentCreator picks the old/new value editors from the selected Member property, and
 * template placeholders are stored as "[Key]" but shown as their display text while editing.
 */
using ApolloServiceProxy;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using LocalizationService;
using Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using Application = System.Windows.Application;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    public partial class SmsTriggerTemplateSection : Sheet
    {
        /// <summary>
        /// Set only in RefreshData, so RefreshData must run before InitData or any of the event
        /// handlers, all of which dereference this field.
        /// </summary>
        private MallSettingsModel _parentModel;

        #region Constructor

        public SmsTriggerTemplateSection()
        {
            InitializeComponent();
        }

        #endregion

        #region Main Methods

        /// <summary>
        /// The cast throws if the DataContext is some other type, and a null DataContext makes
        /// InitData fail on its first line.
        /// </summary>
        public async void RefreshData()
        {
            _parentModel = (MallSettingsModel)DataContext;
            await InitData();
        }

        private async Task InitData()
        {
            // The list is replaced with an empty collection before the request, so the old rows
            // disappear while Function.Waiter runs against the ListView.
            _parentModel.SmsTriggerTemplates = new ObservableCollection<ObservableSmsTriggerTemplate>();
            var result = await Function.Waiter(async () => await ApolloServiceProxy.SmsTriggerTemplate.GetList(), ListView);

            // On a failed request the list stays empty instead of keeping earlier rows. On success
            // each entity is wrapped and the rows are sorted by TriggerTypeId, ascending.
            _parentModel.SmsTriggerTemplates = result.IsSuccessStatusCode
                ? new ObservableCollection<ObservableSmsTriggerTemplate>(result.Result
                    .Select(x => new ObservableSmsTriggerTemplate(x)).OrderBy(u => u.TriggerTypeId).ToList())
                : new ObservableCollection<ObservableSmsTriggerTemplate>();

            // The first entry has a null Guid, so the member filter combo box, whose
            // SelectedValuePath is Guid, selects this "PleaseChoose" row for a template whose
            // MemberFilterId is null.
            _parentModel.MemberFilters = new List<Models.MemberFilter>
            {
                new Models.MemberFilter { Name =  Globalization.Translate("PleaseChoose"), Guid = null }
            };

            // A failed request or a null result leaves only the placeholder entry in the list.
            var memberFilters = await ApolloServiceProxy.MemberFilter.GetList();
            if (memberFilters.IsSuccessStatusCode && memberFilters.Result != null)
            {
                _parentModel.MemberFilters.AddRange(memberFilters.Result);
            }
        }

        #endregion

        #region UI Events

        /// <summary>
        /// The sender must be a TextBlock, or the cast throws. A TextBlock with no context menu is
        /// ignored; otherwise the menu opens anchored to that TextBlock.
        /// </summary>
        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var contextMenu = ((TextBlock)sender).ContextMenu;
            if (contextMenu == null)
            {
                return;
            }

            contextMenu.PlacementTarget = (UIElement)sender;
            contextMenu.IsOpen = true;
        }

        #region Context Menu Actions

        private async void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            // The row comes from the menu item's DataContext. A sender that is not a MenuItem, or
            // one whose data is not a template, ends the handler without any request.
            var template = (sender as MenuItem)?.DataContext as ObservableSmsTriggerTemplate;
            if (template == null)
            {
                return;
            }

            // The clicked row also becomes the parent model's selection before its Id is sent. On
            // failure an alert is shown and the list is left as it was; on success the whole list
            // is reloaded.
            _parentModel.SelectedSmsTriggerTemplate = template;
            var answer = await ApolloServiceProxy.SmsTriggerTemplate.Delete(_parentModel.SelectedSmsTriggerTemplate.Id);
            if (!answer.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(-1, Globalization.Translate("Error"),
                    Globalization.Translate("AnErrorOccurred"), Globalization.Translate("Close"),
                    x => x.Close(), true, null);
                return;
            }

            await InitData();
        }

        #endregion

        #region New & Edit One

        /// <summary>
        /// Event handeller for ListView key press
        /// </summary>
        private async void OpenDetailModal_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter) return;
            // When nothing is selected, null is passed, which opens the add form.
            await OpenModal(_parentModel.SelectedSmsTriggerTemplate);
        }
        /// <summary>
        /// Event handeller for ListView double click
        /// </summary>
        private async void OpenDetailModal_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opens the current selection, or the add form when nothing is selected, because
            // OpenModal treats null as a new record.
            await OpenModal(_parentModel.SelectedSmsTriggerTemplate);
        }
        /// <summary>
        /// Event handeller for contextMenu edit button
        /// </summary>
        private async void OpenDetailModal_OnClick(object sender, RoutedEventArgs e)
        {
            // If the menu item's DataContext is not a template, null is passed and the add form
            // opens instead of an edit form.
            var template = (sender as MenuItem)?.DataContext as ObservableSmsTriggerTemplate;
            await OpenModal(template);
        }
        /// <summary>
        /// Event handeller for new record button
        /// </summary>
        private async void OpenNewRecordModal_OnClick(object sender, RoutedEventArgs e)
        {
            await OpenModal(null);
        }

        /// <summary>
        /// Function for handeling Edit/AddNew modal display
        /// </summary>
        /// <param name="model">Item to edit, null for add new</param>
        private async Task OpenModal(ObservableSmsTriggerTemplate model)
        {
            // The passed object is edited in place through two-way bindings, so an existing row in
            // the list changes as the user types. Only Save sends it to the server, and a
            // successful save reloads the list.
            bool isNewRecord = false;
            if (model == null)
            {
                // New records start as Event triggers, active, and tied to the current mall's
                // code. isNewRecord later chooses between Create and Update and sets the alert
                // title.
                model = new ObservableSmsTriggerTemplate(new Models.SmsTriggerTemplate
                {
                    TriggerTypeId = (int)TriggerType.Event,
                    IsActive = true,
                    MallCode = State.CurrentMallInfo.Code,
                });
                isNewRecord = true;
            }

            var dictionaries = Models.Dictionaries.Instance;

            // Every binding below uses a bare property path, so it resolves against this
            // DataContext, the template being edited.
            var sp = new StackPanel
            {
                Margin = new Thickness(0),
                DataContext = model
            };

            var isActiveMbox = new MaterialBox
            {
                Header =  Globalization.Translate("IsActive")
            };

            isActiveMbox.SetBinding(MaterialBox.SelectedValueProperty, new Binding(nameof(model.IsActive)));
            // SetBinding on the next line replaces this local SelectedValue, so the combo box ends
            // up showing the model's IsActive.
            var activeCb = new ComboBox
            {
                ItemsSource = dictionaries.ActivePassive,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value",
                SelectedValue = isNewRecord || model.IsActive
            };
            activeCb.SetBinding(Selector.SelectedValueProperty,
                new Binding(nameof(model.IsActive)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            isActiveMbox.Content = activeCb;
            sp.Children.Add(isActiveMbox);

            var smsTriggerTypeMbox = new MaterialBox
            {
                Header =  Globalization.Translate("SmsTriggerType")
            };

            smsTriggerTypeMbox.SetBinding(MaterialBox.SelectedValueProperty,
                new Binding(nameof(model.TriggerTypeId)));

            var smsTriggerTypeCb = new ComboBox
            {
                ItemsSource = dictionaries.SmsTriggerType,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value",
                SelectedValue = model.TriggerTypeId
            };

            smsTriggerTypeCb.SetBinding(Selector.SelectedValueProperty,
                new Binding(nameof(model.TriggerTypeId)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            smsTriggerTypeMbox.Content = smsTriggerTypeCb;
            sp.Children.Add(smsTriggerTypeMbox);

            // Visibility here reflects only the trigger type at the moment the form opens. The
            // PropertyChanged handler toggles it afterwards.
            var memberUpdateTriggerSp = new StackPanel
            {
                Visibility = model.TriggerTypeId == (int)TriggerType.MemberUpdate ? Visibility.Visible : Visibility.Collapsed
            };

            // The candidate fields are the public Member properties that carry none of the three
            // attributes. The attributes are matched by type name only, so same-named attributes
            // from any namespace also exclude a property.
            var propertyInfos = typeof(Models.Member).GetProperties().Where(x => x.CustomAttributes.All(y =>
                    y.AttributeType.Name != "ReadOnlyAttribute" && y.AttributeType.Name != "NotSqlColumnAttribute" && y.AttributeType.Name != "ExcelIgnoreAttribute"))
                .ToList();
            // This relies on PasswordResetOnUpdate existing on Member and not passing the filter
            // above. A null PropertyInfo, or a name that is already in the list, would make
            // ToDictionary throw.
            propertyInfos.Add(typeof(Models.Member).GetProperty("PasswordResetOnUpdate"));
            // Maps each raw property name to its translated label. The combo box shows Value and
            // stores Key, so model.Field holds the raw name that ModalContentCreator matches on.
            var fieldDictionary = propertyInfos.ToDictionary(x => x.Name,
                   y => Globalization.Translate(y.Name));

            var fieldMbox = new MaterialBox
            {
                Header =  Globalization.Translate("UpdatedField")
            };

            fieldMbox.SetBinding(MaterialBox.SelectedValueProperty, new Binding(nameof(model.Field)));

            var fieldCb = new ComboBox
            {
                ItemsSource = fieldDictionary,
                DisplayMemberPath = "Value",
                SelectedValuePath = "Key",
                SelectedValue = model.Field
            };

            fieldCb.SetBinding(Selector.SelectedValueProperty,
                new Binding(nameof(model.Field)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            fieldMbox.Content = fieldCb;
            memberUpdateTriggerSp.Children.Add(fieldMbox);

            var oldValueMbox = new MaterialBox
            {
                Header =  Globalization.Translate("OldValue")
            };
            // The old and new value boxes get no content here. ModalContentCreator fills them once
            // the field is known.
            oldValueMbox.SetBinding(MaterialBox.SelectedValueProperty, new Binding(nameof(model.FromValue)));
            memberUpdateTriggerSp.Children.Add(oldValueMbox);

            var newValueMbox = new MaterialBox
            {
                Header =  Globalization.Translate("NewValue")
            };
            newValueMbox.SetBinding(MaterialBox.SelectedValueProperty, new Binding(nameof(model.ToValue)));
            memberUpdateTriggerSp.Children.Add(newValueMbox);

            sp.Children.Add(memberUpdateTriggerSp);
            #region givingACouponTrigger

            // This panel is shown for both GivingACoupon and GivingAGift triggers.
            var givingACouponTriggerSp = new StackPanel
            {
                Visibility = model.TriggerTypeId == (int)TriggerType.GivingACoupon || model.TriggerTypeId == (int)TriggerType.GivingAGift ? Visibility.Visible : Visibility.Collapsed
            };

            {
                // Campaigns are cached on the parent model after the first successful load. If
                // that load fails, OpenModal returns before the form is shown.
                if (_parentModel.Campaigns == null)
                {
                    var campaignResult = await ApolloServiceProxy.Campaign.GetList();
                    if (!campaignResult.IsSuccessStatusCode)
                    {
                        return;
                    }
                    // A null CampaignId becomes 0 only when the campaign list is fetched. On later
                    // openings, which use the cache, CampaignId is left as it is.
                    model.CampaignId = model.CampaignId ?? 0;
                    // The "All" entry is a Campaign created with only a Name and goes first, ahead
                    // of the server's campaigns.
                    _parentModel.Campaigns = new List<Models.Campaign> { new Models.Campaign() { Name = Globalization.Translate("All") } };
                    _parentModel.Campaigns.AddRange(campaignResult.Result);
                }

                var campaignMbox = new MaterialBox
                {
                    Header = Globalization.Translate("Campaign")
                };

                campaignMbox.SetBinding(MaterialBox.SelectedValueProperty, new Binding(nameof(model.CampaignId)));

                var campaignCb = new ComboBox
                {
                    ItemsSource = _parentModel.Campaigns,
                    DisplayMemberPath = "Name",
                    SelectedValuePath = "Id",
                    SelectedValue = model.CampaignId
                };

                campaignCb.SetBinding(Selector.SelectedValueProperty,
                    new Binding(nameof(model.CampaignId)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

                campaignMbox.Content = campaignCb;
                givingACouponTriggerSp.Children.Add(campaignMbox);
            }

            sp.Children.Add(givingACouponTriggerSp);

            #endregion

            var templateContentMbox = new MaterialBox
            {
                Header = Globalization.Translate("TemplateContent")
            };

            templateContentMbox.SetBinding(MaterialBox.SelectedValueProperty, new Binding(nameof(model.TemplateContent)));

            sp.Children.Add(templateContentMbox);

            // Pairs of placeholder key and display text for the current trigger type. The display
            // texts become the editor's content assist suggestions.
            var templateDictionary = dictionaries.SmsTriggerPlaceholders[model.TriggerTypeId];
            var astTemplateContent = new RichTextBoxEx
            {
                AcceptsReturn = true,
                AutoAddWhiteSpaceAfterTriggered = false,
                Height = 70,
                Width = 350,
                ContentAssistSource = templateDictionary.Select(x => x.Value).ToList()
            };

            // Stored tokens are turned into display text for editing. For example, a pair (K, V)
            // turns "Hi [K]" into "Hi V". Null content stays null through the ?. operator, and
            // Save does the reverse replacement.
            foreach (var (key, value) in templateDictionary)
            {
                model.TemplateContent = model.TemplateContent?.Replace($"[{key}]", value);
            }

            // The editor is not data bound, so its text is set once here, after the substitution,
            // and is read back only on Save.
            astTemplateContent.SetText(model.TemplateContent);

            templateContentMbox.Content = new Grid
            {
                Width = 350,
                Children =
                {
                    astTemplateContent
                }
            };
            sp.Children.Add(new Label
            {
                Content = Globalization.Translate("TryTypeAtPlaceholderSuggestion")
            });


            // Reacts to values that the two-way bindings push into the model while the form is
            // open.
            model.PropertyChanged += async (o, args) =>
            {
                switch (args.PropertyName)
                {
                    case nameof(model.TriggerTypeId):
                        // Both optional panels are hidden first, and the trigger-specific values
                        // are cleared so settings from the previous type are not saved with the
                        // new one. Content assist switches to the new type's placeholders.
                        memberUpdateTriggerSp.Visibility = givingACouponTriggerSp.Visibility = Visibility.Collapsed;

                        // Clearing Field enters this handler again through the Field case.
                        // ModalContentCreator then returns early, because a null Field matches no
                        // property.
                        model.Field = model.FromValue = model.ToValue = null;
                        model.CampaignId = null;
                        astTemplateContent.ContentAssistSource = dictionaries.SmsTriggerPlaceholders[model.TriggerTypeId].Select(x => x.Value).ToList();

                        switch (model.TriggerTypeId)
                        {
                            case (int)TriggerType.MemberUpdate:
                                // For MemberUpdate the first candidate field is preselected. That
                                // assignment in turn runs the Field case and builds the matching
                                // value editors.
                                model.Field = fieldDictionary.First().Key;
                                memberUpdateTriggerSp.Visibility = Visibility.Visible;
                                break;
                            case (int)TriggerType.GivingACoupon:
                            case (int)TriggerType.GivingAGift:
                                givingACouponTriggerSp.Visibility = Visibility.Visible;
                                break;
                        }

                        // Resets the editor to TemplateContent, which the editor does not update
                        // until Save, so text typed since opening is replaced.
                        astTemplateContent.SetText(model.TemplateContent);
                        break;

                    case nameof(model.Field):
                        // Values from the previous field are cleared before new editors are built
                        // for the chosen one.
                        model.FromValue = model.ToValue = null;

                        await ModalContentCreator(model, propertyInfos, dictionaries, oldValueMbox, newValueMbox);
                        break;
                }
            };

            var memberFilterGbox = new MaterialBox
            {
                Header =  Globalization.Translate("MemberFilter")
            };

            memberFilterGbox.SetBinding(MaterialBox.SelectedValueProperty, new Binding(nameof(model.MemberFilterId)));

            // A null MemberFilterId selects the "PleaseChoose" row, whose Guid is null, so that
            // row stands for no member filter.
            var memberFilterCb = new ComboBox
            {
                ItemsSource = _parentModel.MemberFilters,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Guid",
                SelectedValue = model.MemberFilterId
            };

            memberFilterCb.SetBinding(Selector.SelectedValueProperty,
                new Binding(nameof(model.MemberFilterId)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            memberFilterGbox.Content = memberFilterCb;
            sp.Children.Add(memberFilterGbox);

            // Builds the value editors for the field the template already has when the form opens.
            await ModalContentCreator(model, propertyInfos, dictionaries, oldValueMbox, newValueMbox);

            AlertManager.ShowAlert(272, isNewRecord ? Globalization.Translate("Add") : Globalization.Translate("Edit"),
                sp, new[]
                {
                    new AlertAction(Globalization.Translate("Close"), p => { }, true),
                    new AlertAction( Globalization.Translate("Save"),
                        async p =>
                        {
                            // The editor text is read back first, because it is not bound to the
                            // model.
                            model.TemplateContent = astTemplateContent.GetText();
                            // This check runs on the display form, so it looks for "@[" plus the
                            // translated Password label. It applies only to GivingACoupon
                            // templates and returns with the form still open.
                            if (model.TriggerTypeId == (int)TriggerType.GivingACoupon &&
                                model.TemplateContent.Contains("@[" + Globalization.Translate("Password") + "]"))
                            {
                                AlertManager.ShowAlert(138, Globalization.Translate("Error"),
                                    Globalization.Translate("CanNotUsePasswordField"), Globalization.Translate("Close"),
                                    x => { }, true, null);
                                return;
                            }

                            // The reverse of the open-time loop: each display text becomes its
                            // "[Key]" token again, using the placeholder map of the trigger type
                            // being saved.
                            foreach (var template in dictionaries.SmsTriggerPlaceholders[model.TriggerTypeId])
                            {
                                model.TemplateContent = model.TemplateContent?.Replace(template.Value, $"[{template.Key}]");
                            }

                            // Blank or whitespace-only old and new values are sent as null rather
                            // than as empty strings.
                            if (string.IsNullOrWhiteSpace(model.FromValue))
                            {
                                model.FromValue = null;
                            }

                            if (string.IsNullOrWhiteSpace(model.ToValue))
                            {
                                model.ToValue = null;
                            }

                            // The wrapped Entity is sent, through Create for new records and
                            // Update for existing ones. Only the success flag is kept.
                            var answer = isNewRecord
                                ? (await ApolloServiceProxy.SmsTriggerTemplate.Create(model.Entity)).IsSuccessStatusCode
                                : (await ApolloServiceProxy.SmsTriggerTemplate.Update(model.Entity)).IsSuccessStatusCode;

                            // On failure the error alert is shown and the modal stays open with
                            // the entered edits.
                            if (!answer)
                            {
                                AlertManager.ShowAlert(138, Globalization.Translate("Error"),
                                    Globalization.Translate("UnableToProcess"), Globalization.Translate("Close"),
                                    x => { }, true, null);
                                return;
                            }
                            // The list is reloaded before the form is closed, so the saved row
                            // shows its server state.
                            await InitData();
                            p.Close();
                        }, false)
                }, 70, null);
        }

        /// <summary>
        /// Replaces the content of the old/new value boxes with editors suited to the selected
        /// Member field. It returns without changing them when the field is unknown, and without
        /// changing their content when a lookup list cannot be loaded.
        /// </summary>
        private static async Task ModalContentCreator(ObservableSmsTriggerTemplate model, List<System.Reflection.PropertyInfo> propertyInfos, Models.Dictionaries dictionaries, MaterialBox oldValueMbox, MaterialBox newValueMbox)
        {
            // Field must match one of the candidate property names. A null or unknown Field
            // returns with the boxes left as they were.
            var fieldProperty = propertyInfos.FirstOrDefault(x => x.Name == model.Field);
            if (fieldProperty == null)
            {
                return;
            }

            // Both combo boxes are built and bound up front. They become the boxes' content only
            // if the final check finds an ItemsSource set on both.
            var fromValueComboBox = new ComboBox
            {
                DisplayMemberPath = nameof(NameValue.Name),
                SelectedValuePath = nameof(NameValue.Value),
                SelectedValue = model.FromValue
            };

            fromValueComboBox.SetBinding(Selector.SelectedValueProperty,
                new Binding(nameof(model.FromValue)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            var toValueComboBox = new ComboBox
            {
                DisplayMemberPath = nameof(NameValue.Name),
                SelectedValuePath = nameof(NameValue.Value),
                SelectedValue = model.ToValue
            };

            toValueComboBox.SetBinding(Selector.SelectedValueProperty,
                new Binding(nameof(model.ToValue)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            // Shown again for every field; only the password reset field hides them below.
            newValueMbox.Visibility = oldValueMbox.Visibility = Visibility.Visible;
            switch (fieldProperty.Name)
            {
                case nameof(Models.Member.Gender):
                case nameof(Models.Member.Education):
                case nameof(Models.Member.WorkArea):
                case nameof(Models.Member.MaritalStatus):
                    // These four use the Dictionaries property with the same name, read through
                    // reflection. If no such property exists, the result is null, the final check
                    // fails, and the box content is left unchanged.
                    var collection = (IEnumerable<MultiLanguageDictionaryEntry>)typeof(Models.Dictionaries).GetProperty(fieldProperty.Name)?.GetValue(dictionaries);
                    fromValueComboBox.ItemsSource = toValueComboBox.ItemsSource = collection;
                    break;
                case nameof(Models.Member.Nationality):
                    // Nationality key/value pairs are wrapped as NameValue items and shared by
                    // both combo boxes.
                    fromValueComboBox.ItemsSource = toValueComboBox.ItemsSource =
                        dictionaries.Nationality.Select(x => new NameValue(x.Key, x.Value));
                    break;
                case "OccupationName":
                    // On failure the method returns and leaves the previous editors in place.
                    // Occupations are listed by name, and the name is both the shown and the
                    // stored value.
                    var occupations = await ApolloServiceProxy.Occupation.GetList();
                    if (!occupations.IsSuccessStatusCode)
                    {
                        return;
                    }

                    var occupationsSource = occupations.Result
                        .Select(x => new NameValue(x.Name, x.Name)).ToList();

                    fromValueComboBox.ItemsSource = toValueComboBox.ItemsSource = occupationsSource;
                    break;

                case "Type":
                    // Member types work like occupations: the name is both the shown and the
                    // stored value, and a failed request leaves the previous editors in place.
                    var memberTypes = await ApolloServiceProxy.MemberType.GetList();

                    if (!memberTypes.IsSuccessStatusCode)
                    {
                        return;
                    }

                    var memberTypesSource =
                        memberTypes.Result.Select(x => new NameValue(x.Name, x.Name)).ToList();

                    fromValueComboBox.ItemsSource = toValueComboBox.ItemsSource = memberTypesSource;
                    break;

                case "PasswordResetOnUpdate":
                    // This field has no editable values. Both boxes are hidden and the change is
                    // fixed as "false" to "true". No ItemsSource is set, so the box content is
                    // left as it was.
                    newValueMbox.Visibility = oldValueMbox.Visibility = Visibility.Collapsed;
                    model.FromValue = "false";
                    model.ToValue = "true";

                    break;
                default:
                    // The text boxes are built for every remaining field but are used only for the
                    // numeric and unrecognised types below.
                    var fromTextBox = new TextBox
                    {
                        Text = model.FromValue
                    };
                    fromTextBox.SetBinding(TextBox.TextProperty,
                        new Binding(nameof(model.FromValue)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

                    var toTextBox = new TextBox
                    {
                        Text = model.ToValue
                    };
                    toTextBox.SetBinding(TextBox.TextProperty,
                       new Binding(nameof(model.ToValue)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

                    // A bool field gets YesNo and a nullable bool gets NullYesNo. Setting the
                    // ItemsSource also makes the final check assign the same combo boxes again.
                    if (fieldProperty.PropertyType == typeof(bool) || fieldProperty.PropertyType == typeof(bool?))
                    {
                        fromValueComboBox.ItemsSource = toValueComboBox.ItemsSource =
                            fieldProperty.PropertyType == typeof(bool) ? dictionaries.YesNo : dictionaries.NullYesNo;

                        oldValueMbox.Content = fromValueComboBox;
                        newValueMbox.Content = toValueComboBox;
                    }

                    else if (fieldProperty.PropertyType == typeof(int) || fieldProperty.PropertyType == typeof(int?) ||
                             fieldProperty.PropertyType == typeof(long) || fieldProperty.PropertyType == typeof(long?))
                    {
                        // Integer and long fields use plain text boxes bound to the string values;
                        // there is no numeric check here.
                        oldValueMbox.Content = fromTextBox;
                        newValueMbox.Content = toTextBox;
                    }

                    else if (fieldProperty.PropertyType == typeof(DateTime) || fieldProperty.PropertyType == typeof(DateTime?))
                    {
                        // Date fields use short-date pickers with the time picker hidden. Both
                        // pickers are bound two-way to the string FromValue and ToValue.
                        var fromDateTimePicker = new DateTimePicker
                        {
                            AllowSpin = false,
                            TimePickerVisibility = Visibility.Hidden,
                            TimePickerAllowSpin = false,
                            TextAlignment = TextAlignment.Left,
                            AutoCloseCalendar = true,
                            ShowButtonSpinner = false,
                            Format = DateTimeFormat.ShortDate
                        };

                        fromDateTimePicker.SetBinding(DateTimePicker.ValueProperty, new Binding(nameof(model.FromValue))
                        { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

                        var toDateTimePicker = new DateTimePicker
                        {
                            AllowSpin = false,
                            TimePickerVisibility = Visibility.Hidden,
                            TimePickerAllowSpin = false,
                            TextAlignment = TextAlignment.Left,
                            AutoCloseCalendar = true,
                            ShowButtonSpinner = false,
                            Format = DateTimeFormat.ShortDate
                        };

                        toDateTimePicker.SetBinding(DateTimePicker.ValueProperty, new Binding(nameof(model.ToValue))
                        { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

                        oldValueMbox.Content = fromDateTimePicker;
                        newValueMbox.Content = toDateTimePicker;
                    }
                    else
                    {
                        oldValueMbox.Content = fromTextBox;
                        newValueMbox.Content = toTextBox;
                    }

                    break;
            }

            // Both lists are set in the lookup cases and in the bool case. A failed lookup returns
            // earlier, and the text box cases leave both lists null.
            if (fromValueComboBox.ItemsSource != null && toValueComboBox.ItemsSource != null)
            {
                oldValueMbox.Content = fromValueComboBox;
                newValueMbox.Content = toValueComboBox;
            }
        }

        #endregion

        #endregion
    }
}
