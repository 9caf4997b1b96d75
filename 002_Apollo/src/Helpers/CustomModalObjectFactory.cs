/*
 * Builds a WPF form for a model object from a list of field descriptors: one labelled MaterialBox
 * per descriptor, stacked in a StackPanel whose DataContext is the model. A CustomModelContentItem
 * names the model property, the kind of control to create, a fallback value, the key/value items
 * for list controls and an optional text length limit. Each control first gets the property's
 * current value, read by reflection. When a model is supplied, the control is then bound to that
 * property through the inherited DataContext, so edits flow back to the model. With a null model
 * the controls show only the descriptors' default values and no bindings are made.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Apollo.User_Controls;
using LocalizationService;
using Xceed.Wpf.Toolkit;
using ListBox = System.Windows.Controls.ListBox;
using TextBox = System.Windows.Controls.TextBox;

namespace Apollo.Helpers
{
    /// <summary>
    /// The type parameter only types the model argument. Property lookup uses the model's runtime
    /// type.
    /// </summary>
    public static class CustomModalContentFactory<T>
    {
        /// <summary>
        /// Children appear in the same order as modalObjects. An item whose Type is not a handled
        /// kind throws ArgumentOutOfRangeException, after its MaterialBox has already been added to
        /// the panel.
        /// </summary>
        public static StackPanel Create(T model, IList<CustomModelContentItem> modalObjects)
        {
            StackPanel stackPanel = new StackPanel
                                    {
                                        Margin = new Thickness(0,0,0,0),
                                        DataContext = model
                                    };

            foreach (CustomModelContentItem customModelContentItem in modalObjects)
            {
                // DefaultValue is used when the model is null, when it has no public property of
                // that name, or when the property holds null.
                var value = model?.GetType().GetProperty(customModelContentItem.PropertyName)?.GetValue(model) ??
                            customModelContentItem.DefaultValue;

                // The property name doubles as the header's translation key. It is shown raw when
                // no translation is returned.
                MaterialBox materialBox = new MaterialBox
                                          {
                                              Header = Globalization.Translate(customModelContentItem.PropertyName) ??
                                                       customModelContentItem.PropertyName,
                                          };

                if (model != null)
                {
                    // Binding paths resolve against the model because the MaterialBox inherits the
                    // panel's DataContext. Labels bind one way since they never edit the value.
                    materialBox.SetBinding(MaterialBox.SelectedValueProperty,
                                           new Binding(customModelContentItem.PropertyName)
                                           {
                                               Mode = customModelContentItem.Type == CustomModelContentItemType.Label
                                                          ? BindingMode.OneWay
                                                          : BindingMode.TwoWay,
                                               UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                           });
                }

                stackPanel.Children.Add(materialBox);

                switch (customModelContentItem.Type)
                {
                    case CustomModelContentItemType.Label:
                    {
                        // Setting Content directly serves the null-model case. With a model,
                        // SetBinding replaces this local value with the bound one.
                        Label label = new Label
                                      {
                                          Content = value?.ToString()
                                      };

                        if (model != null)
                        {
                            label.SetBinding(Label.ContentProperty,
                                             new Binding(customModelContentItem.PropertyName)
                                             {
                                                 Mode                = BindingMode.OneWay,
                                                 UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                             });
                        }

                        materialBox.Content = label;

                        break;
                    }
                    case CustomModelContentItemType.TextBox:
                    {
                        TextBox textBox = new TextBox
                                          {
                                              Text = value?.ToString() ?? ""
                                          };

                        // A null or zero limit leaves the TextBox unlimited, so the constructor's
                        // default of 0 means no limit. Only this control kind reads MaxLength.
                        if (customModelContentItem.MaxLength != null && customModelContentItem.MaxLength > 0)
                            textBox.MaxLength = customModelContentItem.MaxLength.Value;

                        if (model != null)
                        {
                            textBox.SetBinding(TextBox.TextProperty,
                                               new Binding(customModelContentItem.PropertyName)
                                               {
                                                   Mode                = BindingMode.TwoWay,
                                                   UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                               });
                        }

                        materialBox.Content = textBox;

                        break;
                    }
                    case CustomModelContentItemType.ComboBox:
                    {
                        // ItemsSource is a Dictionary<string, object>, so each item is a
                        // KeyValuePair. The key is displayed, and the value is what SelectedValue
                        // holds and what is written to the model.
                        ComboBox comboBox = new ComboBox
                                            {
                                                ItemsSource           = customModelContentItem.ItemsSource,
                                                DisplayMemberPath     = "Key",
                                                SelectedValuePath     = "Value"
                                            };

                        // Preselection takes effect only when the value equals one of the
                        // dictionary's values.
                        if (value != null)
                            comboBox.SelectedValue = value;

                        if (model != null)
                        {
                            comboBox.SetBinding(ComboBox.SelectedValueProperty,
                                                new Binding(customModelContentItem.PropertyName)
                                                {
                                                    Mode                = BindingMode.TwoWay,
                                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                                });
                        }

                        materialBox.Content = comboBox;
                        break;
                    }
                    case CustomModelContentItemType.ListBox:
                    {
                        // Uses the same key/value mapping as the ComboBox case, shown as a list.
                        ListBox listBox = new ListBox
                                          {
                                              ItemsSource           = customModelContentItem.ItemsSource,
                                              DisplayMemberPath     = "Key",
                                              SelectedValuePath     = "Value"
                                          };


                        if (value != null)
                            listBox.SelectedValue = value;

                        if (model != null)
                        {
                            listBox.SetBinding(ListBox.SelectedValueProperty,
                                               new Binding(customModelContentItem.PropertyName)
                                               {
                                                   Mode                = BindingMode.TwoWay,
                                                   UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                               });
                        }

                        materialBox.Content = listBox;
                        break;
                    }
                    case CustomModelContentItemType.DecimalBox:
                    {
                        // The initial value is parsed from its string form with the current
                        // culture, so the model value or default must print as a decimal. A null
                        // value starts at 0.
                        DecimalBox decimalBox = new DecimalBox()
                                                {
                                                    Value = decimal.Parse(value?.ToString() ?? "0"),

                                                };

                        if (model != null)
                        {
                            // ConverterCulture is the same thread culture used for the initial
                            // parse, so bound conversions and the starting value read decimals
                            // alike.
                            decimalBox.SetBinding(DecimalBox.ValueProperty,
                                                  new Binding(customModelContentItem.PropertyName)
                                                  {
                                                      Mode                = BindingMode.TwoWay,
                                                      UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                                      ConverterCulture    = Thread.CurrentThread.CurrentCulture
                                                  });
                        }

                        materialBox.Content = decimalBox;
                        break;
                    }
                    case CustomModelContentItemType.AutoSelectTextBox:
                    {
                        // AutoSelectTextBox is Xceed's TextBox subclass, which is why the
                        // TextBox.TextProperty binding applies. OnFocus selects the whole text
                        // when the box gains focus.
                        AutoSelectTextBox autoSelectTextBox = new AutoSelectTextBox()
                                                              {
                                                                  Text               = value?.ToString() ?? "",
                                                                  AutoSelectBehavior = AutoSelectBehavior.OnFocus
                                                              };

                        if (model != null)
                        {
                            autoSelectTextBox.SetBinding(TextBox.TextProperty,
                                                         new Binding(customModelContentItem.PropertyName)
                                                         {
                                                             Mode                = BindingMode.TwoWay,
                                                             UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                                         });
                        }

                        materialBox.Content = autoSelectTextBox;
                        break;
                    }
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            return stackPanel;
        }
    }

    /// <summary>
    /// Describes one form field for CustomModalContentFactory: the model property, the control
    /// kind, the fallback value, the items for list kinds and the text length limit.
    /// </summary>
    public class CustomModelContentItem
    {
        public CustomModelContentItem(string propertyName, CustomModelContentItemType type, object defaultValue = null, Dictionary<string, object> itemsSource = null, int? maxLength = 0)
        {
            PropertyName = propertyName;
            DefaultValue = defaultValue;
            Type = type;
            ItemsSource = itemsSource;
            MaxLength = maxLength;
        }

        public string PropertyName { get; set; }
        public object DefaultValue { get; set; }
        public CustomModelContentItemType Type { get; set; }
        /// <summary>
        /// Used only by the ComboBox and ListBox kinds: keys are shown and values are stored.
        /// </summary>
        public Dictionary<string, object> ItemsSource { get; set; }
        public int? MaxLength { get; set; }
    }
}
