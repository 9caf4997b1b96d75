/*
 * Edits one field-layout template: each field a template defines is shown in one of three lists
 * (unused, left column, right column), and edits are written back onto the template. Loading reads
 * the template's "<Field>_<Setting>" properties by reflection, groups them by the text before the
 * first underscore, and builds one field object per group. A search string swaps each displayed
 * list for a filtered copy and keeps the full list in a matching "_saved" field. Items moved
 * between lists while filtered are reconciled on each search change, and the full lists return
 * when the search is cleared. Saving therefore clears the search first and then copies list
 * membership, position and per-field settings back onto the selected template by reflection.
 * Commands create and delete templates through the service proxy and open a dialog that edits one
 * field's required flag, default value and length limits.
 */
using Apollo.Helpers;
using Apollo.Model;
using Apollo.User_Controls;
using LocalizationService;
using Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    /// <summary>
    /// View model behind the field-settings sheet. Changes to the three lists raise IsChanged
    /// through Fields_CollectionChanged, but only on collections that have had that handler
    /// attached.
    /// </summary>
    public class FieldSettingsModel : Observable
    {
        #region Variables
        /// <summary>
        /// Set whenever a list changes, a filtered move is reconciled, or a field dialog is
        /// confirmed; the view reads it through IsChanged.
        /// </summary>
        private bool _isChanged;
        /// <summary>
        /// Backing fields of the three displayed lists. While a search is active these hold
        /// filtered copies, not the full lists.
        /// </summary>
        private ObservableCollection<FieldSettingsField> _unusedFields;
        private ObservableCollection<FieldSettingsField> _leftColumnFields;
        private ObservableCollection<FieldSettingsField> _rightColumnFields;
        private ObservableCollection<FieldSetting> _fieldSettings;
        private FieldSetting _selectedFieldSetting;
        /// <summary>
        /// Raw text as typed; filtering uses a lower-cased copy.
        /// </summary>
        private string _fieldSearchString;
        #endregion

        public string FieldSearchString
        {
            get => _fieldSearchString;
            // Each set runs the filter for all three lists in a fixed order: unused, then left,
            // then right. The value must not be null, because it is lower-cased before use;
            // callers that reset the search pass string.Empty.
            set
            {
                _fieldSearchString = value;

                // Lower-casing here, and LocalizeName.ToLower() in SearchForFields, makes the
                // match case-insensitive. For example, "GEN" and "gen" both match a localized name
                // that contains "Gen".
                value = value.ToLower();
                
                SearchForFields(value, 0);
                SearchForFields(value, 1);
                SearchForFields(value, 2);
;
                OnPropertyChanged(nameof(FieldSearchString));
            }
        }

        /// <summary>
        /// Full, unfiltered copies of each list while a search is active, and empty otherwise.
        /// SearchForFields uses "empty" to mean "no filter applied yet", so these must be cleared
        /// whenever the lists are rebuilt from a template.
        /// </summary>
        private ObservableCollection<FieldSettingsField> _savedUnusedFields = new ObservableCollection<FieldSettingsField>();
        private ObservableCollection<FieldSettingsField> _savedLeftColumnFields = new ObservableCollection<FieldSettingsField>();
        private ObservableCollection<FieldSettingsField> _savedRightColumnFields = new ObservableCollection<FieldSettingsField>();

        /// <summary>
        /// Applies or removes the search filter for one list: 0 is unused, 1 is left column, 2 is
        /// right column. On the first non-empty search, the live list is parked in its saved field
        /// and a filtered copy is displayed. On later searches, or when the search is cleared, it
        /// first folds any items the user moved in while filtered back into the saved list, then
        /// rebuilds the display from that list.
        /// </summary>
        private void SearchForFields(string searchString, int collectionNumber)
        {
            switch (collectionNumber)
            {
                case 0:
                    // A whitespace-only search counts as a clear.
                    if (!string.IsNullOrWhiteSpace(searchString))
                    {
                        // No saved list yet, so this is the first keystroke of a search. If the
                        // unused list was empty when the search started, it stays empty here, and
                        // every later keystroke takes this branch again.
                        if (!_savedUnusedFields.Any())
                        {
                            // The saved field now references the collection that was displayed,
                            // together with its CollectionChanged subscription. The display
                            // switches to a new collection.
                            _savedUnusedFields = UnusedFields;
                            // The filtered copy has no CollectionChanged handler. While filtering,
                            // moves are detected by the Except/DeleteDuplicateFields step below
                            // rather than by the event.
                            UnusedFields = new ObservableCollection<FieldSettingsField>(_unusedFields.Where(u=>u.LocalizeName.ToLower().Contains(searchString)));
                        }
                        else
                        {
                            // Items shown now that are not in the saved list are the ones the user
                            // dropped into this list while it was filtered. For example, with
                            // search "ge", dragging a left-column field whose name contains "ge"
                            // into unused makes it appear here as new.
                            var newItemsInCollection = _unusedFields.Except(_savedUnusedFields);
                            // Takes the newly arrived items out of the left and right lists, both
                            // displayed and saved, so that each field ends up in exactly one list.
                            // This also sets IsChanged when anything arrived.
                            DeleteDuplicateFields(0, newItemsInCollection);
                            // Union keeps the saved order and appends the new arrivals, so a moved
                            // field lands at the end of its new list.
                            _savedUnusedFields = new ObservableCollection<FieldSettingsField>(_savedUnusedFields.Union(_unusedFields));

                            // Re-filters from the full list and hides any field whose Name is
                            // currently shown in another column. This keeps a field that was moved
                            // out, but is still in the saved list, from reappearing here.
                            UnusedFields = new ObservableCollection<FieldSettingsField>(_savedUnusedFields.Where(u=>
                                u.LocalizeName.ToLower().Contains(searchString) &&
                                !_leftColumnFields.Concat(_rightColumnFields).Select(lr=>lr.Name).Contains(u.Name)));
                        }
                    }
                    else
                    {
                        // Clearing the search matters only if a filter was applied. Otherwise the
                        // lists are already the live ones and are left alone, which also makes
                        // this a no-op before the lists exist.
                        if (_savedUnusedFields.Any())
                        {
                            // The same reconciliation as the filtered path, so moves made during
                            // the last filtered view are not lost when the full list returns.
                            var newItemsInCollection = _unusedFields.Except(_savedUnusedFields);
                            DeleteDuplicateFields(0, newItemsInCollection);
                            
                            _savedUnusedFields = new ObservableCollection<FieldSettingsField>(_savedUnusedFields.Union(_unusedFields));

                            // The restored list omits fields now present in either column, which
                            // drops items moved out while filtered.
                            UnusedFields = new ObservableCollection<FieldSettingsField>(_savedUnusedFields.Where(s=>
                                !LeftColumnFields.Concat(_rightColumnFields).Select(lr=>lr.Name).Contains(s.Name)));
                            // The restored collection is new, so it needs the change handler again
                            // for later drags to set IsChanged.
                            UnusedFields.CollectionChanged += Fields_CollectionChanged;
                            // Clearing the saved list marks the filter as inactive. The displayed
                            // list is a separate copy, so it is not affected.
                            _savedUnusedFields.Clear();
                        }
                    }
                    break;
                // Left column: the same steps as case 0, reconciling against the unused and right
                // lists.
                case 1:
                    if (!string.IsNullOrWhiteSpace(searchString))
                    {
                        if (!_savedLeftColumnFields.Any())
                        {
                            _savedLeftColumnFields = LeftColumnFields;
                            LeftColumnFields = new ObservableCollection<FieldSettingsField>(_leftColumnFields.Where(u=>u.LocalizeName.ToLower().Contains(searchString)));
                        }
                        else
                        {
                            var newItemsInCollection = _leftColumnFields.Except(_savedLeftColumnFields);
                            DeleteDuplicateFields(1,newItemsInCollection);
                            _savedLeftColumnFields = new ObservableCollection<FieldSettingsField>(_savedLeftColumnFields.Union(_leftColumnFields));

                            // The exclusion uses _unusedFields, which case 0 has already
                            // re-filtered in this same setter call.
                            LeftColumnFields = new ObservableCollection<FieldSettingsField>(_savedLeftColumnFields.Where(u =>
                                u.LocalizeName.ToLower().Contains(searchString) &&
                                !_unusedFields.Concat(_rightColumnFields).Select(ur=>ur.Name).Contains(u.Name)));
                        }
                    }
                    else
                    {
                        if (_savedLeftColumnFields.Any())
                        {
                            var newItemsInCollection = _leftColumnFields.Except(_savedLeftColumnFields);
                            DeleteDuplicateFields(1,newItemsInCollection);
                            _savedLeftColumnFields = new ObservableCollection<FieldSettingsField>(_savedLeftColumnFields.Union(_leftColumnFields));
                            
                            LeftColumnFields = new ObservableCollection<FieldSettingsField>(_savedLeftColumnFields.Where(s=>
                                !UnusedFields.Concat(_rightColumnFields).Select(ur=>ur.Name).Contains(s.Name)));
                            LeftColumnFields.CollectionChanged += Fields_CollectionChanged;

                            _savedLeftColumnFields.Clear();
                        }
                    }
                    break;
                // Right column: the same steps, reconciling against the unused and left lists.
                case 2:
                    if (!string.IsNullOrWhiteSpace(searchString))
                    {
                        if (!_savedRightColumnFields.Any())
                        {
                            _savedRightColumnFields = RightColumnFields;
                            RightColumnFields = new ObservableCollection<FieldSettingsField>(_rightColumnFields.Where(u=>u.LocalizeName.ToLower().Contains(searchString)));
                        }
                        else
                        {
                            var newItemsInCollection = _rightColumnFields.Except(_savedRightColumnFields);
                            DeleteDuplicateFields(2,newItemsInCollection);
                            _savedRightColumnFields = new ObservableCollection<FieldSettingsField>(_savedRightColumnFields.Union(_rightColumnFields));

                            RightColumnFields = new ObservableCollection<FieldSettingsField>(_savedRightColumnFields.Where(u =>
                                u.LocalizeName.ToLower().Contains(searchString) &&
                                !_unusedFields.Concat(_leftColumnFields).Select(ul=>ul.Name).Contains(u.Name)));
                        }
                    }
                    else
                    {
                        if (_savedRightColumnFields.Any())
                        {
                            var newItemsInCollection = _rightColumnFields.Except(_savedRightColumnFields);
                            DeleteDuplicateFields(2,newItemsInCollection);
                            _savedRightColumnFields = new ObservableCollection<FieldSettingsField>(_savedRightColumnFields.Union(_rightColumnFields));
                            
                            RightColumnFields = new ObservableCollection<FieldSettingsField>(_savedRightColumnFields.Where(s=>
                                !UnusedFields.Concat(_leftColumnFields).Select(ul=>ul.Name).Contains(s.Name)));
                            RightColumnFields.CollectionChanged += Fields_CollectionChanged;
                            _savedRightColumnFields.Clear();
                        }
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Removes fields that have just arrived in list collectionNumber from the other two lists,
        /// both saved and displayed, so a field moved during filtering is not kept in two places.
        /// Removal uses the default equality of FieldSettingsField, the same equality that the
        /// Except call which found the items used.
        /// </summary>
        private void DeleteDuplicateFields(int collectionNumber, IEnumerable<FieldSettingsField> mustbeRemove)
        {
            // Any arrival is a user move, so it marks the sheet as changed. With nothing to move,
            // nothing is touched and IsChanged keeps its value.
            if (mustbeRemove.Any())
                IsChanged = true;
            else
                return;
            
            // collectionNumber is the list the items now belong to. Each case clears the two lists
            // that are not that one.
            switch (collectionNumber)
            {
                case 0:
                {
                    foreach (var f in mustbeRemove)
                    {
                        _savedLeftColumnFields.Remove(f);
                        LeftColumnFields.Remove(f);
                        _savedRightColumnFields.Remove(f);
                        RightColumnFields.Remove(f);
                    }
                
                    break;
                }
                case 1:
                {
                    foreach (var f in mustbeRemove)
                    {
                        _savedUnusedFields.Remove(f);
                        UnusedFields.Remove(f);
                        _savedRightColumnFields.Remove(f);
                        RightColumnFields.Remove(f);
                    }
                
                    break;
                }
                case 2:
                {
                    foreach (var f in mustbeRemove)
                    {
                        _savedUnusedFields.Remove(f);
                        UnusedFields.Remove(f);
                        _savedLeftColumnFields.Remove(f);
                        LeftColumnFields.Remove(f);
                    }
                
                    break;
                }
            }
        }

        /// <summary>
        /// Must run before reading the lists for saving. Clearing the search folds filtered moves
        /// back into the full lists, because FieldSettingsFieldObjectsToFieldSetting only sees what
        /// is currently displayed.
        /// </summary>
        public void ControlFilterBeforeSave()
        {
            // Goes through the property setter, so all three lists are restored and reconciled in
            // order.
            FieldSearchString = string.Empty;
                
            // Leaves every saved list empty, so the next search starts fresh.
            _savedUnusedFields.Clear();
            _savedRightColumnFields.Clear();
            _savedLeftColumnFields.Clear();
        }
        
        /// <summary>
        /// Expects exactly one template named "Default", compared case-insensitively; Single throws
        /// if there are none or several.
        /// </summary>
        public FieldSettingsModel(IEnumerable<FieldSetting> fieldSettings)
        {
            #region CommandInitialize

            // Reuses the input when it is already an array, so the sequence is enumerated only
            // once.
            var fieldSettingsArray = fieldSettings as FieldSetting[] ?? fieldSettings.ToArray();
            // Selecting runs the SelectedFieldSetting setter, which clears the search and loads
            // the lists from this template before FieldSettings is assigned.
            SelectedFieldSetting = fieldSettingsArray.Single(x=>x.Name.Equals("Default", StringComparison.InvariantCultureIgnoreCase));
            FieldSettings = new ObservableCollection<FieldSetting>(fieldSettingsArray);
            
            // Rebuilds the lists again from SelectedFieldSetting, because no argument is passed.
            FieldsLoader();
            
            NewTemplateCommand = new RelayCommand<object>(_ =>
            {
                NewTemplate();
            });

            DeleteTemplateCommand = new RelayCommand<string>(DeleteTemplate);

            // The async lambda awaits SetFieldProperties, which fetches lookup lists before
            // showing its dialog.
            SetFieldPropertiesCommand = new RelayCommand<FieldSettingsField>(async x =>
            {
                await SetFieldProperties(x);
            });

            #endregion
        }
        
        #region Public Properties

        
        /// <summary>
        /// Reassigning raises a change notification so the bound list switches collections.
        /// Handlers are attached separately by the code that assigns.
        /// </summary>
        public ObservableCollection<FieldSettingsField> UnusedFields
        {
            get => _unusedFields;
            set
            {
                _unusedFields = value;
                OnPropertyChanged(nameof(UnusedFields));
            }
        }

        public ObservableCollection<FieldSettingsField> LeftColumnFields
        {
            get => _leftColumnFields;
            set
            {
                _leftColumnFields = value;
                OnPropertyChanged(nameof(LeftColumnFields));
            }
        }

        public ObservableCollection<FieldSettingsField> RightColumnFields
        {
            get => _rightColumnFields;
            set
            {
                _rightColumnFields = value;
                OnPropertyChanged(nameof(RightColumnFields));
            }
        }

        /// <summary>
        /// Setting false re-attaches Fields_CollectionChanged to whichever three collections are
        /// current, so the next move sets it true again.
        /// </summary>
        public bool IsChanged
        {
            get => _isChanged;
            set
            {
                // Only a real transition runs the body. Repeated true or false assignments neither
                // notify nor re-subscribe.
                if (_isChanged == value)
                    return;
                _isChanged = value;

                if (!value)
                {
                    UnusedFields.CollectionChanged += Fields_CollectionChanged;
                    LeftColumnFields.CollectionChanged += Fields_CollectionChanged;
                    RightColumnFields.CollectionChanged += Fields_CollectionChanged;
                }
                OnPropertyChanged(nameof(IsChanged));
            }
        }

        /// <summary>
        /// Snapshots taken by FieldsLoader as separate objects, so edits to the displayed fields do
        /// not change them. They carry no length limits.
        /// </summary>
        public List<FieldSettingsField> UpToDateUnusedFields { get; set; }
        public List<FieldSettingsField> UpToDateLeftColumnFields { get; set; }
        public List<FieldSettingsField> UpToDateRightColumnFields { get; set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Rebuilds all three lists and the snapshot lists from fs, or from SelectedFieldSetting
        /// when fs is null. Handlers are attached only after filling, so loading itself does not
        /// set IsChanged.
        /// </summary>
        private void FieldsLoader(FieldSetting fs = null)
        {
            UnusedFields = new ObservableCollection<FieldSettingsField>();

            LeftColumnFields = new ObservableCollection<FieldSettingsField>();

            RightColumnFields = new ObservableCollection<FieldSettingsField>();

            UpToDateUnusedFields = new List<FieldSettingsField>();
            UpToDateLeftColumnFields = new List<FieldSettingsField>();
            UpToDateRightColumnFields = new List<FieldSettingsField>();

            var fieldSettings = fs ?? SelectedFieldSetting;

            // Every FieldSetting property name containing '_' is grouped by the text before the
            // first underscore. For example, Gender_Column, Gender_IsVisible and Gender_Order all
            // yield the one field "Gender". Fields are then ordered by their boxed _Order value on
            // this template.
            typeof(FieldSetting).GetProperties().OfType<PropertyInfo>().Select(p => p.Name).Where(p => p.IndexOf('_') > -1).GroupBy(x => x.Split('_').First()).Select(p => p.Key).OrderBy(a => typeof(FieldSetting).GetProperty(a + "_Order")?.GetValue(fieldSettings)).ToList().ForEach(p =>
            {
                var pName = p;
                // The casts to int and bool throw if a field lacks a _Column, _IsVisible or _Order
                // property, so every prefix needs all three.
                var column = (int)typeof(FieldSetting).GetProperty(pName + "_Column")?.GetValue(fieldSettings);
                var isVisible = (bool)typeof(FieldSetting).GetProperty(pName + "_IsVisible")?.GetValue(fieldSettings);
                // MobilePhone and IsActive are always required. Other fields are required only if
                // they have an _IsRequired property that is true; a missing property counts as
                // false.
                var isRequired = pName == "MobilePhone" || pName == "IsActive" || (bool)(typeof(FieldSetting).GetProperty(pName + "_IsRequired")?.GetValue(fieldSettings) ?? false);
                var order = (int)typeof(FieldSetting).GetProperty(pName + "_Order")?.GetValue(fieldSettings);
                var defaultValue = typeof(FieldSetting).GetProperty(pName + "_DefaultValue")?.GetValue(fieldSettings);
                var minLength = (int?)typeof(FieldSetting).GetProperty(pName + "_MinLength")?.GetValue(fieldSettings);
                var maxLength = (int?)typeof(FieldSetting).GetProperty(pName + "_MaxLength")?.GetValue(fieldSettings);
                // Null when the field has no _DefaultValue property. SetFieldProperties uses null
                // here to skip the default-value editor.
                var defaultValueType = typeof(FieldSetting).GetProperty(pName + "_DefaultValue")?.PropertyType;

                var usedField = new FieldSettingsField
                {
                    Name = pName,
                    LocalizeName = Globalization.Translate(pName),
                    Column = column,
                    IsVisible = isVisible,
                    Order = order,
                    IsRequired = isRequired,
                    DefaultValue = defaultValue,
                    FieldType = defaultValueType,
                    MinLength = minLength,
                    MaxLength = maxLength
                };

                // A second, independent instance for the snapshot list, built from the same
                // values.
                var upToDateUsedField = new FieldSettingsField
                {
                    Name = pName,
                    LocalizeName = Globalization.Translate(pName),
                    Column = column,
                    IsVisible = isVisible,
                    Order = order,
                    IsRequired = isRequired,
                    DefaultValue = defaultValue,
                    FieldType = defaultValueType
                };

                // Only visible fields are placed in a column. A hidden field always goes to the
                // unused list, whatever its _Column says.
                if (isVisible)
                {
                    switch (column)
                    {
                        case 1:
                            LeftColumnFields.Add(usedField);
                            UpToDateLeftColumnFields.Add(upToDateUsedField);
                            break;
                        case 2:
                            RightColumnFields.Add(usedField);
                            UpToDateRightColumnFields.Add(upToDateUsedField);
                            break;
                        // A visible field with a column other than 1 or 2, such as 0, is also
                        // treated as unused.
                        default:
                            UnusedFields.Add(usedField);
                            UpToDateUnusedFields.Add(upToDateUsedField);
                            break;
                    }
                }
                else
                {
                    UnusedFields.Add(usedField);
                    UpToDateUnusedFields.Add(upToDateUsedField);
                }
            });

            // Attached last, on the collections just created, so the Add calls above raise no
            // change.
            UnusedFields.CollectionChanged += Fields_CollectionChanged;
            LeftColumnFields.CollectionChanged += Fields_CollectionChanged;
            RightColumnFields.CollectionChanged += Fields_CollectionChanged;
        }

        /// <summary>
        /// Any add, remove or move in a subscribed list marks the sheet as changed.
        /// </summary>
        private void Fields_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            IsChanged = true;
        }

        /// <summary>
        /// Writes list membership and field settings onto SelectedFieldSetting in place and returns
        /// that same object. Call ControlFilterBeforeSave first so that the full lists are written,
        /// not a search result.
        /// </summary>
        public FieldSetting FieldSettingsFieldObjectsToFieldSetting()
        {
            var fs = SelectedFieldSetting;
            // Unused fields get IsVisible false. Their _Column and _Order keep whatever the
            // template already held.
            foreach (var field in UnusedFields)
            {
                SetValues(fs, field);
            }

            // The index becomes _Order, so order restarts at 0 for each column. For example, left
            // [A, B] and right [C] give A=0, B=1, C=0.
            for (var i = 0; i < LeftColumnFields.Count; i++)
            {
                var field = LeftColumnFields[i];
                // The ?. skips a field that has no _Column property.
                fs.GetType().GetProperty(field.Name + "_Column")?.SetValue(fs, 1);
                SetValues(fs, field, i);
            }

            for (var i = 0; i < RightColumnFields.Count; i++)
            {
                var field =RightColumnFields[i];
                fs.GetType().GetProperty(field.Name + "_Column")?.SetValue(fs, 2);
                SetValues(fs, field, i);
            }

            return fs;
        }

        /// <summary>
        /// Copies one field's settings onto fs by reflection. Each target property is optional, and
        /// a missing one is skipped. A non-null index means the field sits in a column.
        /// </summary>
        private static void SetValues(FieldSetting fs, FieldSettingsField field, int? i = null)
        {
            var isVisiblePi = fs.GetType().GetProperty(field.Name + "_IsVisible");
            var isRequiredPi = fs.GetType().GetProperty(field.Name + "_IsRequired");
            var defaultValuePi = fs.GetType().GetProperty(field.Name + "_DefaultValue");
            var maxLengthPi = fs.GetType().GetProperty(field.Name + "_MaxLength");
            var minLengthPi = fs.GetType().GetProperty(field.Name + "_MinLength");

            // Visibility comes from list membership alone: a field is visible only when an index
            // was passed.
            isVisiblePi?.SetValue(fs, (i != null));
            isRequiredPi?.SetValue(fs, field.IsRequired);
            defaultValuePi?.SetValue(fs, field.DefaultValue);
            maxLengthPi?.SetValue(fs, field.MaxLength);
            minLengthPi?.SetValue(fs, field.MinLength);

            // Order is written only for column fields. Unused fields keep their stored order.
            if (i != null)
                fs.GetType().GetProperty(field.Name + "_Order")?.SetValue(fs, i);
        }
        #endregion
        
        #region Properties

        public ObservableCollection<FieldSetting> FieldSettings
        {
            get => _fieldSettings;
            set
            {
                _fieldSettings = value;
                OnPropertyChanged(nameof(FieldSettings));
            }
        }
        
        /// <summary>
        /// Switching templates discards any search state and reloads all lists from the new
        /// template. SetFieldProperties re-assigns the same template to force a reload after
        /// writing changes.
        /// </summary>
        public FieldSetting SelectedFieldSetting
        {
            get => _selectedFieldSetting;
            set
            {
                // Emptying the saved lists first turns the search reset below into a no-op. Hidden
                // items of the old template are then not merged, and the setter is safe before the
                // lists exist, as in the constructor.
                _savedRightColumnFields.Clear();
                _savedLeftColumnFields.Clear();
                _savedUnusedFields.Clear();
                // Goes through the property setter, so the bound search box is cleared as well.
                FieldSearchString = string.Empty;
                
                _selectedFieldSetting = value;

                // Loads from value explicitly, which works even if value equals the current
                // template.
                FieldsLoader(value);
                OnPropertyChanged(nameof(SelectedFieldSetting));
            }
        }
        
        public ICommand NewTemplateCommand { get; set; }
        public ICommand DeleteTemplateCommand { get; set; }
        public ICommand SetFieldPropertiesCommand { get; set; }
        #endregion

        #region Private Methods

        /// <summary>
        /// Asks for a new template name in a modal, then creates the template on the service.
        /// </summary>
        private void NewTemplate()
        {
            // Starts from an empty name for the current mall. The modal edits Name in place, with
            // a limit of 50 characters.
            var fs = new FieldSetting {MallCode = State.CurrentMallInfo.Code, Name = ""};
            var content = CustomModalContentFactory<FieldSetting>.Create(fs, new[]
            {
                new CustomModelContentItem(nameof(FieldSetting.Name), CustomModelContentItemType.TextBox, maxLength: 50)
            });

            // The first callback (Cancel) does nothing. The second (Save) calls the service and
            // reports the outcome in a follow-up message.
            AlertManager.ShowAlert(269, Globalization.Translate("NewTemplate"), content,
                Globalization.Translate("Cancel"), Globalization.Translate("Save"), _ =>
            {
                
            }, async x =>
            {
                string result;
                var apiResult = await ApolloServiceProxy.FieldSetting.Create(fs);
                switch (apiResult.StatusCode)
                {
                    case HttpStatusCode.OK:
                        result = Globalization.Translate("SavingIsSuccessful");
                        // On success, the returned template is added to the list and selected,
                        // which reloads the three lists from it.
                        FieldSettings.Add(apiResult.Result);
                        SelectedFieldSetting = apiResult.Result; 
                        break;
                    // Conflict is reported as a duplicate record. Any other status is reported as
                    // a general error.
                    case HttpStatusCode.Conflict:
                        result = Globalization.Translate("ThisRecordAlreadyRegistered");
                        break;
                    default:
                        result = Globalization.Translate("AnErrorOccurred");
                        break;
                }
                
                AlertManager.ShowAlert(174, Globalization.Translate("Message"), result, Globalization.Translate("Ok"), _ =>
                {
                }, true, null);
            }, true, true, null);
        }

        /// <summary>
        /// Confirms, then deletes the template with this name on the service and maps the status
        /// code to a message.
        /// </summary>
        private void DeleteTemplate(string name)
        {
            AlertManager.ShowAlert(270, Globalization.Translate("Delete") + " [" + name + "]", Globalization.Translate("AreYouSureDelete"),
                Globalization.Translate("Cancel"), Globalization.Translate("Delete"), _ => { }, async a =>
            {
                string result;
                var apiResult = await ApolloServiceProxy.FieldSetting.Delete(name);
                switch (apiResult.StatusCode)
                {
                    // Each non-OK status has its own message. BadRequest names the Default
                    // template in its text.
                    case HttpStatusCode.BadRequest:
                        result = Globalization.Translate("UnableToProcess") + " [" + Globalization.Translate("Default") + "]";
                        break;
                    case HttpStatusCode.MethodNotAllowed:
                        result = Globalization.Translate("TemplateUsedMsg");
                        break;
                    case HttpStatusCode.Forbidden:
                        result = Globalization.Translate("FieldSettingCanNotDelete");
                        break;
                    case HttpStatusCode.OK:
                        result = Globalization.Translate("ActionSuccessful");
                        // Selection moves to "Default" before the named template is removed, so
                        // the sheet reloads from a template that stays in the list. Both lookups
                        // use Single, so each name must occur exactly once.
                        SelectedFieldSetting = FieldSettings.Single(x => x.Name.Equals("Default"));
                        FieldSettings.Remove(FieldSettings.Single(x => x.Name.Equals(name)));
                        break;
                    default:
                        result = Globalization.Translate("AnErrorOccurred");
                        break;
                }

                AlertManager.ShowAlert(174, Globalization.Translate("Message"), result, Globalization.Translate("Ok"), _ => { }, true, null);
            }, true, true, null);
        }

        /// <summary>
        /// Builds and shows a dialog for one field: its required flag, its default value and its
        /// length limits. The editor chosen for the default value depends on the field name, and
        /// some lists are fetched from the service first. Confirming writes the values onto the
        /// field, saves the lists into the selected template, reloads, and clears dependent
        /// location defaults.
        /// </summary>
        private async Task SetFieldProperties(FieldSettingsField fieldSettingsField)
        {
            // Three default-value editors are prepared. After the switch below, at most one of
            // them is placed in the dialog, and the OK handler reads them in the same priority:
            // combo box, then multi-select, then text box.
            var defaultValueTextBox = new TextBox{Text = fieldSettingsField.DefaultValue?.ToString() ?? "" };
            var defaultValueComboBox = new ComboBox
            {
                DisplayMemberPath = nameof(NameValue.Name),
                SelectedValuePath = nameof(NameValue.Value),
                SelectedValue = fieldSettingsField.DefaultValue?.ToString()
            };
            var multipleSelectionBox = new MultipleSelectionBox
            {
                Items = new List<MultipleSelectionBoxItem>(),
                SelectedItems = new ObservableCollection<MultipleSelectionBoxItem>()
            };

            // The required combo box binds to the boolean IsRequired through YesNo values, and the
            // OK handler casts its SelectedValue back to bool.
            var isRequiredComboBox = new ComboBox
            {
                ItemsSource = Dictionaries.Instance.YesNo,
                DisplayMemberPath = nameof(NameValue.Name),
                SelectedValuePath = nameof(NameValue.Value),
                SelectedValue = fieldSettingsField.IsRequired

            };
            
            // Audit fields show a read-only note and have their required choice hidden.
            var isReadOnly = fieldSettingsField.Name == "CreatedBy" || fieldSettingsField.Name == "CreatedDateTime" || fieldSettingsField.Name == "UpdatedBy" || fieldSettingsField.Name == "UpdatedDateTime";

            // MobilePhone and IsActive are forced required at load time, so their required choice
            // is hidden and left unchanged on OK.
            var isRequiredHidden =
                fieldSettingsField.Name == "MobilePhone" || fieldSettingsField.Name == "IsActive" || isReadOnly;

            var mainPanel = new StackPanel();

            mainPanel.Children.Add(new MaterialBox
            {
                Header = Globalization.Translate("IsRequired"),
                Content = isRequiredComboBox,
                Visibility = isRequiredHidden ? Visibility.Collapsed : Visibility.Visible
            });

            if (isReadOnly)
            {
                mainPanel.Children.Add(new Label
                {
                    Content = Globalization.Translate("ReadOnly")
                });
            }

            // Only fields that have a _DefaultValue property get a default-value editor.
            if (fieldSettingsField.FieldType != null)
            {
                var fs = SelectedFieldSetting;
                var materialBox = new MaterialBox
                {
                    Header = Globalization.Translate("DefaultValue")
                };

                // The stored default as text. The Tags case reads it back as a comma-separated
                // list of IDs.
                materialBox.SelectedValue = fieldSettingsField.DefaultValue?.ToString();
                switch (fieldSettingsField.Name)
                {
                    case "OccupationName":
                    {
                        // Service-backed lists fill the combo box only on success. On failure the
                        // combo box stays empty, and no default-value editor is shown for this
                        // field.
                        var result = await ApolloServiceProxy.Occupation.GetList();

                        if (result.IsSuccessStatusCode)
                        {
                            defaultValueComboBox.ItemsSource = result.Result.Select(x => new NameValue(x.Name, x.Name));
                        }

                        break;
                    }
                    case "Type":
                    {
                        var result = await ApolloServiceProxy.MemberType.GetList();

                        if (result.IsSuccessStatusCode)
                        {
                            defaultValueComboBox.ItemsSource = result.Result.Select(x => new NameValue(x.Name, x.Name));
                        }

                        break;
                    }
                    case "IsCommunicationApproved":
                    case "IsMallPersonnel":
                    case "IsStudent":
                    case "CanSendEMail":
                    case "CanSendSMS":
                        // These flags share a list that also offers an empty choice, so the
                        // default can stay unset.
                        defaultValueComboBox.ItemsSource = Dictionaries.Instance.NullYesNo;
                        break;
                    case "FormNumber":
                        defaultValueComboBox.ItemsSource = Dictionaries.Instance.AutomaticOrBlank;
                        break;
                    case "IsActive":
                        defaultValueComboBox.ItemsSource = Dictionaries.Instance.ActivePassive;
                        break;
                    case "Education":
                        defaultValueComboBox.ItemsSource = Dictionaries.Instance.Education;
                        break;
                    case "Gender":
                        defaultValueComboBox.ItemsSource = Dictionaries.Instance.Gender;
                        break;
                    case "MaritalStatus":
                        defaultValueComboBox.ItemsSource = Dictionaries.Instance.MaritalStatus;
                        break;
                    case "WorkArea":
                        defaultValueComboBox.ItemsSource = Dictionaries.Instance.WorkArea;
                        break;
                    case "Nationality":
                        defaultValueComboBox.ItemsSource = Dictionaries.Instance.NationalityNameValue;
                        break;
                    case "Tags":
                    {
                        // Tags use a multi-select of member tags, each item keyed by its tag Id as
                        // text.
                        var tagType = Models.TagTypes.Member;
                        var result = await ApolloServiceProxy.Tag.GetListByTo(tagType.ToString());

                        if (result.IsSuccessStatusCode)
                        {
                            var multipleSelectionBoxItems = result.Result.Select(x =>
                                new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)).ToList();

                            multipleSelectionBox.Items = multipleSelectionBoxItems;

                            // For example, a stored default "3,7" pre-selects the tags whose Key
                            // is "3" or "7". A null default selects nothing.
                            var selectedTagIds = materialBox.SelectedValue?.Split(',').ToList();
                            var selectedItems = multipleSelectionBoxItems.Where(x => selectedTagIds != null && selectedTagIds.Contains(x.Key));

                            multipleSelectionBox.SelectedItems = new ObservableCollection<MultipleSelectionBoxItem>(selectedItems);
                        }
                        else
                        {
                            // When tags cannot be loaded, a label replaces the editor.
                            materialBox.Content = new Label
                            {
                                Content = Globalization.Translate("TagNotFound")
                            };
                            
                            mainPanel.Children.Add(materialBox);
                        }
                        break;
                    }
                    case "CountryName":
                    {
                        var result = await ApolloServiceProxy.Location.Countries();

                        if (result.IsSuccessStatusCode)
                        {
                            // The leading "-" entry has a null value. The OK handler also maps a
                            // "-" or empty default to null.
                            var countries = new List<NameValue>{new NameValue("-", null)};
                            countries.AddRange(result.Result.Select(x => new NameValue(x.Name, x.Name)).ToList());
                            
                            defaultValueComboBox.ItemsSource = countries;
                        }

                        break;
                    }
                    case "CityName":
                    {
                        // Cities depend on the country default already saved on the template, not
                        // on an unsaved choice in another dialog.
                        if (string.IsNullOrWhiteSpace(fs.CountryName_DefaultValue))
                        {
                            materialBox.Content = new Label { Content = Globalization.Translate("MissingCountrySelection") };
                            mainPanel.Children.Add(materialBox);
                        }
                        else
                        {
                            var result = await ApolloServiceProxy.Location.Cities(fs.CountryName_DefaultValue);

                            if (result.IsSuccessStatusCode)
                            {
                                var cities = new List<NameValue> { new NameValue("-", null) };
                                cities.AddRange(result.Result.Select(x => new NameValue(x.Name, x.Name)).ToList());

                                defaultValueComboBox.ItemsSource = cities;
                            };
                        }
                            break;
                    }
                    case "CountyName":
                    {
                        // Counties need both a country and a city default. The first one missing
                        // is named in the label.
                        if (string.IsNullOrWhiteSpace(fs.CountryName_DefaultValue))
                        {
                            materialBox.Content = new Label { Content = Globalization.Translate("MissingCountrySelection") };
                            mainPanel.Children.Add(materialBox);
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(fs.CityName_DefaultValue))
                            {
                                materialBox.Content = new Label { Content = Globalization.Translate("MissingCitySelection") };
                                mainPanel.Children.Add(materialBox);
                            }
                            else
                            {
                                var result = await ApolloServiceProxy.Location.Counties(fs.CountryName_DefaultValue, fs.CityName_DefaultValue);

                                if (result.IsSuccessStatusCode)
                                {
                                    var counties = new List<NameValue> { new NameValue("-", null) };
                                    counties.AddRange(result.Result.Select(x => new NameValue(x.Name, x.Name)).ToList());

                                    defaultValueComboBox.ItemsSource = counties;
                                };
                            }
                        }

                        break;
                    }
                    case "DistrictName":
                    {
                        // Districts need country, city and county defaults, checked in that order.
                        if (string.IsNullOrWhiteSpace(fs.CountryName_DefaultValue))
                        {
                            materialBox.Content = new Label { Content = Globalization.Translate("MissingCountrySelection") };
                            mainPanel.Children.Add(materialBox);
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(fs.CityName_DefaultValue))
                            {
                                materialBox.Content = new Label { Content = Globalization.Translate("MissingCitySelection") };
                                mainPanel.Children.Add(materialBox);
                            }
                            else
                            {
                                if (string.IsNullOrWhiteSpace(fs.CountyName_DefaultValue))
                                {
                                    materialBox.Content = new Label { Content = Globalization.Translate("MissingCountySelection") };
                                    mainPanel.Children.Add(materialBox);
                                }
                                else
                                {
                                    var result = await ApolloServiceProxy.Location.Districts(fs.CountryName_DefaultValue, fs.CityName_DefaultValue, fs.CountyName_DefaultValue);

                                    if (result.IsSuccessStatusCode)
                                    {
                                        var districts = new List<NameValue> { new NameValue("-", null) };
                                        districts.AddRange(result.Result.Select(x => new NameValue(x.Name, x.Name)).ToList());

                                        defaultValueComboBox.ItemsSource = districts;
                                    }
                                }
                            }
                        }
                        break;
                    }
                    // Any other field edits its default as free text.
                    default:
                        materialBox.Content = defaultValueTextBox;
                        mainPanel.Children.Add(materialBox);
                        break;
                }

                // The editor is added here, after the switch, because the combo box and
                // multi-select are filled inside it. Cases that already added a label leave both
                // empty, so the box is not added twice.
                if (defaultValueComboBox.Items.Count > 0)
                {
                    materialBox.Content = defaultValueComboBox;
                    mainPanel.Children.Add(materialBox);
                }
                else if (multipleSelectionBox.Items?.Count > 0)
                {
                    materialBox.Content = multipleSelectionBox;
                    mainPanel.Children.Add(materialBox);
                }
            }

            // Length editors appear only for fields that already have a limit, and accept digits
            // only.
            var minLengthTextBox = new TextBox {Text = fieldSettingsField.MinLength?.ToString() ?? ""};
            var maxLengthTextBox = new TextBox {Text = fieldSettingsField.MaxLength?.ToString() ?? ""};
            minLengthTextBox.TextChanged += OnlyDigit_TextChanged;
            maxLengthTextBox.TextChanged += OnlyDigit_TextChanged;

            if (fieldSettingsField.MinLength != null)
            {
                
                var materialBox = new MaterialBox
                {
                    Header = Globalization.Translate("MinimumLength"),
                    SelectedValue = minLengthTextBox.Text,
                    Content = minLengthTextBox
                };

                mainPanel.Children.Add(materialBox);
            }

            if (fieldSettingsField.MaxLength != null)
            {
                
                var materialBox = new MaterialBox
                {
                    Header = Globalization.Translate("MaximumLength"),
                    SelectedValue = maxLengthTextBox.Text,
                    Content = maxLengthTextBox
                };
                mainPanel.Children.Add(materialBox);
            }
            // Cancel does nothing. OK applies the dialog to the field and then to the template.
            AlertManager.ShowAlert(271, fieldSettingsField.LocalizeName, mainPanel,
                Globalization.Translate("Cancel"), Globalization.Translate("Ok"), _ => { },
                a =>
                {
                    // Reads the default from the same editor that was shown, using the same
                    // priority as when the dialog was built.
                    if (defaultValueComboBox.Items.Count > 0)
                    {
                        fieldSettingsField.DefaultValue = defaultValueComboBox.SelectedValue;
                    }
                    else if(multipleSelectionBox.Items?.Count > 0)
                    {
                        fieldSettingsField.DefaultValue = string.Join(",", multipleSelectionBox.SelectedItems.Select(x => x.Key));
                    }
                    else
                    {
                        fieldSettingsField.DefaultValue = defaultValueTextBox.Text;
                    }

                    // An empty text or the "-" placeholder is stored as null, meaning no default.
                    if (fieldSettingsField.DefaultValue != null)
                    {
                        if (fieldSettingsField.DefaultValue.Equals(string.Empty) || fieldSettingsField.DefaultValue.Equals("-"))
                        {
                            fieldSettingsField.DefaultValue = null;
                        }
                    }

                    // Hidden required choices keep the field's existing value.
                    if (!isRequiredHidden)
                    {
                        fieldSettingsField.IsRequired = (bool)isRequiredComboBox.SelectedValue;
                    }

                    // An empty length box becomes 0. For example, a field shown with MinLength 5
                    // whose box is cleared saves MinLength 0.
                    fieldSettingsField.MinLength = int.Parse(string.IsNullOrEmpty(minLengthTextBox.Text) ? "0" : minLengthTextBox.Text);
                    fieldSettingsField.MaxLength = int.Parse(string.IsNullOrEmpty(maxLengthTextBox.Text) ? "0" : maxLengthTextBox.Text);
                    
                    // Restores the full lists before writing, so filtered-out fields are saved
                    // too.
                    ControlFilterBeforeSave();
                    // Writes into SelectedFieldSetting itself, so fieldSetting and the selection
                    // are the same object.
                    var fieldSetting = FieldSettingsFieldObjectsToFieldSetting();
                    // Re-assigning runs the setter and rebuilds every field object from the
                    // updated template. The edited fieldSettingsField instance is no longer
                    // displayed after this.
                    SelectedFieldSetting = fieldSetting;
                    // Location fields are looked up in the rebuilt lists, so clearing them below
                    // updates the objects now on screen.
                    var cityField = UnusedFields.FirstOrDefault(x => x.Name == "CityName") ?? LeftColumnFields.FirstOrDefault(x => x.Name == "CityName") ?? RightColumnFields.FirstOrDefault(x => x.Name == "CityName");
                    var countyField = UnusedFields.FirstOrDefault(x => x.Name == "CountyName") ?? LeftColumnFields.FirstOrDefault(x => x.Name == "CountyName") ?? RightColumnFields.FirstOrDefault(x => x.Name == "CountyName");
                    var districtField = UnusedFields.FirstOrDefault(x => x.Name == "DistrictName") ?? LeftColumnFields.FirstOrDefault(x => x.Name == "DistrictName") ?? RightColumnFields.FirstOrDefault(x => x.Name == "DistrictName");

                    // Location defaults form a chain: country, city, county, district. Confirming
                    // one level clears every level below it, both on the template and on the
                    // displayed fields, even if the value did not change.
                    switch (fieldSettingsField.Name)
                    {
                        case "CountryName":
                            fieldSetting.CityName_DefaultValue = fieldSetting.CountyName_DefaultValue = fieldSetting.DistrictName_DefaultValue = null;
                            if (cityField != null)
                                cityField.DefaultValue = null;
                            if (countyField != null)
                                countyField.DefaultValue = null;
                            if (districtField != null)
                                districtField.DefaultValue = null;
                            break;
                        case "CityName":
                            fieldSetting.CountyName_DefaultValue = fieldSetting.DistrictName_DefaultValue = null;
                            if (countyField != null)
                                countyField.DefaultValue = null;
                            if (districtField != null)
                                districtField.DefaultValue = null;
                            break;
                        case "CountyName":
                            fieldSetting.DistrictName_DefaultValue = null;
                            if (districtField != null)
                                districtField.DefaultValue = null;
                            break;
                    }
                    
                    // Confirming the dialog always marks the sheet as changed.
                    IsChanged = true;

                }, true, true, null);
        }

        /// <summary>
        /// Keeps only digit characters in a TextBox and moves the caret to the end. It is shared by
        /// the length boxes here and is internal for use elsewhere in the assembly.
        /// </summary>
        internal static void OnlyDigit_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            // Assigning Text raises TextChanged again. On that pass the text is already all
            // digits, so nothing further changes. For example, "1a2" becomes "12".
            textBox.Text = string.Concat(textBox.Text.Trim().Where(char.IsDigit));
            // Moving the caret to the end keeps typing in order after characters are removed.
            textBox.CaretIndex = textBox.Text.Length;
            e.Handled = true;
        }
        #endregion
    }
}
