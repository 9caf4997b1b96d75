/*
 * Shows the mall's messages and lets the user add, edit and delete them through the service proxy.
 * RefreshData takes the MallSettingsModel from the DataContext and calls InitData, which reloads
 * Messages sorted by title and MemberFilters with a placeholder entry first; the other handlers
 * use _parentModel and MemberFilters from that load, so RefreshData must run before them.
 * Double-click, Enter and the edit menu item open OpenModal on an existing message, and the add
 * button opens it on none. OpenModal builds the form in code and binds each control two-way to the
 * message. Its Save action creates or updates the record and reloads the list, and delete also
 * reloads on success.
 */
using Apollo.NavigationBases;
using Apollo.User_Controls;
using ApolloServiceProxy;
using Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Apollo.Observables;
using MenuItem = System.Windows.Controls.MenuItem;
using TextBox = System.Windows.Controls.TextBox;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    public partial class MessageSection : Sheet
    {
        #region Private Variables

        /// <summary>
        /// Assigned only in RefreshData; every other handler reads it without a null check, so it
        /// must already hold the model.
        /// </summary>
        private MallSettingsModel _parentModel;

        #endregion

        #region Constructor

        public MessageSection()
        {
            InitializeComponent();
        }

        #endregion


        #region Public Functions

        /// <summary>
        /// Being async void, callers cannot await or observe the load; the list fills in after the
        /// service calls return, and an exception is raised on the dispatcher instead of reaching
        /// the caller.
        /// </summary>
        public async void RefreshData()
        {
            // A DataContext that is not a MallSettingsModel makes this cast throw before any
            // loading starts.
            _parentModel = (MallSettingsModel)DataContext;
            await InitData();
        }

        #endregion

        #region Private Functions

        private async Task InitData()
        {
            // Cleared first, so the bound list is empty while the request is pending and stays
            // empty if it fails.
            _parentModel.Messages = new();
            var response = await Function.Waiter(() =>
            {
                return ApolloServiceProxy.Message.GetList();
            }, ListView);
            // On success each entry is wrapped in an ObservableMessage and sorted ascending by
            // Title with the default string comparer, e.g. titles Sale, Event, Opening become
            // Event, Opening, Sale; a failed response leaves an empty collection and no error is
            // shown.
            _parentModel.Messages = response.IsSuccessStatusCode
                ? new ObservableCollection<ObservableMessage>(response.Result.Select(x =>
                {
                    return new ObservableMessage(x);
                }).OrderBy(u => u.Title).ToList())
                : new ObservableCollection<ObservableMessage>();

            // The placeholder with a null Guid sits at index 0, so a message whose MemberFilterId
            // is null shows PleaseChoose in the combo box, and choosing it writes null back.
            _parentModel.MemberFilters = new List<Models.MemberFilter>()
            {
                new Models.MemberFilter()
                {
                    Name = LocalizationService.Globalization.Translate("PleaseChoose"),
                    Guid = null
                }
            };
            // Unlike the message list, this call is not passed through Waiter; on failure or a
            // null Result only the placeholder remains.
            var responseFilter = await ApolloServiceProxy.MemberFilter.GetList();
            if (responseFilter.IsSuccessStatusCode && responseFilter.Result != null)
            {
                // Appended after the placeholder, keeping the order the service returned.
                _parentModel.MemberFilters.AddRange(responseFilter.Result);
            }
        }

        #endregion

        #region Events

        #region List



        #region Menu MouseLeftButtonDown

        /// <summary>
        /// Opens the text block's own context menu on a left click, anchoring it to the clicked
        /// text block so it appears there.
        /// </summary>
        private void MenuOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ContextMenu menu = ((TextBlock)sender).ContextMenu;
            if (menu == null) return;
            menu.PlacementTarget = (TextBlock)sender;
            menu.IsOpen = true;
        }

        #endregion

        #region OnDelete Click

        private async void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            // The as-cast turns a menu item bound to anything other than a message into null, and
            // the click then does nothing.
            ObservableMessage observableMessage = ((MenuItem)sender)?.DataContext as ObservableMessage;
            if (observableMessage == null)
            {
                return;
            }
            _parentModel.SelectedMessage = observableMessage;

            // The delete is sent at once by Id, with no confirmation step in this handler.
            var response = await ApolloServiceProxy.Message.Delete(_parentModel.SelectedMessage.Id);
            if (!response.IsSuccessStatusCode)
            {
                // On failure only the alert is shown; the list is not reloaded, so the message
                // stays visible.
                AlertManager.ShowAlert(-1, LocalizationService.Globalization.Translate("Error"),
                    LocalizationService.Globalization.Translate("AnErrorOccurred"),
                    LocalizationService.Globalization.Translate("Close"), x =>
                    {
                        x.Close();
                    });
                return;
            }
            // Success reloads both lists from the service rather than removing the row locally, so
            // the view matches the server.
            await InitData();
        }

        #endregion

        #region OpenDetailModal Clicks

        #region OpenDetailModal PreviewKeyDown (KEYBOARD - ENTER)

        /// <summary>
        /// Only Enter opens the modal; when SelectedMessage is null, OpenModal shows an empty Add
        /// form instead of Edit.
        /// </summary>
        private async void OpenDetailModal_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter) return;
            await OpenModal(_parentModel.SelectedMessage);
        }

        #endregion

        #region OpenDetailModal PreviewMouseDoubleClick

        /// <summary>
        /// Like the Enter key, this opens whatever SelectedMessage holds, with the same null
        /// behaviour.
        /// </summary>
        private async void OpenDetailModal_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            await OpenModal(_parentModel.SelectedMessage);
        }

        #endregion

        #region OpenDetailModal_OnClick

        private async void OpenDetailModal_OnClick(object sender, RoutedEventArgs e)
        {
            // Uses the menu item's own message, not SelectedMessage, and casts it directly, so a
            // non-message DataContext throws.
            ObservableMessage selectedMessage = (ObservableMessage)((MenuItem)sender).DataContext;
            await OpenModal(selectedMessage);
        }

        #endregion

        #endregion

        #endregion

        #region Button Click

        #region OpenNewRecordModal PreviewMouseDoubleClick

        private async void OpenNewRecordModal_OnClick(object sender, RoutedEventArgs e)
        {
            // Passing null makes OpenModal build a fresh message and switch the dialog to Add
            // mode.
            await OpenModal(null);
        }

        #endregion

        #endregion

        #region Modal

        #region OpenModal

        /// <summary>
        /// Every control built below binds two-way to model through the outer panel's DataContext,
        /// and the alert's Save action writes the record and reloads the list.
        /// </summary>
        private async Task OpenModal(ObservableMessage model)
        {
            // Awaiting a 1 ms delay returns control to the calling event handler before the form
            // is built, so the dialog is built on a later dispatcher turn.
            await Task.Delay(1);

            bool isNewRecord = false;

            // A null model marks a new record: it gets the current mall's code and a StartDate of
            // today at midnight, and isNewRecord later selects Create instead of Update.
            if (model == null)
            {
                model = new ObservableMessage(new Models.Message()
                {
                    MallCode = State.CurrentMallInfo.Code,
                    StartDate = DateTime.Today
                });
                isNewRecord = true;
            }


            // Setting DataContext here lets every relative Binding below, such as the one on
            // Title, resolve against model.
            StackPanel stackPanel = new StackPanel()
            {
                Margin = new Thickness(0),
                DataContext = model
            };

            #region Title Panel

            MaterialBox titleMatBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("Title")
            };

            // Each MaterialBox also has its SelectedValue bound to the same property its inner
            // control edits.
            titleMatBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Title"));

            TextBox titleTextBox = new TextBox() { Text = model.Title };
            // TwoWay with PropertyChanged writes every keystroke straight into the passed-in
            // model, not a copy, so edits reach that object before Save is pressed.
            titleTextBox.SetBinding(TextBox.TextProperty, new Binding("Title")
            { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            titleMatBox.Content = titleTextBox;

            stackPanel.Children.Add(titleMatBox);
            #endregion

            #region Content Panel

            MaterialBox contentMatBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("Content")
            };

            contentMatBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Content"));

            // Fixed 150 by 400 size with wrapping and an automatic vertical scroll bar;
            // AcceptsReturn is not set, so Enter does not add a line break.
            TextBox contentTextBox = new TextBox()
            {
                Text = model.Content,
                Height = 150,
                Width = 400,
                TextWrapping = TextWrapping.Wrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };
            contentTextBox.SetBinding(TextBox.TextProperty, new Binding("Content")
            { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            contentMatBox.Content = contentTextBox;

            stackPanel.Children.Add(contentMatBox);
            #endregion

            #region StartDate Panel

            MaterialBox startDtMatBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("StartDate")
            };
            startDtMatBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("StartDate"));

            // The time spinner is hidden, but the custom FormatString appends HH:mm to the
            // culture's short date pattern, so a pattern of dd.MM.yyyy displays as dd.MM.yyyy
            // HH:mm with a 24-hour time.
            Xceed.Wpf.Toolkit.DateTimePicker startDtPicker = new Xceed.Wpf.Toolkit.DateTimePicker()
            {
                Value = model.StartDate,
                AllowSpin = false,
                TimePickerVisibility = Visibility.Hidden,
                TimePickerAllowSpin = false,
                TextAlignment = TextAlignment.Left,
                AutoCloseCalendar = true,
                ShowButtonSpinner = false,
                FormatString = State.CurrentCultureInfo.DateTimeFormat.ShortDatePattern + " HH:mm",
                Format = Xceed.Wpf.Toolkit.DateTimeFormat.Custom
            };
            startDtPicker.SetBinding(Xceed.Wpf.Toolkit.DateTimePicker.ValueProperty, new Binding("StartDate")
            { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            startDtMatBox.Content = startDtPicker;

            stackPanel.Children.Add(startDtMatBox);
            #endregion

            #region EndDate Panel

            MaterialBox endDtMatBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("EndDate"),
            };
            endDtMatBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("EndDate"));

            // Same picker settings as the start date; EndDate is not set for a new record, so it
            // starts with the model's default value.
            Xceed.Wpf.Toolkit.DateTimePicker endDtPicker = new Xceed.Wpf.Toolkit.DateTimePicker()
            {
                Value = model.EndDate,
                AllowSpin = false,
                TimePickerVisibility = Visibility.Hidden,
                TimePickerAllowSpin = false,
                TextAlignment = TextAlignment.Left,
                AutoCloseCalendar = true,
                ShowButtonSpinner = false,
                FormatString = State.CurrentCultureInfo.DateTimeFormat.ShortDatePattern + " HH:mm",
                Format = Xceed.Wpf.Toolkit.DateTimeFormat.Custom
            };
            endDtPicker.SetBinding(Xceed.Wpf.Toolkit.DateTimePicker.ValueProperty, new Binding("EndDate")
            { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            endDtMatBox.Content = endDtPicker;

            stackPanel.Children.Add(endDtMatBox);
            #endregion

            #region Date Panel

            // The four channel check boxes are laid out two per horizontal row: Info and Kiosk in
            // the first, Mobile and Web in the second.
            StackPanel firstChannelPanel = new StackPanel()
            {
                Margin = new Thickness(0),
                Orientation = Orientation.Horizontal
            };
            StackPanel secondChannelPanel = new StackPanel()
            {
                Margin = new Thickness(0),
                Orientation = Orientation.Horizontal
            };
            #region ShowOnInfo

            MaterialBox showOnInfoMatBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("ShowOnInfo"),
            };
            showOnInfoMatBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ShowOnInfo"));
            CheckBox showOnInfoCheckBox = new CheckBox()
            {
                IsChecked = model.ShowOnInfo
            };
            showOnInfoCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("ShowOnInfo")
            { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            showOnInfoMatBox.Content = showOnInfoCheckBox;

            firstChannelPanel.Children.Add(showOnInfoMatBox);
            #endregion

            #region ShowOnKiosk

            MaterialBox showOnKioskMatBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("ShowOnKiosk"),
            };
            showOnKioskMatBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ShowOnKiosk"));
            CheckBox showOnKioskCheckBox = new CheckBox()
            {
                IsChecked = model.ShowOnKiosk
            };
            showOnKioskCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("ShowOnKiosk")
            { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            showOnKioskMatBox.Content = showOnKioskCheckBox;

            firstChannelPanel.Children.Add(showOnKioskMatBox);
            #endregion

            #region ShowOnMobile

            MaterialBox showOnMobileMatBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("ShowOnMobile"),
            };
            showOnMobileMatBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ShowOnMobile"));
            CheckBox showOnMobileCheckBox = new CheckBox()
            {
                IsChecked = model.ShowOnMobile
            };
            showOnMobileCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("ShowOnMobile")
            { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            showOnMobileMatBox.Content = showOnMobileCheckBox;

            secondChannelPanel.Children.Add(showOnMobileMatBox);
            #endregion

            #region ShowOnWeb

            MaterialBox showOnWebMatBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("ShowOnWeb"),
            };
            showOnWebMatBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ShowOnWeb"));
            CheckBox showOnWebCheckBox = new CheckBox()
            {
                IsChecked = model.ShowOnWeb
            };
            showOnWebCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("ShowOnWeb")
            { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            showOnWebMatBox.Content = showOnWebCheckBox;

            secondChannelPanel.Children.Add(showOnWebMatBox);
            #endregion

            stackPanel.Children.Add(firstChannelPanel);
            stackPanel.Children.Add(secondChannelPanel);
            #endregion

            #region ShowOnce Panel

            // ShowOnce is edited like the channel flags but placed on its own row below them.
            MaterialBox showOnceMatBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("ShowOnce"),
            };
            showOnceMatBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ShowOnce"));
            CheckBox showOnceCheckBox = new CheckBox()
            {
                IsChecked = model.ShowOnce
            };
            showOnceCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("ShowOnce")
            { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            showOnceMatBox.Content = showOnceCheckBox;

            stackPanel.Children.Add(showOnceMatBox);
            #endregion

            #region MemberFilter Panel

            MaterialBox memberFilterMatBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("MemberFilter")
            };
            memberFilterMatBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("MemberFilterId"));
            // Items come from MemberFilters as loaded by InitData: Name is displayed and Guid
            // becomes MemberFilterId. The list reference is captured now, so a reload while the
            // dialog is open assigns a new list that this combo box does not see.
            ComboBox memberFilterComboBox = new ComboBox()
            {
                ItemsSource = _parentModel.MemberFilters,
                DisplayMemberPath = "Name",
                SelectedValuePath = "Guid",
                SelectedValue = model.MemberFilterId
            };
            memberFilterComboBox.SetBinding(ComboBox.SelectedValueProperty, new Binding("MemberFilterId")
            { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            memberFilterMatBox.Content = memberFilterComboBox;

            stackPanel.Children.Add(memberFilterMatBox);
            #endregion            

            // The title switches between Add and Edit by isNewRecord, with an empty string if the
            // translation is null; the Close action's handler does nothing itself, so edits
            // already written through the bindings stay on the model.
            AlertManager.ShowAlert(272,
                 isNewRecord ? LocalizationService.Globalization.Translate("Add") ?? "" : LocalizationService.Globalization.Translate("Edit") ?? "", stackPanel,
                new List<AlertAction>()
              {
                    new AlertAction(LocalizationService.Globalization.Translate("Close"), p =>
                    {
                        return;
                    },  true),
                    new AlertAction(LocalizationService.Globalization.Translate("Save"), async p =>
                    {
                        // Only Title and Content are checked; empty dates, channels or filter
                        // pass, and a missing field shows a warning while the form stays open
                        // because p.Close is not reached.
                        if (string.IsNullOrEmpty(model.Title) || string.IsNullOrEmpty(model.Content))
                        {
                            AlertManager.ShowAlert(178,
                                 LocalizationService.Globalization.Translate("Warning"),
                                 LocalizationService.Globalization.Translate("MissingOrIncorrectData") ?? "",
                                 LocalizationService.Globalization.Translate("Close"), x =>
                                 {
                                     return;
                                 });
                            return;
                        }
                        bool isProcessSuccess = false;

                        // isNewRecord is true only when OpenModal was called with null, so edits
                        // from the list or menu go to Update; both send model.Entity.
                        if (isNewRecord)
                        {
                            var response = await ApolloServiceProxy.Message.Create(model.Entity);
                            isProcessSuccess = response.IsSuccessStatusCode;
                        }
                        else
                        {
                            var response = await ApolloServiceProxy.Message.Update(model.Entity);
                            isProcessSuccess = response.IsSuccessStatusCode;
                        }
                        // On failure the error alert is shown and the dialog stays open with the
                        // entered data so the save can be retried.
                        if (!isProcessSuccess)
                        {
                            AlertManager.ShowAlert(138,
                                LocalizationService.Globalization.Translate("Error"),
                                LocalizationService.Globalization.Translate("UnableToProcess"),
                                LocalizationService.Globalization.Translate("Close"), x =>
                                {
                                    return;
                                });
                            return;
                        }

                        // The list is reloaded before p.Close, so the saved record appears,
                        // re-sorted by title, when the dialog closes.
                        await InitData();
                        p.Close();
                    },  false)
            });

        }

        #endregion

        #endregion
    }

    #endregion
}
