/*
 * Imports rows from an Excel worksheet into objects of type T and posts them to the server in one
 * bulk request. A constructor stores the per-row action and the callback, then opens the file from
 * a given path or from a file dialog. OpenModal builds a two-tab alert. On Matching the user picks
 * a worksheet and, for each target property, a source column, Blank or a fixed value; on Preview
 * the rows are read, adjusted and listed. All state lives in static members, so every importer of
 * the same T shares it, and each OpenModal call resets it.
 */
using ApolloServiceProxy;
using LinqToExcel;
using LinqToExcel.Query;
using LocalizationService;
using Models;
using Apollo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Microsoft.Win32;
using Apollo.User_Controls;
using Apollo.Windows.Main;
using System.Windows.Threading;
using TabItem = System.Windows.Controls.TabItem;

namespace Apollo.Helpers
{
    public class ExcelImporterHelper<T> where T : IExcelImportable
    {
        /// <summary>
        /// Query factory for the open workbook; the column mappings added to it decide which column
        /// fills each property when ToDataList reads rows.
        /// </summary>
        private static ExcelQueryFactory _excel;
        /// <summary>
        /// Properties for which the user chose FixedValue, each with the text box holding its
        /// constant; entries with non-empty text overwrite the read values each time Preview is
        /// shown.
        /// </summary>
        private static Dictionary<PropertyInfo, TextBox> FixedValues { get; set; }
        /// <summary>
        /// Set by the worksheet combo box; a null or empty name makes ToDataList return no rows.
        /// </summary>
        private static string SelectedSheetName { get; set; }

        /// <summary>
        /// Run on every read row before ImportId is stamped; a later constructor for the same T
        /// replaces it.
        /// </summary>
        private static Action<T> Action { get; set; }
        /// <summary>
        /// Invoked only after a successful bulk post.
        /// </summary>
        private static Action CallbackAction { get; set; }

        /// <summary>
        /// Filled only when the Preview tab is shown. Save posts exactly this list, so saving
        /// without opening Preview finds it empty and shows the warning.
        /// </summary>
        private static List<T> Items { get; set; }

        /// <summary>
        /// Lets the user pick one existing file and opens the import alert for it; cancelling or
        /// closing the dialog returns without showing anything.
        /// </summary>
        private static void OpenDialog()
        {
            OpenFileDialog dialog = new OpenFileDialog
            {
                DefaultExt = "xlsx",
                CheckFileExists = true,
                CheckPathExists = true,
                Multiselect = false
            };

            var result = dialog.ShowDialog();

            if (result != true)
            {
                return;
            }

            OpenModal(dialog.FileName);
        }


        /// <summary>
        /// Opens the import alert for a known file path; action and callback are stored before
        /// OpenModal runs because its handlers read them.
        /// </summary>
        public ExcelImporterHelper(string path, Action<T> action = null, Action callback = null)
        {
            Action = action;
            CallbackAction = callback;
            OpenModal(path);
        }


        /// <summary>
        /// Works like the path constructor but asks for the file through a dialog first.
        /// </summary>
        public ExcelImporterHelper(Action<T> action = null, Action callback = null)
        {
            Action = action;
            CallbackAction = callback;
            OpenDialog();
        }

        /// <summary>
        /// Builds and shows the import alert for the workbook at path. Any exception while building
        /// it, such as an unreadable file, ends in the FileCanNotOpen alert instead.
        /// </summary>
        private static void OpenModal(string path)
        {
            try
            {
                _excel = new ExcelQueryFactory(path)
                {
                    TrimSpaces = TrimSpacesType.Both
                };

                // Reset so that nothing from an earlier import carries into this one.
                Items = new List<T>();
                FixedValues = new Dictionary<PropertyInfo, TextBox>();

                var targetDataContainer = new StackPanel();
                var leftContainer = new StackPanel { MinWidth = 500 };



                //Sayfa Seçme UI
                var worksheetComboBox = new ComboBox { ItemsSource = _excel.GetWorksheetNames() };

                leftContainer.Children.Add(new MaterialBox()
                {
                    Header = Globalization.Translate("Worksheet"),
                    Content = worksheetComboBox,
                    Margin = new Thickness(10, 5, 10, 20)
                });

                //Kolon uyuşmazlıklarının ve sabitlerin bulundugu alan

                var propertiesContainer = new StackPanel();
                leftContainer.Children.Add(propertiesContainer);

                //Sonuçların bulundugu alan

                var gridView = new GridView();
                var listView = new ListView
                {
                    View = gridView
                };

                // Adds one preview column per target property, bound by property name. The first
                // mapping has a null column name; PropertiesInitialize or the combo box handler
                // replaces it once a column is picked.
                foreach (var targetField in GetFieldListForTarget())
                {
                    var column = new GridViewColumn
                    {
                        Header = Globalization.Translate(targetField.Name),
                        DisplayMemberBinding = new Binding(targetField.Name),
                        Width = 100
                    };
                    gridView.Columns.Add(column);
                    _excel.AddMapping(targetField.Name, null);
                }

                var rightContainer = new StackPanel();
                rightContainer.Children.Add(listView);

                var leftTabItem = new TabItem { Header = Globalization.Translate("Matching"), Content = leftContainer };
                var rightTabItem = new TabItem { Header = Globalization.Translate("Preview"), Content = rightContainer };

                var tab = new TabControl { Items = { leftTabItem, rightTabItem } };

                // Choosing a sheet rebuilds all matching rows, since both the column names and the
                // validation depend on the sheet.
                worksheetComboBox.SelectionChanged += (o, args) =>
                {
                    SelectedSheetName = worksheetComboBox.SelectedValue?.ToString();
                    PropertiesInitialize(propertiesContainer);

                };

                // Set after the handler is attached, so the first sheet is selected and its
                // matching rows are built before the alert appears.
                worksheetComboBox.SelectedIndex = 0;

                // SelectionChanged bubbles, so selections in the combo boxes inside the tabs also
                // reach this handler. The deferred IsSelected check rebuilds Items only when
                // Preview is the selected tab at that moment.
                tab.SelectionChanged += (o, args) =>
                {
                    tab.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (rightTabItem.IsSelected)
                        {
                            Items = ToDataList().ToList();
                            // Fixed values win over cell data. Nullable types are unwrapped first,
                            // so the text "12" for an int? property becomes 12, while text that
                            // does not convert, such as "abc", sets the property to null.
                            foreach (var fixedValue in FixedValues.Where(x => !string.IsNullOrEmpty(x.Value.Text)))
                            {
                                foreach (var item in Items)
                                {
                                    try
                                    {
                                        var type = Nullable.GetUnderlyingType(fixedValue.Key.PropertyType) ?? fixedValue.Key.PropertyType;
                                        var value = Convert.ChangeType(fixedValue.Value.Text, type);
                                        fixedValue.Key.SetValue(item, value);
                                    }
                                    catch
                                    {
                                        fixedValue.Key.SetValue(item, null);
                                    }
                                }
                            }

                            listView.ItemsSource = Items;
                            return;

                        }
                    }));

                };

                targetDataContainer.Children.Add(tab);

                // autoCloseAfterPositiveAction is false, so pressing Save leaves the alert open
                // and only a successful post closes it.
                AlertManager.ShowAlert(104,
                    headerText: LocalizationService.Globalization.Translate("ExcelImport"),
                    details: targetDataContainer,
                    negativeActionName: LocalizationService.Globalization.Translate("Cancel"),
                    positiveActionName: LocalizationService.Globalization.Translate("Save"),
                    negativeAction: n => { },
                    positiveAction: async p =>
                    {
                        if (Items != null && Items.Any())
                        {
                            // Hides the alert while the post runs; it is shown again on failure.
                            p.Visibility = Visibility.Collapsed;
                            var toast = ToastNotifyManager.ShowToastInformationNotify(LocalizationService.Globalization.Translate("ProcessingInProgress"), null);
                            // The first item supplies the path; the type name is used when it
                            // gives none.
                            ApiResult<List<T>> resp = await HttpBase.Post<List<T>>(Items[0]?.BulkInsertPath() ?? typeof(T).Name, Items, false);
                            toast.Close(true);
                            if (resp.IsSuccessStatusCode)
                            {
                                CallbackAction?.Invoke();
                                // Every X in the translated AddedXRow text is replaced by the
                                // count, so 5 rows in "X rows added" reads "5 rows added".
                                AlertManager.ShowAlert(105,
                                      headerText: LocalizationService.Globalization.Translate("Successfully"),
                                      details: LocalizationService.Globalization.Translate("AddedXRow").Replace("X", Items.Count.ToString()),
                                      actionName: LocalizationService.Globalization.Translate("Ok"),
                                      action: x => { },
                                      true);
                                p.Close();
                            }
                            else
                            {


                                p.Visibility = Visibility.Visible;
                                // A 409 response gets a message naming the translated type; any
                                // other failure gets the generic SavingFailed message.
                                if (resp.StatusCode == HttpStatusCode.Conflict)
                                {
                                    AlertManager.ShowAlert(106,
                                                 headerText: Globalization.Translate("Error"),
                                                 details: LocalizationService.Globalization.Translate(typeof(T).Name) + " " + LocalizationService.Globalization.Translate("Conflict"),
                                                 actionName: LocalizationService.Globalization.Translate("Ok"),
                                                 action: x => { });
                                    return;
                                }

                                AlertManager.ShowAlert(107,
                                     headerText: Globalization.Translate("Error"),
                                     details: Globalization.Translate("SavingFailed"),
                                     actionName: Globalization.Translate("Ok"),
                                     action: x => { });
                            }



                        }
                        else
                        {
                            // Reached when Items is null or empty.
                            AlertManager.ShowAlert(108,
                                headerText: Globalization.Translate("Warning"),
                                details: Globalization.Translate("MissingOrIncorrectData"),
                                actionName: Globalization.Translate("Ok"),
                                action: x => { });
                        }
                    }, autoCloseAfterPositiveAction: false);
            }
            catch
            {
                // The Ok action of this alert opens a web page through the shell.
                AlertManager.ShowAlert(109,
                                                 headerText: Globalization.Translate("Error"),
                                                 details: Globalization.Translate("FileCanNotOpen"),
                                                 actionName: Globalization.Translate("Ok"),
                                                 action: x => { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.microsoft.com/en-in/download/details.aspx?id=13255") { UseShellExecute = true }); });
            }


        }


        /// <summary>
        /// Checks which source columns fit the target field
        /// </summary>
        /// <param name="sourceFields">Source Column Names</param>
        /// <param name="propertyInfo">Target Field PropertyInfo</param>
        /// <returns>Source Column Names and match status info</returns>
        private static Dictionary<string, bool> Validate(IEnumerable<string> sourceFields, PropertyInfo propertyInfo)
        {

            // Keyed by source column name; true means every row of the sheet suits the property,
            // and PropertiesInitialize enables only the true entries.
            var errorLists = new Dictionary<string, bool>();

            //load whole sheet in memory
            var rowList = _excel.Worksheet(SelectedSheetName).ToList();
            // Before each check, values are lowercased with Turkish culture and trimmed.
            var culture = CultureInfo.GetCultureInfo("tr");
            // A nullable int, date or decimal target also takes empty cells.
            var emptyAllowed = Nullable.GetUnderlyingType(propertyInfo.PropertyType) != null;

            foreach (var field in sourceFields)
            {
                // Only a plain bool property is checked here, and its cells must read "true" or
                // "false". A bool? property, like any type not listed, falls to the last branch
                // and passes.
                if (propertyInfo.PropertyType == typeof(bool))
                {
                    var allBoolean = rowList.All(row => new[] { "true", "false" }.Contains(row[field].Value.ToString().ToLower(culture).Trim()));
                    errorLists.Add(field, allBoolean);
                }
                else if (propertyInfo.PropertyType == typeof(int) || propertyInfo.PropertyType == typeof(int?))
                {
                    // TryParse is given no culture, so parsing follows the current culture; empty
                    // cells pass only when the property type is nullable.
                    var allNumeric = rowList.All(row => (emptyAllowed && string.IsNullOrEmpty(row[field].Value.ToString().Trim())) || int.TryParse(row[field].Value.ToString().ToLower(culture).Trim(), out _));
                    errorLists.Add(field, allNumeric);
                }
                else if (propertyInfo.PropertyType == typeof(DateTime) || propertyInfo.PropertyType == typeof(DateTime?))
                {
                    var allDateTime = rowList.All(row => (emptyAllowed && string.IsNullOrEmpty(row[field].Value.ToString().Trim())) || DateTime.TryParse(row[field].Value.ToString().ToLower(culture).Trim(), out _));
                    errorLists.Add(field, allDateTime);
                }
                else if (propertyInfo.PropertyType == typeof(decimal) || propertyInfo.PropertyType == (typeof(decimal?)))
                {
                    var allDecimal = rowList.All(row => (emptyAllowed && string.IsNullOrEmpty(row[field].Value.ToString().Trim())) || decimal.TryParse(row[field].Value.ToString().ToLower(culture).Trim(), out _));
                    errorLists.Add(field, allDecimal);
                }
                else
                {
                    errorLists.Add(field, true);
                }

                if (errorLists[field])
                {
                    // ExcelImportNotNull also requires every cell of the column to be non-empty.
                    if (propertyInfo.CustomAttributes.Any(a => a.AttributeType == typeof(ExcelImportNotNullAttribute)))
                    {

                        var allFilled = rowList.All(row => !string.IsNullOrEmpty(row[field].Value.ToString().ToLower(culture).Trim()));
                        errorLists[field] = allFilled;
                    }
                }

                if (errorLists[field])
                {
                    // A Key property also needs every cell filled and no repeated value, even when
                    // its type check passed.
                    if (propertyInfo.CustomAttributes.Any(a => a.AttributeType == typeof(System.ComponentModel.DataAnnotations.KeyAttribute)))
                    {
                        // True only when no value appears twice.
                        // For example, values A, B and A give false.
                        var noDuplicates = !rowList.GroupBy(row => row[field].Value)
                           .Select(x => x.Count() > 1).Any(x => x);

                        var allFilled = rowList.All(row => !string.IsNullOrEmpty(row[field].Value.ToString().ToLower(culture).Trim()));
                        errorLists[field] = noDuplicates && allFilled;
                    }
                }
            }
            return errorLists;
        }

        /// <summary>
        /// Rebuilds one row per target property in the Matching tab: a label, a column combo box
        /// and a hidden fixed-value text box. It first clears the rows and fixed-value entries left
        /// from the previous sheet.
        /// </summary>
        private static void PropertiesInitialize(Panel propertiesContainer)
        {
            propertiesContainer.Children.Clear();
            FixedValues.Clear();

            foreach (var propertyInfo in GetFieldListForTarget())
            {
                var grid = new Grid();

                // The label gets 200 pixels, the combo box takes the remaining width and the text
                // box sizes to its content.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200, GridUnitType.Pixel) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Auto) });

                var textBlock = new TextBlock { Text = Globalization.Translate(propertyInfo.Name) };
                Grid.SetColumn(textBlock, 0);
                grid.Children.Add(textBlock);


                // Validate loads the whole sheet again for each property.
                var error = Validate(GetFieldListForSource(), propertyInfo);

                var blankComboBoxItem = new ComboBoxItem
                {
                    Content = Globalization.Translate("Blank")
                };

                var fixedComboBoxItem = new ComboBoxItem
                {
                    Content = Globalization.Translate("FixedValue")
                };

                var comboBox = new ComboBox();

                Grid.SetColumn(comboBox, 1);
                grid.Children.Add(comboBox);

                //Eşleştirme alanındki birinci combobox
                foreach (var item in error)
                {

                    // Columns that fail validation still appear, but they are disabled and shown
                    // in red, so the user cannot choose them.
                    var comboBoxItem = new ComboBoxItem { IsEnabled = item.Value, Content = item.Key };

                    if (!comboBoxItem.IsEnabled)
                    {
                        comboBoxItem.Content = new TextBlock { Text = item.Key, Foreground = new SolidColorBrush(Colors.Red) };
                    }

                    comboBox.Items.Add(comboBoxItem);
                }



                // Blank and FixedValue are offered only to properties that are neither Key nor
                // ExcelImportNotNull and whose type is string or Nullable, since those can hold a
                // missing value; such properties start on Blank.
                if (propertyInfo.CustomAttributes.All(a => a.AttributeType != typeof(System.ComponentModel.DataAnnotations.KeyAttribute) &&
                   a.AttributeType != typeof(ExcelImportNotNullAttribute)))
                {
                    if ((propertyInfo.PropertyType == typeof(string) || Nullable.GetUnderlyingType(propertyInfo.PropertyType) != null))
                    {
                        comboBox.Items.Add(blankComboBoxItem);
                        comboBox.Items.Add(fixedComboBoxItem);
                        comboBox.SelectedItem = blankComboBoxItem;
                    }
                }


                // Preselects a column by exact match with the property name or its translation. If
                // none matches, it takes the first column within Levenshtein distance 2 of either,
                // so "Nam" matches "Name" at distance 1. The indices line up with the combo items
                // because the column items were added first, in the same enumeration of error.
                int? searchIndex = error.Select((x, i) => new { key = x.Key, index = i }).FirstOrDefault(x => x.key == propertyInfo.Name || x.key == Globalization.Translate(propertyInfo.Name))?.index;

                if (!searchIndex.HasValue)
                {
                    searchIndex = error.Select((x, i) => new { key = x.Key, index = i }).FirstOrDefault(x => x.key.LevenshteinCompute(propertyInfo.Name) < 3
                                                                || x.key.LevenshteinCompute(Globalization.Translate(propertyInfo.Name)) < 3)?.index;
                }

                if (searchIndex!=null)
                {
                    var valueComboBoxItem = (ComboBoxItem)comboBox.Items[searchIndex.Value];
                    // A match that failed validation stays unselected and unmapped.
                    if (valueComboBoxItem != null && valueComboBoxItem.IsEnabled)
                    {
                        comboBox.SelectedItem = valueComboBoxItem;
                        _excel.AddMapping(propertyInfo.Name, valueComboBoxItem.Content?.ToString());
                    }
                }

                var textBox = new TextBox { Visibility = Visibility.Collapsed, Width = 100 };

                Grid.SetColumn(textBox, 2);
                grid.Children.Add(textBox);

                propertiesContainer.Children.Add(new Border
                { BorderThickness = new Thickness(0, 0, 0, 1), BorderBrush = (Application.Current.FindResource("DividerBrush") as SolidColorBrush), Margin = new Thickness(10, 0, 10, 8), Child = grid, Padding = new Thickness(0, 0, 0, 2) });

                // Every pick first hides and empties the text box. Picking FixedValue shows the
                // box and records it, and the column mapping already in place stays, to be
                // overwritten by the fixed value on preview. Any other pick drops the fixed value
                // and maps the property to the chosen item's text.
                comboBox.SelectionChanged += (sender, args) =>
                {
                    var selectedComboBoxItem = (ComboBoxItem)comboBox.SelectedItem;
                    textBox.Visibility = Visibility.Collapsed;
                    textBox.Text = "";
                    if (Equals(selectedComboBoxItem, fixedComboBoxItem))
                    {
                        textBox.Visibility = Visibility.Visible;
                        FixedValues[propertyInfo] = textBox;
                        return;
                    }
                    FixedValues.Remove(propertyInfo);
                    _excel.AddMapping(propertyInfo.Name, selectedComboBoxItem.Content?.ToString());

                };
            }
        }

        /// <summary>
        /// Get all the properties from the target data type
        /// </summary>
        /// <returns>IEnumerable<PropertyInfo></returns>
        private static IEnumerable<PropertyInfo> GetFieldListForTarget()
        {
            // Keeps only public instance properties declared on T itself, leaving out inherited
            // ones, those marked ExcelImportIgnore and one named Id; each call builds a new list.
            var type = typeof(T);

            var targetDataFields = new List<PropertyInfo>();

            foreach (var property in type.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CustomAttributes.All(a => a.AttributeType != typeof(ExcelImportIgnoreAttribute)) && property.Name != "Id")
                {
                    targetDataFields.Add(property);
                }
            }

            return targetDataFields;
        }

        /// <summary>
        /// Get column names from selected excel sheet
        /// </summary>
        /// <returns>IList<string></returns>
        private static IList<string> GetFieldListForSource()
        {
            // Reads the column names of the currently selected sheet; PropertiesInitialize calls
            // it once for each property.
            return _excel.GetColumnNames(SelectedSheetName).ToList();
        }

        /// <summary>
        /// Excel sheets convert to Target Data Type
        /// </summary>
        /// <returns>IEnumerable<T></returns>
        private static IEnumerable<T> ToDataList()
        {
            if (string.IsNullOrEmpty(SelectedSheetName))
            {
                return new List<T>();
            }

            // Reads every row of the sheet through the mappings set on _excel.
            var dataList = _excel.Worksheet<T>(SelectedSheetName).ToList();

            if (Action != null)
            {
                dataList.ForEach(Action);
            }

            // All rows of this read share one new ImportId; each visit to Preview reads again and
            // gets a new one.
            var importId = Guid.NewGuid();
            dataList.ForEach(x => x.ImportId = importId);

            return dataList;
        }
    }
}
