/*
 * Builds and runs a member details form section: it arranges named field controls into left and
 * right panels according to the current mall's field settings, and it handles autocomplete,
 * editing the member's children and country code lookup. RefreshData runs InitFieldSetting, which
 * reads the DataContext as a MemberPageModel. It then reflects over FieldSetting property names
 * grouped by prefix to choose which fields show, in what order and in which column, and moves each
 * "MB"+prefix control into a panel. The child handlers edit Member.MemberChildren on the same
 * DataContext and set Member.IsChanged. The country code handlers filter
 * SourceResources.CountryCodeList by ISO, prefix or name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ApolloServiceProxy;
using Apollo.Annotations;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using LocalizationService;
using Microsoft.Win32;
using Models;
using Xceed.Wpf.Toolkit;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public partial class MemberDetailsSection
    {
        public MemberDetailsSection()
        {
            InitializeComponent();
            // Once loaded, the mobile phone box's inner control gets focus; the null-conditionals
            // skip this when the box or a UIElement content is absent.
            Loaded += (s, e) =>
            {
                ((MBMobilePhone?.Content as UIElement))?.Focus();
            };
        }
        
        /// <summary>
        /// Reassigned from DataContext on every InitFieldSetting call, so it stays null until the
        /// first refresh.
        /// </summary>
        private MemberPageModel _memberPageModel = null;
        
        /// <summary>
        /// Reflection of FieldSetting class
        /// </summary>
        private static readonly Type FieldSettingType = typeof(global::Models.FieldSetting);

        /// <summary>
        /// Member section prop names ordered by omega_user
        /// </summary>
        [NotNull, ItemNotNull] 
        private static readonly string[] OmegaUserFieldOrder =
        {
            "MobilePhone_Order", "Name_Order", "Surname_Order", "Type_Order", "Gender_Order", "BirthDate_Order",
            "EMail_Order", "CountryName_Order", "CityName_Order", "CountyName_Order", "DistrictName_Order",
            "Address_Order", "IsActive_Order"
        };

        /// <summary>
        /// Refresh page section
        /// </summary>
        public void RefreshData()
        {
            InitFieldSetting();
        }

        /// <summary>
        /// Returns int.MaxValue for -1, otherwise the value itself
        /// </summary>
        internal static int ToMaxValueIfMinusOne(int source)
        {
            // Serves as a sort key so that names missing from OmegaUserFieldOrder sort last:
            // Array.IndexOf gives -1 for an unknown name, which becomes int.MaxValue, while
            // "Name_Order" keeps index 1.
            return source != -1 ? source : int.MaxValue;
        }

        /// <summary>
        /// Refreshing the member section fields according to the user's authority
        /// </summary>
        private void InitFieldSetting()
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // The direct cast throws if DataContext holds another type; only null reaches the
            // check below.
            _memberPageModel = (MemberPageModel) DataContext;

            // With no model, an error alert is shown only when the active sheet is a MemberSheet;
            // its button closes that sheet if it is closable. The method then returns without
            // touching the panels.
            if (_memberPageModel == null)
            {
                Sheet activeSheet = NavigationManager.GetActiveSheet();
                if (activeSheet is MemberSheet msh)
                {
                    AlertManager.ShowAlert(-1, $"{Globalization.Translate("Error")}", $"{Globalization.Translate("AnErrorOccurred")}",
                        Globalization.Translate("Ok"), a =>
                        {
                            Screen activeScreen = NavigationManager.GetActiveScreen();
                            if (activeScreen != null && msh.IsClosable)
                            {
                                activeScreen.CloseSheet(msh);
                            }

                            a?.Close();
                        });
                }

                return;
            }

            // IsOmegaUser depends on the token level alone, while isOmegaUser below also needs
            // IsOmegaView, so an Omega user with that view off gets the normal settings layout.
            _memberPageModel.IsOmegaUser = State.CurrentUserTokenInfo.Level == UserLevel.Omega;
            
            Models.FieldSetting fieldSettings = State.CurrentMallInfo?.FieldSetting;
            // Returning here, before the panels are cleared, leaves the previous layout in place
            // when the mall has no field settings.
            if (fieldSettings == null) return;
            
            bool isOmegaUser = State.CurrentUserTokenInfo.Level == UserLevel.Omega && _memberPageModel.IsOmegaView;

            BeginInit();

            // All three panels are emptied before controls are re-added, because a WPF element can
            // have only one parent and adding one that is still in another panel throws.
            StackPanelTemporary?.Children.Clear();
            StackPanelLeft?.Children.Clear();
            StackPanelRight?.Children.Clear();
            
            // The chain keeps FieldSetting property names containing '_' and groups them by the
            // text before the first '_', giving prefixes such as "Name". Outside the Omega view, a
            // prefix stays only if its "_IsVisible" property exists and is true, and it is ordered
            // by its "_Order" value, with 99 when that property is missing. In the Omega view
            // every prefix is kept and ordered by its position in OmegaUserFieldOrder.
            int counter = 0;
            /// Order processed for omega_user
            FieldSettingType
                /// Get source's property names
                .GetProperties().Select(p => (p.Name)) 
                /// Filter properties whose names can be split into two parts (_Column, _IsVisible, _Order)
                .Where(p => p.IndexOf('_') > -1)
                /// Group by first part of property names
                .GroupBy(x => x.Split('_').First())
                /// Select first part of property names
                .Select(p => p.Key)
                /// if omega_user, no filter for IsVisible 
                .Where(a => isOmegaUser || (bool) (FieldSettingType.GetProperty(a + "_IsVisible")?.GetValue(fieldSettings) ?? false))
                /// Sort by order
                .OrderBy(a => isOmegaUser ? ToMaxValueIfMinusOne(Array.IndexOf(OmegaUserFieldOrder, a + "_Order")) : (int) (FieldSettingType.GetProperty(a + "_Order")?.GetValue(fieldSettings) ?? 99))
                /// Find corresponding material box controls, add panel parent
                .ToList().ForEach(p =>
                {
                    // Prefixes with no control named "MB"+prefix (for example "MBName" for "Name")
                    // are skipped silently.
                    UIElement materialBox = (UIElement) FindName("MB" + p);

                    if (materialBox == null) return;
                    
                    if (isOmegaUser)
                    {
                        // The pre-increment gives the first control 1, so controls 1 to 19 go left
                        // and the 20th onward go right.
                        if (++counter < 20)
                            StackPanelLeft?.Children.Add(materialBox);
                        else
                            StackPanelRight?.Children.Add(materialBox);
                        return;
                    }
                    
                    // Only a Column value of 1 goes left; any other value, or a missing "_Column"
                    // property (default 2), goes right.
                    if ((int) (FieldSettingType.GetProperty(p + "_Column")?.GetValue(fieldSettings) ?? 2) == 1)
                        StackPanelLeft?.Children.Add(materialBox);
                    else
                        StackPanelRight?.Children.Add(materialBox);
                });

            EndInit();
            
            sw.Stop();
        }
#region AutoCompelete with the entered value
        /// <summary>
        /// Default case-sensetive false with "==" this method is using "StartsWith" for select that alikes equals method default value is case in sensetive 
        /// </summary> 
        private void OnAutoCompleteLostFocus(object sender, RoutedEventArgs e)
        {
            // When ItemsSource is not a List<string>, boxValues is null and the typed text is
            // cleared below.
            AutoCompleteBox autoCompleteTextBox = (AutoCompleteBox) sender;
            List<string> boxValues = autoCompleteTextBox.ItemsSource as List<string>;
            if (string.IsNullOrEmpty(autoCompleteTextBox.Text))
            {
                autoCompleteTextBox.SelectedItem = null;
                return;
            }
            // Takes the first item starting with the typed text, ignoring case: typing "ab" with
            // items ["Abc","Abd"] selects "Abc" and replaces the text with it. With no match the
            // selection and text are both cleared.
            string value = boxValues?.FirstOrDefault(x => x.StartsWith(autoCompleteTextBox.Text, true, CultureInfo.CurrentCulture));
            autoCompleteTextBox.SelectedItem = value;
            autoCompleteTextBox.Text = value;
        } 
#endregion
        
#region Member Child Methods
        private void ChildMenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left click opens the TextBlock's context menu placed at that TextBlock; TextBlocks
            // without a menu are ignored.
            var ctxMenu = (sender as TextBlock)?.ContextMenu;
            if (ctxMenu == null) return;
            ctxMenu.PlacementTarget = (sender as UIElement);
            ctxMenu.IsOpen = true;
        }

        private void OnDeleteChildClick(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            MemberPageModel context = DataContext as MemberPageModel;
            ObservableMemberChild selectedItem = menuItem?.DataContext as ObservableMemberChild;
            var children = context?.Member?.MemberChildren;
            // Returns without change if the menu item, page model, clicked child or child
            // collection is missing.
            if (menuItem == null || context == null || selectedItem == null || children == null) return;

            // Only the first child with the clicked child's Id is removed.
            children.Remove(children.FirstOrDefault(x => x?.Id == selectedItem.Id));
            context.Member.MemberChildren = children;
            context.Member.IsChanged = true;
        }

        private void OnEditChildClick(object sender, RoutedEventArgs e)
        {
            var menuItem = (MenuItem) sender;
            MemberPageModel context = (MemberPageModel) DataContext;
            // The menu item's DataContext is the child row it belongs to.
            context.SelectedMemberChild = (ObservableMemberChild) menuItem?.DataContext;
            ShowDetailModal(context.SelectedMemberChild);
        }

        private void MemberChildListView_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MemberPageModel context = (MemberPageModel) DataContext;
            // If nothing is selected, ShowDetailModal receives null and opens an empty new-child
            // form.
            ShowDetailModal(context.SelectedMemberChild);
        }

        private void DefineNewChild_OnClick(object sender, RoutedEventArgs e)
        {
            ShowDetailModal(null);
        }

        private void ShowDetailModal(ObservableMemberChild model)
        {
            MemberPageModel context = (MemberPageModel) DataContext;

            // A null model means a new child: Guid.Empty marks it as not yet added, and it copies
            // the member's MobilePhone and MallCode.
            if (model == null)
            {
                model = new ObservableMemberChild(new MemberChild()
                {
                    Id = Guid.Empty,
                    MobilePhone = context.Member.MobilePhone,
                    MallCode = context.Member.MallCode
                });
            }
            else
            {
                // For an existing child, any property change marks the member as changed.
                model.PropertyChanged += (s, e) =>
                {
                    context.Member.IsChanged = true;
                };
            }

            // The panel's DataContext is the child model, so the "Name", "Gender" and "BirthDate"
            // binding paths below resolve against it.
            StackPanel stackPanel = new StackPanel
            {
                Margin = new Thickness(0), DataContext = model
            };

            var childNameBox = new MaterialBox {Header = Globalization.Translate("Name")};
            childNameBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Name"));
            stackPanel.Children.Add(childNameBox);

            AutoSelectTextBox nameTextBox = new AutoSelectTextBox {AutoSelectBehavior = AutoSelectBehavior.OnFocus, MaxLength = 100};
            childNameBox.Content = nameTextBox;
            nameTextBox.SetBinding(TextBox.TextProperty, new Binding("Name")
            {
                Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            var childGenderBox = new MaterialBox {Header = Globalization.Translate("Gender")};
            childGenderBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Gender"));
            Dictionaries dic = Dictionaries.Instance;
            // A null Gender starts the combo box at -1.
            var genderComboBox = new ComboBox
            {
                ItemsSource = dic.Gender,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value",
                SelectedValue = model.Gender ?? -1
            };
            genderComboBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Gender")
            {
                Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            childGenderBox.Content = genderComboBox;
            stackPanel.Children.Add(childGenderBox);

            var childBirthDateBox = new MaterialBox {Header = Globalization.Translate("BirthDate")};
            childBirthDateBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("BirthDate"));
            stackPanel.Children.Add(childBirthDateBox);
            // Allowed dates run from 40 years before now to now, fixed when the dialog opens; a
            // new child (empty Id) starts with no date.
            var birthDatePicker = new DateTimePicker()
            {
                Minimum = DateTime.Now.AddYears(-40),
                Maximum = DateTime.Now,
                Format = DateTimeFormat.ShortDate,
                ShowButtonSpinner = false,
                AutoCloseCalendar = true,
                AllowSpin = false,
                TextAlignment = TextAlignment.Left,
                TimePickerAllowSpin = false,
                Value = model.Id == Guid.Empty ? (DateTime?) null : model.BirthDate
            };
            birthDatePicker.SetBinding(MaterialBox.SelectedValueProperty, new Binding("BirthDate")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            childBirthDateBox.Content = birthDatePicker;
            // Cancel reverts the model's pending changes if it has any. Save copies each control's
            // current value into the model directly instead of relying on the bindings.
            AlertManager.ShowAlert(237, Globalization.Translate("ChildInfo"), stackPanel,
                Globalization.Translate("Cancel"),
                Globalization.Translate("Save"),
                a =>
                {
                    if (model.IsChanged) model.RevertChanges();
                },
                a =>
                {
                    model.Name = nameTextBox.Text;
                    model.Gender = (int?) genderComboBox.SelectedValue;
                    model.BirthDate = birthDatePicker.Value;

                    // Only a new child is given a fresh Guid and added; the collection is then
                    // replaced by a new one sorted by Name, so children "B","A" become "A","B". An
                    // edited child stays in place and is not re-sorted.
                    if (model.Id == Guid.Empty)
                    {
                        model.Id = Guid.NewGuid();
                        var children = context.Member.MemberChildren;
                        children.Add(model);
                        context.Member.MemberChildren = new global::System.Collections.ObjectModel.ObservableCollection<global::Apollo.Observables.ObservableMemberChild>(children.OrderBy(x => x.Name));
                        context.Member.IsChanged = true;
                    }
                    a.Close();
                });
        }
#endregion

#region AutoCompelete with the fill 
        private void OnCountryCodeAutoCompleteLostFocus(object sender, RoutedEventArgs e)
        {
            AutoCompleteBox autoCompleteTextBox = (AutoCompleteBox)sender;
            // With no items loaded yet, lost focus leaves the box unchanged.
            if (autoCompleteTextBox?.ItemsSource == null) return;
            List<CountryCode> boxValues = autoCompleteTextBox.ItemsSource as List<CountryCode>;
            // A leading '+' is stripped, so "+44" and "44" match the same prefix.
            string boxText = autoCompleteTextBox.Text?.TrimStart('+');
            if (string.IsNullOrEmpty(boxText))
            {
                autoCompleteTextBox.SelectedItem = null;
                return;
            }
            // Picks the first entry whose ISO code, prefix or country name starts with the text,
            // ignoring case. The text is then replaced by that entry's Prefix, or cleared when
            // nothing matches.
            CountryCode country = boxValues?.FirstOrDefault(x => x.Iso.StartsWith(boxText, true, CultureInfo.CurrentCulture) ||
                                                                 x.Prefix.StartsWith(boxText, true, CultureInfo.CurrentCulture) ||
                                                                 x.CountryName.StartsWith(boxText, true, CultureInfo.CurrentCulture));
            autoCompleteTextBox.SelectedItem = country;
            autoCompleteTextBox.Text = country?.Prefix;
        }

        private void CountryCodeAutoCompleteBox_OnPopulating(object sender, PopulatingEventArgs e)
        {
            if (!(sender is AutoCompleteBox box)) return;
            // Cancelling stops the box's built-in filtering so this handler supplies the items;
            // PopulateComplete must follow to show them.
            e.Cancel = true;

            string boxSearchText = box.SearchText?.TrimStart('+') ?? string.Empty;

            // Empty search text matches every entry, since any string starts with "". Results are
            // ordered by Prefix as strings, so a prefix of 7 sorts after 44. If CountryCodeList is
            // null, ItemsSource becomes null.
            List<CountryCode> countryCodes = SourceResources.CountryCodeList?.Where(x => 
                x.Iso.StartsWith(boxSearchText, true, CultureInfo.CurrentCulture) ||
                x.Prefix.StartsWith(boxSearchText, true, CultureInfo.CurrentCulture) ||
                x.CountryName.StartsWith(boxSearchText, true, CultureInfo.CurrentCulture)).OrderBy(x => x.Prefix).ToList();

            box.ItemsSource = countryCodes;
            box.PopulateComplete();
        }
#endregion
    }
}
