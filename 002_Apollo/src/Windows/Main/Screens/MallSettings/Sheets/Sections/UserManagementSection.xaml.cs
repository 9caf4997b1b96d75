/*
 * Manages the user list of the mall settings screen. It loads users from the service into the
 * parent MallSettingsModel and builds dialogs in code for creating and editing users, resetting
 * passwords, assigning malls and the mobile device action. RefreshData must run first, because it
 * takes the MallSettingsModel from DataContext, and every later handler reads and writes Users and
 * SelectedUser through it. Each dialog is a StackPanel handed to AlertManager.ShowAlert, whose
 * action callbacks call ApolloServiceProxy and, on success, reload data: the user list via
 * InitUsers or the mall list via GetMalls. LocalizeTr folds Turkish letters so that typed mall
 * searches match regardless of those characters.
 */
#pragma warning disable 1591

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Apollo.NavigationBases;
    using LocalizationService;
    using User_Controls;
    using ApolloServiceProxy;
    using Models;
    using Observables;
    using Xceed.Wpf.Toolkit;
    
    /// <summary>
    /// UserManagementSection.xaml etkileşim mantığı
    /// </summary>
    public partial class UserManagementSection : Sheet {
        /// <summary>
        /// Set only by RefreshData from DataContext; every handler below dereferences it, so none
        /// of them may run before RefreshData has been called.
        /// </summary>
        private MallSettingsModel _parentModel;
        /// <summary>
        /// The selected user's mall assignments shown in the mall dialog; replaced by a new
        /// collection on each reload, and read by the mall search to leave out malls the user
        /// already has.
        /// </summary>
        public ObservableCollection<UserMall> UserMalls { get; set; }
        public UserManagementSection() {
            InitializeComponent();
        }
        /// <summary>
        /// async void, so callers cannot await it; it must be called once DataContext holds a
        /// MallSettingsModel, because the cast throws for any other type.
        /// </summary>
        public async void RefreshData() {
            _parentModel = (MallSettingsModel)DataContext;
            await InitUsers().ConfigureAwait(true);
        }
        private async Task InitUsers() {
            // Clearing first empties the bound list while the request is pending, so old rows are
            // not shown during a reload.
            _parentModel.Users = new ObservableCollection<ObservableUser>();
            var response = await Function.Waiter(ApolloServiceProxy.User.GetList).ConfigureAwait(true);
            // Keeps unlocked users plus the signed-in user even when that account is locked; e.g.
            // of a locked other user, an unlocked user and the locked current user, the last two
            // remain. Where is lazy, so the filter runs only when the success branch below
            // enumerates it.
            var list = response.Result.Where(x => !x.IsLocked || x.Id == State.CurrentUserTokenInfo.UserId);
            // On success the users are wrapped, sorted by Username with the default string
            // comparer and materialized; on a failed status the list is left empty rather than
            // keeping earlier rows.
            _parentModel.Users = response.IsSuccessStatusCode ? new ObservableCollection<ObservableUser>(list.Select(x => new ObservableUser(x)).OrderBy(u => u.Username).ToList()) : new ObservableCollection<ObservableUser>();
        }
        /// <summary>
        /// Builds a 7-character password by picking each character independently and uniformly from
        /// the 33-character set with the cryptographic RandomNumberGenerator, giving 33^7, about
        /// 42.6 billion, possible values.
        /// </summary>
        private static string GeneratePassword() {
            const string chars = "abcefhkmnrsvyzABCEFHKMNRSVYZ34679";
            var result = new char[7];
            for (var i = 0; i < result.Length; i++) {
                // GetInt32(n) returns 0 to n-1, so the index always stays inside chars, and
                // changing the set needs no other edit.
                result[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
            }
            return new string(result);
        }
        /// <summary>
        /// Opens the clicked TextBlock's own context menu on a left click; a TextBlock without a
        /// context menu is ignored.
        /// </summary>
        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            var element = (TextBlock)sender;
            var ctx = element.ContextMenu;
            if (ctx == null) {
                return;
            }
            // Anchors the menu to the clicked element before opening it, so it is placed relative
            // to that element.
            ctx.PlacementTarget = element;
            ctx.IsOpen = true;
        }
        /// <summary>
        /// Resets the chosen user's password to a freshly generated one after the operator confirms
        /// in a dialog.
        /// </summary>
        private void OnPasswordResetClick(object sender, RoutedEventArgs e) {
            var menu = (MenuItem)sender;
            // menu?. tolerates a null sender; a menu item whose DataContext is null ends the
            // handler without changing SelectedUser.
            var user = (ObservableUser)menu?.DataContext;
            if (user == null) {
                return;
            }
            _parentModel.SelectedUser = user;
            var sp = new StackPanel();
            // One generated value fills both password boxes, so the two always agree; both boxes
            // are collapsed, so the dialog shows only the title with the username and the two
            // buttons.
            var pwd = GeneratePassword();
            var mbPassword = new MaterialBox {
                Header = Globalization.Translate("New") + " " + Globalization.Translate("Password"),
                Visibility = Visibility.Collapsed
            };
            var newPasswordTbox = new PasswordBox {
            };
            mbPassword.Content = newPasswordTbox;
            newPasswordTbox.Password = pwd;
            sp.Children.Add(mbPassword);
            var mbPasswordRepeat = new MaterialBox {
                Header = Globalization.Translate("New") + " " + Globalization.Translate("Password") + " (" + Globalization.Translate("Repeat") + ")",
                Visibility = Visibility.Collapsed
            };
            var newPasswordTboxRepeat = new PasswordBox {
            };
            mbPasswordRepeat.Content = newPasswordTboxRepeat;
            newPasswordTboxRepeat.Password = pwd;
            sp.Children.Add(mbPasswordRepeat);
            // The buttons are Cancel, with an empty callback, and ResetPassword; the async
            // callback closes the dialog only on success, so a rejected request leaves it open.
            AlertManager.ShowAlert(273,
                Globalization.Translate("ResetPassword") + "(" + user.Entity.Username + ")",
                sp,
                Globalization.Translate("Cancel"),
                Globalization.Translate("ResetPassword"),
                a => { },
                async a => {
                    // Sends the trimmed password with the user's name and the session's mall code;
                    // Trim leaves a generated value unchanged, since the character set holds no
                    // whitespace.
                    if((await ApolloServiceProxy.User.ResetPassword(new PasswordChangeRequest {
                        NewPassword = newPasswordTbox.Password.Trim(),
                        Username = user.Username,
                        MallCode = State.CurrentUserTokenInfo.MallCode
                    }).ConfigureAwait(true)).IsSuccessStatusCode) {

                        AlertManager.ShowAlert(
                            127,
                            Globalization.Translate("Successfully"),
                            Globalization.Translate("SavingIsSuccessful"),
                            Globalization.Translate("Close"),
                            x => { },
                            true);
                        a.Close();
                    } else {
                        // A failed status shows a fixed hint about a secure password instead of
                        // any reason from the service, and the reset dialog stays open.
                        AlertManager.ShowAlert(
                            0,
                            Globalization.Translate("Info"),
                            Globalization.Translate("PleaseSetSecurePass"),
                            Globalization.Translate("Close"),
                            x => { },
                            true);
                    }
                },
                false,
                true);
        }
        /// <summary>
        /// Fires for every key in preview, not only Enter, and opens whatever SelectedUser holds;
        /// when SelectedUser is null, OpenModal falls into the new-user form.
        /// </summary>
        private void OpenDetailModal_OnPreviewKeyDown(object sender, KeyEventArgs e) {
            OpenModal(_parentModel.SelectedUser);
        }
        private void OpenDetailModal_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
            OpenModal(_parentModel.SelectedUser);
        }
        /// <summary>
        /// Context-menu entry: the row's user comes from the menu item's DataContext and becomes
        /// SelectedUser before the form opens.
        /// </summary>
        private void OpenDetailModal_OnClick(object sender, RoutedEventArgs e) {
            var user = (ObservableUser)((MenuItem)sender).DataContext;
            _parentModel.SelectedUser = user;
            OpenModal(_parentModel.SelectedUser);
        }
        /// <summary>
        /// Passing null makes OpenModal build a blank user with a generated password.
        /// </summary>
        private void OpenNewUserModal_OnClick(object sender, RoutedEventArgs e) {
            OpenModal(null);
        }
        /// <summary>
        /// Builds the add/edit form in code: each field is a MaterialBox wrapping an editor, and
        /// every binding resolves against model through the StackPanel's DataContext, so the text
        /// boxes write into the ObservableUser two-way.
        /// </summary>
        private void OpenModal(ObservableUser model) {

            var isNewUser = false;
            // New-user defaults are a generated password, active, and receipt images not required;
            // isNewUser then decides which fields are editable or visible and whether Save creates
            // or updates.
            if(model == null) {
                var pwd = GeneratePassword();
                model = new ObservableUser(new Models.User {
                    Password = pwd,
                    IsActive = true,
                    ReceiptsRequireImage = false
                });
                isNewUser = true;
            }
            var dicts = Dictionaries.Instance;
            // Setting DataContext here lets every child binding below use a plain property path
            // such as Username.
            var sp = new StackPanel {
                Margin = new Thickness(0),
                DataContext = model,
            };
            var username = new MaterialBox {
                Header = Globalization.Translate("Username"),
            };
            username.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Username"));
            sp.Children.Add(username);
            // The username can be typed only while creating; for an existing user the box is
            // disabled.
            var tbUsername = new AutoSelectTextBox {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
                IsEnabled = isNewUser
            };
            username.Content = tbUsername;
            tbUsername.SetBinding(TextBox.TextProperty, new Binding("Username") {
                Mode = BindingMode.TwoWay,
                ConverterCulture = System.Globalization.CultureInfo.CurrentCulture
            });
            // The password field is hidden for a new user, who is saved with the generated
            // password; for an existing user it shows the bound Password, and edits write back
            // two-way.
            var mbPassword = new MaterialBox {
                Header = Globalization.Translate("Password"),
                Visibility = isNewUser ? Visibility.Collapsed : Visibility.Visible
            };
            mbPassword.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Password"));
            sp.Children.Add(mbPassword);
            var tbPass = new AutoSelectTextBox {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
            };
            mbPassword.Content = tbPass;
            tbPass.SetBinding(TextBox.TextProperty, new Binding("Password") {
                Mode = BindingMode.TwoWay,
                ConverterCulture = System.Globalization.CultureInfo.CurrentCulture
            });
            var name = new MaterialBox {
                Header = Globalization.Translate("Name")
            };
            name.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Name"));
            sp.Children.Add(name);
            var tbName = new AutoSelectTextBox {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus
            };
            name.Content = tbName;
            tbName.SetBinding(TextBox.TextProperty, new Binding("Name") {
                Mode = BindingMode.TwoWay,
                ConverterCulture = System.Globalization.CultureInfo.CurrentCulture
            });
            var surname = new MaterialBox {
                Header = Globalization.Translate("Surname")
            };
            surname.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Surname"));
            sp.Children.Add(surname);
            var tbSurname = new AutoSelectTextBox { AutoSelectBehavior = AutoSelectBehavior.OnFocus };
            surname.Content = tbSurname;
            tbSurname.SetBinding(TextBox.TextProperty, new Binding("Surname") {
                Mode = BindingMode.TwoWay,
                ConverterCulture = System.Globalization.CultureInfo.CurrentCulture
            });
            var isActive = new MaterialBox {
                Header = Globalization.Translate("IsActive")
            };
            isActive.SetBinding(MaterialBox.SelectedValueProperty, new Binding("IsActive"));
            // Seeded with the model's IsActive so the combo shows the current state at once; Save
            // casts SelectedValue to bool, so the ActivePassive values must be booleans.
            var isActiveComboBox = new ComboBox {
                ItemsSource = dicts.ActivePassive,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value",
                SelectedValue = model.IsActive
            };
            isActiveComboBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("IsActive") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            isActive.Content = isActiveComboBox;
            sp.Children.Add(isActive);
            var pnTextBox = new MaterialBox {
                Header = Globalization.Translate("PhoneNumber")
            };
            pnTextBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("PhoneNumber"));
            sp.Children.Add(pnTextBox);
            var pnTbox = new AutoSelectTextBox {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus
            };
            pnTextBox.Content = pnTbox;
            pnTbox.SetBinding(TextBox.TextProperty, new Binding("PhoneNumber") {
                Mode = BindingMode.TwoWay,
                ConverterCulture = System.Globalization.CultureInfo.CurrentCulture
            });
            var email = new MaterialBox {
                Header = Globalization.Translate("EMail")
            };
            email.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Email"));
            sp.Children.Add(email);
            var tbEmail = new AutoSelectTextBox { AutoSelectBehavior = AutoSelectBehavior.OnFocus };
            email.Content = tbEmail;
            tbEmail.SetBinding(TextBox.TextProperty, new Binding("Email") {
                Mode = BindingMode.TwoWay,
                ConverterCulture = System.Globalization.CultureInfo.CurrentCulture
            });
            // Level is hidden when an existing user edits their own account; Save applies level,
            // active flag and receipt flags only when the model is not the signed-in user, so
            // these stay as loaded on one's own account.
            var level = new MaterialBox {
                Header = Globalization.Translate("UserLevel"),
                Visibility = isNewUser || model.Id != State.CurrentUserTokenInfo.UserId ? Visibility.Visible : Visibility.Collapsed
            };
            level.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Level"));
            // Seeded with the enum's name string, so UserLevels values are expected as member
            // names; Save turns the selection back into UserLevel with Enum.Parse, which throws
            // when nothing is selected or the text names no member.
            var userLevelComboBox = new ComboBox {
                ItemsSource = dicts.UserLevels,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value",
                SelectedValue = model.Level.ToString(),
            };
            userLevelComboBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Level") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            level.Content = userLevelComboBox;
            sp.Children.Add(level);

            var rRequireApproval = new MaterialBox {
                Header = Globalization.Translate("CultureTxt")
            };
            rRequireApproval.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Culture"));
            // A null Culture is preselected as the current culture's name, e.g. tr-TR, and Save
            // stores whatever the combo then holds, so users without a culture get this default
            // once saved.
            var cultureComboBox = new ComboBox {
                ItemsSource = dicts.Cultures,
                DisplayMemberPath = "Key",
                SelectedValuePath = "Value",
                SelectedValue = model.Culture ?? System.Globalization.CultureInfo.CurrentCulture.Name
            };
            cultureComboBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Culture") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            rRequireApproval.Content = cultureComboBox;

            sp.Children.Add(rRequireApproval);

            rRequireApproval = new MaterialBox {
                Header = Globalization.Translate("FieldSettings")
            };
            rRequireApproval.SetBinding(MaterialBox.SelectedValueProperty, new Binding("FieldSetting"));
            // Items map translated names to raw setting names, and ToDictionary throws if two
            // settings translate to the same text; a null FieldSetting is preselected as
            // "Default".
            var fieldSettingComboBox = new ComboBox {
                ItemsSource = _parentModel.FieldSettingsModel.FieldSettings.ToDictionary (x => Globalization.Translate(x.Name), x => x.Name),
                DisplayMemberPath = "Key",
                SelectedValuePath = "Value",
                SelectedValue = model.FieldSetting ?? "Default"
            };
            fieldSettingComboBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("FieldSetting") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            rRequireApproval.Content = fieldSettingComboBox;

            sp.Children.Add(rRequireApproval);

            // A horizontal row so the two receipt yes/no choices sit side by side under the other
            // fields.
            var rrSp = new StackPanel { Orientation = Orientation.Horizontal };
            sp.Children.Add(rrSp);
            rRequireApproval = new MaterialBox {
                Header = Globalization.Translate("ReceiptsRequireApproval")
            };
            rRequireApproval.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ReceiptsRequireApproval"));
            var receiptsRequireApprovalComboBox = new ComboBox {
                ItemsSource = dicts.YesNo,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value",
                SelectedValue = model.ReceiptsRequireApproval
            };
            receiptsRequireApprovalComboBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ReceiptsRequireApproval") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            rRequireApproval.Content = receiptsRequireApprovalComboBox;
            rrSp.Children.Add(rRequireApproval);
            var rRequireImage = new MaterialBox {
                Header = Globalization.Translate("ReceiptsRequireImage")
            };
            rRequireImage.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ReceiptsRequireImage"));
            var receiptsRequireImageComboBox = new ComboBox {
                ItemsSource = dicts.YesNo,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Value",
                SelectedValue = model.ReceiptsRequireImage
            };
            receiptsRequireImageComboBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ReceiptsRequireImage") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            rRequireImage.Content = receiptsRequireImageComboBox;
            rrSp.Children.Add(rRequireImage);

            // Close has an empty callback; Save validates, sends the entity and closes the dialog
            // only when the service accepts it.
            AlertManager.ShowAlert(
                272,
                (isNewUser ? Globalization.Translate("Add") : Globalization.Translate("Edit")) ?? "",
                sp,
                new[] {
                    new AlertAction(Globalization.Translate("Close"), p => { }, true),
                    new AlertAction(Globalization.Translate("Save"), async p => {
                        // Rejects a password that is non-empty but only whitespace, e.g. three
                        // spaces, and refocuses the password box; an empty password passes this
                        // check.
                        if (!string.IsNullOrEmpty(model.Password) && string.IsNullOrWhiteSpace(model.Password)) {
                            AlertManager.ShowAlert(129,
                                Globalization.Translate("Error"),
                                Globalization.Translate("PasswordsDoNotMatch"),
                                Globalization.Translate("Close"),
                                x => { tbPass.Focus(); },
                                true);
                            return;
                        }
                        // Culture and field setting are copied from their combos for every user,
                        // including the signed-in one, before the entity is sent.
                        model.Culture = cultureComboBox.SelectedValue?.ToString();
                        model.FieldSetting = fieldSettingComboBox.SelectedValue?.ToString();
                        // Own-account edits skip these assignments; for anyone else each combo
                        // must hold a selection, since a null SelectedValue makes the bool cast or
                        // Enum.Parse throw.
                        if (model.Id != State.CurrentUserTokenInfo.UserId) {
                            model.Level = (UserLevel)Enum.Parse(typeof(UserLevel), userLevelComboBox.SelectedValue.ToString());
                            model.IsActive = (bool)isActiveComboBox.SelectedValue;
                            model.ReceiptsRequireApproval = (bool)receiptsRequireApprovalComboBox.SelectedValue;
                            model.ReceiptsRequireImage = (bool)receiptsRequireImageComboBox.SelectedValue;
                        }
                        // Both service calls take a list; here it always holds the single edited
                        // entity.
                        var response = isNewUser
                            ? await ApolloServiceProxy.User.Create(new List<Models.User>() { model.Entity }).ConfigureAwait(true)
                            : await ApolloServiceProxy.User.Update(new List<Models.User>() { model.Entity }).ConfigureAwait(true);
                        // Any failed status is reported with the username-in-use message, and the
                        // form stays open for correction.
                        if(!response.IsSuccessStatusCode) {
                            AlertManager.ShowAlert(
                                274,
                                Globalization.Translate("Error"),
                                Globalization.Translate("UserNameUsage"),
                                Globalization.Translate("Close"),
                                x => { },
                                true);
                            return;
                        }
                        // Reloads before closing so the list shows the saved user in its sorted
                        // position by Username.
                        await InitUsers().ConfigureAwait(true);
                        p.Close();
                    }, false)
                },
                70);
        }

        /// <summary>
        /// Only administrators may open the mall assignments; for any other level the click does
        /// nothing and SelectedUser is not changed.
        /// </summary>
        private async void Malls_OnClick(object sender, RoutedEventArgs ea) {
            if (State.CurrentUserTokenInfo.Level != UserLevel.Administrator)
                return;
            var user = (ObservableUser)((MenuItem)sender).DataContext;
            _parentModel.SelectedUser = user;
            await OpenMallsModal(user);
        }

        /// <summary>
        /// Loads the selected user's mall assignments, then builds a dialog with a searchable add
        /// row above a list that has a Delete link per assignment. Called from Malls_OnClick,
        /// dataContext and _parentModel.SelectedUser are the same user: creates use the former,
        /// reloads the latter.
        /// </summary>
        private async System.Threading.Tasks.Task OpenMallsModal(ObservableUser dataContext)
        {
            var userMallsResult = await ApolloServiceProxy.User.GetMalls(_parentModel.SelectedUser.Id);
            // Kept in the field so the search below can exclude malls already assigned.
            UserMalls = new ObservableCollection<UserMall>(userMallsResult.Result);
            StackPanel mainVertical = new StackPanel() { Margin = new Thickness(0) };
            StackPanel sp = new StackPanel() { Margin = new Thickness(0), Orientation = Orientation.Horizontal };
            var newMallSp = new StackPanel();
            var newMallMb = new MaterialBox
            {
                Header = Globalization.Translate("MallCode"),
                Width = 350
            };
            newMallMb.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Key"));
            var acbMall = new AutoCompleteBox
            {
                ValueMemberPath = "Key"
            };
            acbMall.SetBinding(AutoCompleteBox.ItemsSourceProperty, new Binding("Malls"));
            // MallFilter accepts every item, so the suggestions appear exactly as the Populating
            // handler orders them.
            acbMall.ItemFilter = MallFilter;
            acbMall.ItemTemplate = Application.Current.Resources["MallSearchTemplate"] as DataTemplate;
            // Replaces the control's own population: e.Cancel stops the built-in lookup, the
            // handler computes the suggestions itself, and PopulateComplete tells the box to show
            // them.
            acbMall.Populating += (s, e) =>
            {
                var tb = s as AutoCompleteBox;
                if (tb == null)
                    return;

                e.Cancel = true;
                // The typed text and each mall's key and name all pass through LocalizeTr, so
                // "carsi" finds "Çarşı"; the comparison is also case-insensitive.
                var keyword = LocalizeTr(acbMall.SearchText);
                // Drops malls the user already has and keeps those whose code or name contains the
                // keyword. It then sorts with false before true: code starts with the keyword,
                // then name starts, then code contains, then name contains. For "ank", ANK01 named
                // "Ankara" scores (false,false,false,false) and ranks above X02 named "Cankaya"
                // with (true,true,true,false).
                acbMall.ItemsSource = State.Malls.Where(x => UserMalls.All(y => x.Key != y.MallCode))
                                                    .Where(x => LocalizeTr(x.Key).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) > -1 || LocalizeTr(x.Value).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) > -1).ToList()
                                                    .OrderBy(x => !LocalizeTr(x.Key).StartsWith(keyword, StringComparison.CurrentCultureIgnoreCase))
                                                    .ThenBy(x => !LocalizeTr(x.Value).StartsWith(keyword, StringComparison.CurrentCultureIgnoreCase))
                                                    .ThenBy(x => LocalizeTr(x.Key).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) == -1)
                                                    .ThenBy(x => LocalizeTr(x.Value).IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) == -1)
                                                    .ToList();
                tb.PopulateComplete();
            };
            newMallMb.Content = acbMall;
            // The box's DataContext is this section, so its bindings resolve against properties of
            // UserManagementSection.
            acbMall.DataContext = this;
            acbMall.SetBinding(AutoCompleteBox.SelectedItemProperty, new Binding("SelectedTokenResult") { Mode = BindingMode.TwoWay });

            sp.Children.Add(newMallMb);

            // Its Click handler is attached further down, after the dialog has been shown.
            var btn = new Button { Content = Globalization.Translate("Add") };
            sp.Children.Add(btn);

            mainVertical.Children.Add(sp);

            // An empty 50-pixel panel that only spaces the add row from the list.
            mainVertical.Children.Add(new StackPanel() { Height = 50 });

            var grid = new GridView();
            var listView = new ListView { ItemsSource = UserMalls, View = grid };
            GridViewColumn column1 = new GridViewColumn { Header = Globalization.Translate("MallCode"), DisplayMemberBinding = new Binding("MallCode"), Width = 100 };
            GridViewColumn column2 = new GridViewColumn { Header = Globalization.Translate("CreatedBy"), DisplayMemberBinding = new Binding("CreatedBy"), Width = 100 };
            GridViewColumn column3 = new GridViewColumn { Header = Globalization.Translate("CreatedDateTime"), DisplayMemberBinding = new Binding("CreatedDateTime"), Width = 150 };
            // The Delete link is built through a FrameworkElementFactory, so each row's TextBlock
            // carries that assignment's Id in Tag, and the click handler reads it back to know
            // which row to delete.
            FrameworkElementFactory delete = new FrameworkElementFactory(typeof(TextBlock));
            delete.SetValue(TextBlock.TextProperty, Globalization.Translate("Delete"));
            delete.SetBinding(TextBlock.TagProperty, new Binding("Id"));
            delete.SetValue(TextBlock.ForegroundProperty, Brushes.Blue);
            delete.SetValue(TextBlock.TextDecorationsProperty, new TextDecorationCollection() { TextDecorations.Underline });
            delete.AddHandler(TextBlock.MouseLeftButtonDownEvent, new MouseButtonEventHandler((async (sender, a) => {
                // Tag is cast to Guid, so the bound Id must be a Guid. After a successful delete
                // the list is fetched again, and both the field and the ListView get the new
                // collection, which keeps the search exclusion current. A failed delete shows no
                // message.
                var result = await ApolloServiceProxy.User.DeleteUserMall((Guid)((TextBlock)sender).Tag);
                if (result.IsSuccessStatusCode)
                {
                    var reloadedUserMalls = await ApolloServiceProxy.User.GetMalls(_parentModel.SelectedUser.Id);
                    if (reloadedUserMalls.IsSuccessStatusCode)
                    {
                        listView.ItemsSource = UserMalls = new ObservableCollection<UserMall>(reloadedUserMalls.Result);
                    }
                }
            })));

            DataTemplate cellTemplate = new DataTemplate() { VisualTree = delete };
            GridViewColumn column4 = new GridViewColumn { Header = Globalization.Translate("Delete"), CellTemplate = cellTemplate };
            grid.Columns.Add(column1);
            grid.Columns.Add(column2);
            grid.Columns.Add(column3);
            grid.Columns.Add(column4);
            mainVertical.Children.Add(listView);

            // The title names the user and their translated level; the Close button's callback is
            // empty.
            AlertManager.ShowAlert(
                275,
                Globalization.Translate("Malls") + " (" + _parentModel.SelectedUser.Username + " : " + Globalization.Translate(_parentModel.SelectedUser.Level.ToString()) + ")",
                mainVertical,
                Globalization.Translate("Close"),
                control =>
                {
                },
                true);
            // Adds whatever text is in the search box as the mall code, whether or not it was
            // picked from the suggestions; empty text is ignored.
            btn.Click += async (o, args) =>
            {
                if (string.IsNullOrEmpty(acbMall.Text))
                    return;
                var userMall = new UserMall() { UserId = dataContext.Id, Username = dataContext.Username, MallCode = acbMall.Text };
                var result = await ApolloServiceProxy.User.CreateUserMall(userMall);
                if (result.IsSuccessStatusCode)
                {
                    // On success the list is fetched again and the box cleared; the early return
                    // skips the error alert, so that alert appears only for a failed create.
                    var reloadedUserMalls = await ApolloServiceProxy.User.GetMalls(_parentModel.SelectedUser.Id);
                    if (reloadedUserMalls.IsSuccessStatusCode)
                    {
                        listView.ItemsSource = UserMalls = new ObservableCollection<UserMall>(reloadedUserMalls.Result);
                    }
                    acbMall.Text = string.Empty;
                    return;
                }
                AlertManager.ShowAlert(
                            -1,
                            Globalization.Translate("UnableToProcess"),
                            Globalization.Translate("AnErrorOccurred"),
                            Globalization.Translate("Ok"),
                            control =>
                            {
                            },
                            true);
            };
        }

        /// <summary>
        /// Accepts every item, leaving all filtering and ordering to the Populating handler in
        /// OpenMallsModal.
        /// </summary>
        public AutoCompleteFilterPredicate<object> MallFilter
        {
            get
            {
                return (searchText, obj) => true;
            }
        }

        /// <summary>
        /// Calls BreakMobileDevice for the row's user and reports either a generic error or success
        /// in a dialog.
        /// </summary>
        private async void OnBreakMobileDeviceClick(object sender, RoutedEventArgs e)
        {
            var user = (ObservableUser)((MenuItem)sender).DataContext;
            _parentModel.SelectedUser = user;
            // The null check covers a menu item whose DataContext is null, since the cast above
            // passes null through unchanged.
            if (_parentModel?.SelectedUser != null) {
                var result = await UserPushNotfication.BreakMobileDevice(_parentModel.SelectedUser.Id);
                if (!result.IsSuccessStatusCode)
                {
                    AlertManager.ShowAlert(
                    -1,
                     Globalization.Translate("UnableToProcess"),
                     Globalization.Translate("AnErrorOccurred"),
                     Globalization.Translate("Ok"),
                     control =>
                     {
                     },
                     true);
                    return;
                }
                AlertManager.ShowAlert(
                    276,
                    Globalization.Translate("Warning"),
                    Globalization.Translate("ActionSuccessful"),
                    Globalization.Translate("Ok"),
                    control =>
                    {
                    },
                    true);
            }
        }

        internal static string LocalizeTr(string str)
        {
            return str.Replace("İ", "i").Replace("I", "i").Replace("ı", "i").Replace("ğ", "g").Replace("Ğ", "g").Replace("ü", "u").Replace("Ü", "u").Replace("ş", "s").Replace("Ş", "s").Replace("ç", "c").Replace("Ç", "c").Replace("ö", "o").Replace("Ö", "o");
        }
    }
}
