/*
 * Holds a list of key/value pairs whose stored form is the KeyValueJson string. Whenever that
 * string changes, the callback rebuilds Items by deserializing it. Every edit path writes Items
 * back by serializing it into KeyValueJson. The add command opens a question alert with Key and
 * Value text boxes, checks the entry and appends it; the remove command deletes by key; grid cell
 * edits are written back after they commit. Because a change to KeyValueJson fires the callback,
 * each edit that changes the text ends with Items replaced by a freshly deserialized list.
 */
using Apollo.Helpers;
using Apollo.Windows.Main;
using Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Apollo.User_Controls
{
    /// <summary>
    /// Interaction logic for CustomVariableCard.xaml
    /// </summary>
    public sealed partial class CustomVariableCard : UserControl
    {
        public static readonly DependencyProperty KeyValueJsonProperty =
            DependencyProperty.Register(nameof(KeyValueJson), typeof(string), typeof(CustomVariableCard), new PropertyMetadata(null, PropertyChangedCallback));

        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register(nameof(Items), typeof(IList<KeyValue>), typeof(CustomVariableCard), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Runs only when KeyValueJson actually changes; a null string produces an empty list
        /// rather than a null Items.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var view = dependencyObject as CustomVariableCard;
            if (view.KeyValueJson is null)
            {
                view.Items = new ObservableList<KeyValue>();
                return;
            }

            view.Items = JsonConvert.DeserializeObject<ObservableList<KeyValue>>(view.KeyValueJson);
        }

        public ICommand AddNewCommand { get; private set; }

        public IList<KeyValue> Items
        {
            get => (IList<KeyValue>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public string KeyValueJson
        {
            get => (string)GetValue(KeyValueJsonProperty);
            set => SetValue(KeyValueJsonProperty, value);
        }

        public ICommand RemoveCommand { get; private set; }

        public CustomVariableCard()
        {
            // Commands are created before InitializeComponent so that bindings set up while the
            // XAML loads find them, since these properties raise no change notification.
            SetCommands();
            InitializeComponent();
        }

        private void SetCommands()
        {
            AddNewCommand = new RelayCommand<object>(o =>
            {
                // This instance is passed to the modal content factory and is read back by the
                // save handler below.
                KeyValue model = new KeyValue();
                CustomModelContentItem[] contents =
                {
                    new CustomModelContentItem("Key", CustomModelContentItemType.TextBox, null, null, 0),
                    new CustomModelContentItem("Value", CustomModelContentItemType.TextBox, null, null, 0)

                };
                StackPanel content = CustomModalContentFactory<KeyValue>.Create(model, contents);
                AlertManager.ShowAlert(AlertManager.AlertType.Question, LocalizationService.Globalization.Translate("NewVariable"), content,
                    LocalizationService.Globalization.Translate("Close"), LocalizationService.Globalization.Translate("Add"),
                    close => { },
                    async save =>
                    {
                        // Whitespace-only keys are rejected like empty ones, and the modal stays
                        // open because save.Close is not reached.
                        if (string.IsNullOrWhiteSpace(model.Key))
                        {
                            AlertManager.ShowAlert(AlertManager.AlertType.Warning, LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("KeyCanNotBeEmpty") ?? "",
                                LocalizationService.Globalization.Translate("Ok"),
                                p => { }, true, null);
                            return;
                        }

                        // Items can still be null here if KeyValueJson was never set, because the
                        // callback runs only on a change.
                        if (Items == null)
                            Items = new List<KeyValue>();

                        // Keys are compared with default string equality, so "a" and "A" count as
                        // different keys; a duplicate also leaves the modal open.
                        if (Items.Select(x => x.Key).Contains(model.Key))
                        {
                            AlertManager.ShowAlert(AlertManager.AlertType.Warning, LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("KeyIsExist") ?? "",
                                LocalizationService.Globalization.Translate("Ok"),
                                p => { }, true, null);
                            return;
                        }

                        // A separate copy is stored, so the list does not share the object the
                        // modal content was built from.
                        Items.Add(new KeyValue { Key = model.Key, Value = model.Value });
                        KeyValueJson = JsonConvert.SerializeObject(Items);
                        save.Close();
                    }, false, true, null);
            });
            // Only the first entry with that key is removed; an unknown key changes nothing and
            // leaves KeyValueJson untouched.
            RemoveCommand = new RelayCommand<string>(s =>
            {
                if (Items.Any(x => x.Key == s))
                {
                    Items.Remove(Items.First(x => x.Key == s));
                    KeyValueJson = JsonConvert.SerializeObject(Items);
                }
            });
        }

        /// <summary>
        /// This runs before the edited cell is committed to the item, so the JSON is written once
        /// the dispatcher has let the commit finish.
        /// </summary>
        private void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            Dispatcher.InvokeAsync(() => KeyValueJson = JsonConvert.SerializeObject(Items), DispatcherPriority.Background);
        }
    }
}
