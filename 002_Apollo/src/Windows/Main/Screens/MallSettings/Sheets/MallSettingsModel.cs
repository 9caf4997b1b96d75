/*
 * Holds the mall being edited, its field settings and several lookup lists, and sends their
 * changes through ApolloServiceProxy. OnUpdate saves the mall and the field settings: it sends
 * only what reports IsChanged, then reloads the shared State mall data. Tags, occupations, receipt
 * reject reasons and member types follow one pattern. A command opens a dialog built in code whose
 * StackPanel DataContext is the edited item; its Add or Update action calls the matching proxy
 * method, and an Init method then rebuilds that list from the service. Deletes wait for a
 * confirmation alert, and failed dialog requests show a warning and skip the reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using Xceed.Wpf.Toolkit;
using System.Windows.Media;
using Apollo.Converters;
using Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets
{
    /// <summary>
    /// Implements ISavableModel&lt;ObservableMall&gt; for editing only: OnSave throws and OnUpdate
    /// does the saving. The list properties are replaced whole, never edited in place, so a binding
    /// to a collection sees a PropertyChanged for each reload rather than item-level collection
    /// changes.
    /// </summary>
    public class MallSettingsModel : Models.Observable, ISavableModel<ObservableMall>
    {
        /// <summary>
        /// Creates the one mail test command and the two brush maps. The data properties stay null
        /// until a caller assigns them or calls the matching Init method.
        /// </summary>
        public MallSettingsModel()
        {
            // The can-execute check is a lifted comparison on int?. Null gives false, and so does
            // 0 or any negative id, so the command is enabled only for a provider id of 1 or more.
            ClickMailTestCommand = new RelayCommand<int?>(MailTestExecute, x => x > 0);
            // Both maps come from the same ColorManager instance and are built once.
            var colorManager = new ColorManager();

            // Each palette entry becomes a SolidColorBrush under the same key, so the view can
            // bind brushes directly instead of converting Color values itself.
            PrimaryColors = colorManager.GetPrimaryColorDictionary()
                                  .ToDictionary(x => x.Key, x => new SolidColorBrush(x.Value));

            SecondaryColors = colorManager.GetAccentColorDictionary()
                                      .ToDictionary(x => x.Key, x => new SolidColorBrush(x.Value));
        }

        /// <summary>
        /// Shows a test dialog with an editable recipient list; its test action validates the text
        /// and asks the service to test the given email provider. The HasValue guard keeps
        /// providerId.Value from throwing if Execute is called without the can-execute check.
        /// </summary>
        private void MailTestExecute(int? providerId)
        {
            if (!providerId.HasValue)
                return;

            var stackPanel = new StackPanel();
            var materialBox = new MaterialBox
            {
                Header = LocalizationService.Globalization.Translate("RecipientEMails")
            };

            // Prefilled with the signed-in user's email; only when that is null does it fall back
            // to the mall's AutoReportMailList. The text is read when the test action runs, so
            // whatever the user types in the dialog is what gets validated and sent.
            var txtRecipientEMails = new TextBox
            {
                Height = 68,
                Text = State.CurrentUserTokenInfo.Email ?? Mall.AutoReportMailList,
            };

            materialBox.Content = txtRecipientEMails;

            stackPanel.Children.Add(materialBox);

            // The first callback does nothing. The second runs three checks in order: blank text,
            // then address format, then the service call. Each failure shows its own alert and
            // returns before the later steps.
            AlertManager.ShowAlert(254,
                LocalizationService.Globalization.Translate("Test"), stackPanel,
                LocalizationService.Globalization.Translate("Close"),
                LocalizationService.Globalization.Translate("Test"),
                a => { },
                async a =>
                {
                    // Whitespace-only text counts as missing, so "   " stops here and never
                    // reaches the validator or the service.
                    if (string.IsNullOrWhiteSpace(txtRecipientEMails.Text))
                    {
                        AlertManager.ShowAlert(261,
                            LocalizationService.Globalization.Translate("Error"),
                            LocalizationService.Globalization.Translate("MissingOrIncorrectData"),
                            LocalizationService.Globalization.Translate("Close"),
                            s => { });

                        return;
                    }

                    // A non-null, non-empty result from ValidateEMails is treated as the error
                    // text. It is shown under the translated hint, separated by two line breaks.
                    var validEmailResult = RecipientEMailsValidator.ValidateEMails(txtRecipientEMails.Text);
                    if (!string.IsNullOrEmpty(validEmailResult))
                    {
                        AlertManager.ShowAlert(0,
                            LocalizationService.Globalization.Translate("EMailValidationError"),
                            LocalizationService.Globalization.Translate("CheckMailAddresses") + Environment.NewLine + Environment.NewLine + validEmailResult,
                            LocalizationService.Globalization.Translate("Close"),
                            s => { });

                        return;
                    }

                    // The recipient text is sent exactly as typed, together with the provider id.
                    // Only the HTTP status decides the outcome; the response body is not read.
                    var result = await ApolloServiceProxy.EmailProvider.Test(providerId.Value, txtRecipientEMails.Text);
                    if (result.IsSuccessStatusCode)
                    {
                        // On success the recipients are not written back to the mall or the user;
                        // they exist only in this dialog's text box.
                        AlertManager.ShowAlert(262,
                            LocalizationService.Globalization.Translate("Successfully"),
                            LocalizationService.Globalization.Translate("CheckConfirmSureSuccessful"),
                            LocalizationService.Globalization.Translate("Ok"),
                            ok => { });

                        return;
                    }

                    // Any non-success status lands here with a generic translated error; the
                    // status code itself is not shown.
                    AlertManager.ShowAlert(-1,
                        LocalizationService.Globalization.Translate("Error"),
                        LocalizationService.Globalization.Translate("AnErrorOccurred"),
                        LocalizationService.Globalization.Translate("Close"),
                        close => { });
                });
        }

        /// <summary>
        /// Assigned by the owner of the sheet. OnUpdate reads its IsChanged flag and Entity, and
        /// the mail test uses its AutoReportMailList as the fallback recipients.
        /// </summary>
        private ObservableMall _mall;
        public ObservableMall Mall
        {
            get { return _mall; }
            set
            {
                // PropertyChanged is raised on every assignment, even when the same instance is
                // set again. The other notifying properties in this class share this setter
                // pattern.
                _mall = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Assigned once in the constructor. Because this is a plain auto-property, a later
        /// assignment raises no change notification, so a view that is already bound keeps the old
        /// command.
        /// </summary>
        public ICommand ClickMailTestCommand { get; set; }

        private MallDetailsModel _mallDetailsModel;
        /// <summary>
        /// Only stored and exposed for binding; no method in this class reads it.
        /// </summary>
        public MallDetailsModel MallDetailsModel
        {
            get { return _mallDetailsModel; }
            set
            {
                _mallDetailsModel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Key-to-brush maps for the primary and accent palettes. They are get-only, so the
        /// references built in the constructor never change.
        /// </summary>
        public IDictionary<string, SolidColorBrush> PrimaryColors { get; }
        public IDictionary<string, SolidColorBrush> SecondaryColors { get; }

        private FieldSettingsModel _fieldSettingsModel;
        /// <summary>
        /// May be null. OnUpdate checks it before each use and skips the field settings entirely
        /// when it is null.
        /// </summary>
        public FieldSettingsModel FieldSettingsModel
        {
            get { return _fieldSettingsModel; }
            set
            {
                _fieldSettingsModel = value;
                OnPropertyChanged();
            }
        }

        private ObservableMemberType _selectedMemberType;
        /// <summary>
        /// Bound from the view; OpenMemberTypeModal receives its item as a command parameter and
        /// does not read this property.
        /// </summary>
        public ObservableMemberType SelectedMemberType
        {
            get { return _selectedMemberType; }
            set
            {
                _selectedMemberType = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ObservableMemberType> _memberTypes;
        /// <summary>
        /// Rebuilt by InitMemberTypes after each create, update or delete. Entries named "-" are
        /// left out.
        /// </summary>
        public ObservableCollection<ObservableMemberType> MemberTypes
        {
            get { return _memberTypes; }
            set
            {
                _memberTypes = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ObservableUser> _users;
        /// <summary>
        /// Only stored for binding; no method here loads or changes it.
        /// </summary>
        public ObservableCollection<ObservableUser> Users
        {
            get { return _users; }
            set
            {
                _users = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ObservableTag> _tags;
        /// <summary>
        /// Replaced by InitTags with a fresh collection sorted by Name.
        /// </summary>
        public ObservableCollection<ObservableTag> Tags
        {
            get { return _tags; }
            set
            {
                _tags = value;
                OnPropertyChanged();
            }
        }
        private ObservableTag _selectedTag;
        /// <summary>
        /// The tag dialog and delete command take their tag or Id as a parameter and do not read
        /// this selection.
        /// </summary>
        public ObservableTag SelectedTag
        {
            get { return _selectedTag; }
            set
            {
                _selectedTag = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ObservableOccupation> _occupations;
        /// <summary>
        /// Replaced by InitOccupation, ordered by creation time, with the "-" entry excluded.
        /// </summary>
        public ObservableCollection<ObservableOccupation> Occupations
        {
            get { return _occupations; }
            set
            {
                _occupations = value;
                OnPropertyChanged();
            }
        }
        private ObservableOccupation _selectedOccupation;
        public ObservableOccupation SelectedOccupation
        {
            get { return _selectedOccupation; }
            set
            {
                _selectedOccupation = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ObservableReceiptRejectReason> _pendingReceiptRejectReasons;
        /// <summary>
        /// Replaced by InitReceiptRejectReason; entries whose RejectReason is null are left out.
        /// </summary>
        public ObservableCollection<ObservableReceiptRejectReason> PendingReceiptRejectReasons
        {
            get { return _pendingReceiptRejectReasons; }
            set
            {
                _pendingReceiptRejectReasons = value;
                OnPropertyChanged();
            }
        }
        private ObservableReceiptRejectReason _selectedPendingReceiptRejectReasons;
        public ObservableReceiptRejectReason SelectedPendingReceiptRejectReasons
        {
            get { return _selectedPendingReceiptRejectReasons; }
            set
            {
                _selectedPendingReceiptRejectReasons = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ObservableSmsTriggerTemplate> _smsTriggerTemplates;
        /// <summary>
        /// The SMS and push notification template lists and their selections are only held for
        /// binding; this class never fills or reads them.
        /// </summary>
        public ObservableCollection<ObservableSmsTriggerTemplate> SmsTriggerTemplates
        {
            get { return _smsTriggerTemplates; }
            set
            {
                _smsTriggerTemplates = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ObservablePushNotificationTriggerTemplate> _pushNotificationTriggerTemplates;
        public ObservableCollection<ObservablePushNotificationTriggerTemplate> PushNotificationTriggerTemplates
        {
            get { return _pushNotificationTriggerTemplates; }
            set
            {
                _pushNotificationTriggerTemplates = value;
                OnPropertyChanged();
            }
        }
        private ObservableCollection<Models.SurveyWaitingImage> _surveyWaitingImages;
        /// <summary>
        /// Holds the plain Models type, unlike the other lists, which hold Observable wrappers.
        /// </summary>
        public ObservableCollection<Models.SurveyWaitingImage> SurveyWaitingImages
        {
            get { return _surveyWaitingImages; }
            set
            {
                _surveyWaitingImages = value;
                OnPropertyChanged();
            }
        }

        private ObservableUser _selectedUser;

        public ObservableUser SelectedUser
        {
            get { return _selectedUser; }
            set
            {
                _selectedUser = value;
                OnPropertyChanged();
            }
        }

        private ObservableSmsTriggerTemplate _selectedSmsTriggerTemplate;
        public ObservableSmsTriggerTemplate SelectedSmsTriggerTemplate
        {
            get { return _selectedSmsTriggerTemplate; }
            set
            {
                _selectedSmsTriggerTemplate = value;
                OnPropertyChanged();
            }
        }
        private ObservablePushNotificationTriggerTemplate _observableSelectedPushNotificationTriggerTemplate;
        public ObservablePushNotificationTriggerTemplate SelectedPushNotificationTriggerTemplate
        {
            get { return _observableSelectedPushNotificationTriggerTemplate; }
            set
            {
                _observableSelectedPushNotificationTriggerTemplate = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ObservableMessage> _messages;
        /// <summary>
        /// Messages and SelectedMessage are only held for binding; nothing here loads them.
        /// </summary>
        public ObservableCollection<ObservableMessage> Messages
        {
            get { return _messages; }
            set
            {
                _messages = value;
                OnPropertyChanged();
            }
        }

        private ObservableMessage _selectedMessage;
        public ObservableMessage SelectedMessage
        {
            get { return _selectedMessage; }
            set
            {
                _selectedMessage = value;
                OnPropertyChanged();
            }
        }

        private CatchmentSectionPageModel _catchmentSectionPageModel;

        /// <summary>
        /// The catchment and location section models are held for binding only. OnUpdate does not
        /// save them, so their own save logic lies outside this class.
        /// </summary>
        public CatchmentSectionPageModel CatchmentSectionPageModel
        {
            get { return _catchmentSectionPageModel; }
            set
            {
                _catchmentSectionPageModel = value;
                OnPropertyChanged();
            }
        }
        private LocationSectionPageModel _locationSectionPageModel;

        public LocationSectionPageModel LocationSectionPageModel
        {
            get { return _locationSectionPageModel; }
            set
            {
                _locationSectionPageModel = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ObservableLocationCountry> _locationCountry;
        /// <summary>
        /// OpenCountryModal edits a single country object and does not add to or reload this
        /// collection.
        /// </summary>
        public ObservableCollection<ObservableLocationCountry> LocationCountry
        {
            get { return _locationCountry; }
            set
            {
                _locationCountry = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only updating an existing mall is supported. The method is not async, so the
        /// NotSupportedException is thrown at the call itself rather than stored in a returned
        /// Task.
        /// </summary>
        public Task<ObservableMall> OnSave() => throw new NotSupportedException();

        /// <summary>
        /// Saves in a fixed order: the mall, then the field settings, then the shared mall state is
        /// reloaded. It returns false at the first failed request and true only after both reloads
        /// finish. Example: if the mall update succeeds and the field update fails, the result is
        /// false, but the mall has already accepted its changes, so a second call sends only the
        /// field settings.
        /// </summary>
        public async Task<bool> OnUpdate()
        {
            // An unchanged mall sends no request, so a save with only field edits makes no mall
            // call.
            if (Mall.IsChanged)
            {
                var updateResult = await ApolloServiceProxy.Mall.Update(_mall.Entity);
                if (!updateResult.IsSuccessStatusCode)
                    return false;

                // AcceptChanges runs only after a success status. After a failure the mall still
                // reports IsChanged, and the next call sends it again.
                Mall.AcceptChanges();
            }

            // ControlFilterBeforeSave runs before IsChanged is read, so whatever it changes on the
            // field objects counts toward the decision and is part of the payload.
            FieldSettingsModel?.ControlFilterBeforeSave();
            if (FieldSettingsModel != null && FieldSettingsModel.IsChanged)
            {
                // The field objects are converted to the service's FieldSetting form at send time.
                var fieldResult = await ApolloServiceProxy.FieldSetting.Update(FieldSettingsModel.FieldSettingsFieldObjectsToFieldSetting());
                if (!fieldResult.IsSuccessStatusCode)
                    return false;

                // The flag is cleared only after a success status, as AcceptChanges does for the
                // mall, so a failed field save is retried on the next call.
                FieldSettingsModel.IsChanged = false;
            }

            // The current mall is fetched again by its existing Code, so code that reads
            // State.CurrentMallInfo sees the saved values. This runs even when nothing was
            // changed.
            State.CurrentMallInfo =
                await Informations.MallInformation.Get(State.CurrentMallInfo.Code);

            // The user's mall list is refreshed too. Its result is assigned as returned, and any
            // exception from either reload propagates out of OnUpdate.
            State.Malls = await ApolloServiceProxy.Mall.GetUserMalls();

            return true;
        }

        /// <summary>
        /// Plain auto-properties without change notification: replacing either list after the view
        /// has bound to it does not update the view.
        /// </summary>
        public List<Models.MemberFilter> MemberFilters { get; set; }
        public List<Models.Campaign> Campaigns { get; set; }

        /// <summary>
        /// Each read of this getter builds a new RelayCommand. The same holds for every command
        /// property below, unlike ClickMailTestCommand, which is created once.
        /// </summary>
        public ICommand OpenTagModalCommand
        {
            get
            {
                return new RelayCommand<ObservableTag>(OpenTagModal);
            }
        }
        /// <summary>
        /// The command parameter must be a Guid, the tag's Id, which TagDelete sends to the
        /// service.
        /// </summary>
        public ICommand DeleteTagCommand
        {
            get
            {
                return new RelayCommand<Guid>(TagDelete);
            }
        }
        /// <summary>
        /// The parameter is the clicked element; OpenTagContextMenuItems casts it to TextBlock.
        /// </summary>
        public ICommand OpenTagContextMenuItemsCommand
        {
            get
            {
                return new RelayCommand<object>(OpenTagContextMenuItems);
            }
        }

        /// <summary>
        /// Builds a tag editor dialog for the tag passed in, or for a new tag when the parameter is
        /// null. Every editor binds two-way with PropertyChanged triggers to the tag set as
        /// DataContext, so the ObservableTag itself changes as the user types. The save action then
        /// only has to choose between Create, Update and no request.
        /// </summary>
        private void OpenTagModal(ObservableTag selectedTag)
        {
            var isNewTag = false;

            // A new tag gets its Id on the client from Guid.NewGuid(), along with the current
            // mall's code. isNewTag records this because the Id alone cannot tell a new tag from a
            // loaded one.
            if (selectedTag == null)
            {
                selectedTag = new ObservableTag(new Models.Tag
                {
                    Id = Guid.NewGuid(),
                    MallCode = State.CurrentMallInfo.Code
                });
                isNewTag = true;
            }

            // Setting DataContext on the panel lets every binding below use a bare path such as
            // "Name", resolved against the tag.
            var stackPanel = new StackPanel
            {
                Margin = new Thickness(0),
                DataContext = selectedTag
            };

            #region TagName
            var materialBox = new MaterialBox();
            materialBox.Header = LocalizationService.Globalization.Translate("TagName");
            // The MaterialBox SelectedValue is bound to the same property as the editor inside it;
            // every field below repeats this pairing.
            materialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Name"));
            stackPanel.Children.Add(materialBox);

            // OnFocus selects the whole text when the box gets focus, so typing replaces the
            // current name.
            var autoSelectTextBox = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus
            };
            materialBox.Content = autoSelectTextBox;
            autoSelectTextBox.SetBinding(Xceed.Wpf.Toolkit.AutoSelectTextBox.TextProperty, new Binding
            {
                Path = new PropertyPath("Name"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            #region Tag Color
            var materialBoxColor = new MaterialBox();
            materialBoxColor.Header = LocalizationService.Globalization.Translate("ColorSelection");
            materialBoxColor.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Color"));

            // Dictionaries.Instance is a shared instance; its TagsColor items each expose the
            // Value used for selection and for the swatch.
            var dictionary = Dictionaries.Instance;

            // SelectedValuePath "Value" makes the combo match and report each item's Value. The
            // initial SelectedValue is the tag's Color as a string; the binding set further down
            // then replaces this local value.
            var colorComboBox = new ComboBox
            {
                ItemsSource = dictionary.TagsColor,
                SelectedValuePath = "Value",
                SelectedValue = selectedTag.Color.ToString()
            };

            // The template draws each color as an empty Border whose Background comes from the
            // item's Value through MaterialColorConverter.
            colorComboBox.ItemTemplate = new DataTemplate { DataType = typeof(Border) };
            var converter = new MaterialColorConverter();
            var binding = new Binding("Value");
            binding.Converter = converter;
            var textFactory =
                new FrameworkElementFactory(typeof(Border));
            textFactory.SetBinding(Border.BackgroundProperty, binding);
            // With no child, the swatch size comes from the padding alone: 1 + 350 = 351 wide and
            // 1 + 25 = 26 high, in device-independent units.
            textFactory.SetValue(Border.PaddingProperty, new Thickness(1, 1, 350, 25));
            colorComboBox.ItemTemplate.VisualTree = textFactory;

            // Two-way binding writes the chosen Value straight to the tag's Color.
            colorComboBox.SetBinding(ComboBox.SelectedValueProperty, new Binding
            {
                Path = new PropertyPath("Color"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            materialBoxColor.Content = colorComboBox;
            stackPanel.Children.Add(materialBoxColor);
            #endregion

            #region ToCampaign
            // The eight "To..." sections below share one pattern: a check box whose IsChecked is
            // bound two-way to the tag flag of the same name.
            var materialBoxCamp = new MaterialBox();
            materialBoxCamp.Header = LocalizationService.Globalization.Translate("ToCampaign");
            materialBoxCamp.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ToCampaign"));
            stackPanel.Children.Add(materialBoxCamp);


            var dispCampaign = new CheckBox
            {
            };
            materialBoxCamp.Content = dispCampaign;
            dispCampaign.SetBinding(CheckBox.IsCheckedProperty, new Binding
            {
                Path = new PropertyPath("ToCampaign"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            #region ToShop
            var materialBoxShop = new MaterialBox();
            materialBoxShop.Header = LocalizationService.Globalization.Translate("ToShop");
            materialBoxShop.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ToShop"));
            stackPanel.Children.Add(materialBoxShop);


            var dispShop = new CheckBox
            {
            };
            materialBoxShop.Content = dispShop;
            dispShop.SetBinding(CheckBox.IsCheckedProperty, new Binding
            {
                Path = new PropertyPath("ToShop"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            #region ToSector
            var materialBoxSector = new MaterialBox();
            materialBoxSector.Header = LocalizationService.Globalization.Translate("ToSector");
            materialBoxSector.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ToSector"));
            stackPanel.Children.Add(materialBoxSector);


            var dispSector = new CheckBox
            {
            };
            materialBoxSector.Content = dispSector;
            dispSector.SetBinding(CheckBox.IsCheckedProperty, new Binding
            {
                Path = new PropertyPath("ToSector"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            #region ToMember
            var materialBoxMember = new MaterialBox();
            materialBoxMember.Header = LocalizationService.Globalization.Translate("ToMember");
            materialBoxMember.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ToMember"));
            stackPanel.Children.Add(materialBoxMember);


            var dispMember = new CheckBox
            {
            };
            materialBoxMember.Content = dispMember;
            dispMember.SetBinding(CheckBox.IsCheckedProperty, new Binding
            {
                Path = new PropertyPath("ToMember"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            #region ToGift
            var materialBoxGift = new MaterialBox();
            materialBoxGift.Header = LocalizationService.Globalization.Translate("ToGift");
            materialBoxGift.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ToGift"));
            stackPanel.Children.Add(materialBoxGift);


            var dispGift = new CheckBox
            {
            };
            materialBoxGift.Content = dispGift;
            dispGift.SetBinding(CheckBox.IsCheckedProperty, new Binding
            {
                Path = new PropertyPath("ToGift"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            #region ToReceipt
            var materialBoxReceipt = new MaterialBox();
            materialBoxReceipt.Header = LocalizationService.Globalization.Translate("ToReceipt");
            materialBoxReceipt.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ToReceipt"));
            stackPanel.Children.Add(materialBoxReceipt);


            var dispReceipt = new CheckBox
            {
            };
            materialBoxReceipt.Content = dispReceipt;
            dispReceipt.SetBinding(CheckBox.IsCheckedProperty, new Binding
            {
                Path = new PropertyPath("ToReceipt"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            #region ToContentPage
            var materialBoxContentPage = new MaterialBox();
            materialBoxContentPage.Header = LocalizationService.Globalization.Translate("ToContentPage");
            materialBoxContentPage.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ToContentPage"));
            stackPanel.Children.Add(materialBoxContentPage);


            var dispContentPage = new CheckBox
            {
            };
            materialBoxContentPage.Content = dispContentPage;
            dispContentPage.SetBinding(CheckBox.IsCheckedProperty, new Binding
            {
                Path = new PropertyPath("ToContentPage"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            #region ToContentCategory
            var materialBoxContentCategory = new MaterialBox();
            materialBoxContentCategory.Header = LocalizationService.Globalization.Translate("ToContentCategory");
            materialBoxContentCategory.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ToContentCategory"));
            stackPanel.Children.Add(materialBoxContentCategory);


            var dispContentCategory = new CheckBox
            {
            };
            materialBoxContentCategory.Content = dispContentCategory;
            dispContentCategory.SetBinding(CheckBox.IsCheckedProperty, new Binding
            {
                Path = new PropertyPath("ToContentCategory"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            #region ToContentType
            var materialBoxContentType = new MaterialBox();
            materialBoxContentType.Header = LocalizationService.Globalization.Translate("ToContentType");
            materialBoxContentType.SetBinding(MaterialBox.SelectedValueProperty, new Binding("ToContentType"));
            stackPanel.Children.Add(materialBoxContentType);


            var dispContentType = new CheckBox
            {
            };
            materialBoxContentType.Content = dispContentType;
            dispContentType.SetBinding(CheckBox.IsCheckedProperty, new Binding
            {
                Path = new PropertyPath("ToContentType"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion


            // The key "Add" or "Update" is translated to label the save button.
            var text = isNewTag ? "Add" : "Update";
            // Because ?? binds more loosely than +, the title is the tag's Name when set;
            // otherwise it is the whole translated "New" + " " + "Tag" string.
            AlertManager.ShowAlert(264,
                selectedTag.Name ?? LocalizationService.Globalization.Translate("New") + " " + LocalizationService.Globalization.Translate("Tag"),
                stackPanel, new[]
                {
                    new AlertAction(LocalizationService.Globalization.Translate("Close"), close =>
                    {
                        // Closing only closes the dialog. Values already written into the tag
                        // through the bindings stay on the object.
                        close.Close();
                    }),
                    new AlertAction(LocalizationService.Globalization.Translate(text), async close =>
                    {
                        // Validation comes first, so a tag with errors is never sent to the
                        // service.
                        if (selectedTag.HasErrors)
                        {
                            AlertManager.ShowAlert(263,
                                LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("FieldValidError"),
                                LocalizationService.Globalization.Translate("Close"), x => { });

                            return;
                        }

                        if (isNewTag)
                        {
                            // A new tag is created from the entity behind the observable,
                            // including its client-generated Id.
                            var result = await ApolloServiceProxy.Tag.Create(selectedTag.Entity);
                            if (!result.IsSuccessStatusCode)
                            {
                                AlertManager.ShowAlert(-1,
                                    LocalizationService.Globalization.Translate("Warning"),
                                    LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                                    LocalizationService.Globalization.Translate("TryAgainLater"),
                                    LocalizationService.Globalization.Translate("Ok"), p => { });

                                return;
                            }
                        }
                        else if (selectedTag.IsChanged)
                        {
                            // An existing tag is sent only when IsChanged is set. An unchanged tag
                            // skips the request but still reaches the reload and the success
                            // animation.
                            var result = await ApolloServiceProxy.Tag.Update(selectedTag.Entity);
                            if (!result.IsSuccessStatusCode)
                            {
                                AlertManager.ShowAlert(-1,
                                    LocalizationService.Globalization.Translate("Warning"),
                                    LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                                    LocalizationService.Globalization.Translate("TryAgainLater"),
                                    LocalizationService.Globalization.Translate("Ok"), p => { });

                                return;
                            }
                        }

                        // InitTags is awaited, so the list is rebuilt before the animation plays.
                        // The rebuilt list holds new ObservableTag instances, not the one just
                        // edited.
                        await InitTags();

                        ShowSaveSuccessAnimation();
                    })
                });
        }

        /// <summary>
        /// Opens the ContextMenu attached to the clicked TextBlock. The cast throws
        /// InvalidCastException for any other element type, and a TextBlock without a menu is left
        /// as it is.
        /// </summary>
        public void OpenTagContextMenuItems(object sender)
        {
            var textBlock = (TextBlock)sender;
            var contextMenu = textBlock.ContextMenu;
            if (contextMenu == null)
                return;

            // PlacementTarget sets the element the menu is placed relative to before it is opened.
            contextMenu.PlacementTarget = (UIElement)sender;
            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// Asks for confirmation first; the delete request is made only in the confirm callback,
        /// and the other callback just closes the alert.
        /// </summary>
        public void TagDelete(Guid id)
        {
            AlertManager.ShowAlert(265,
                LocalizationService.Globalization.Translate("Warning"),
                LocalizationService.Globalization.Translate("AreYouSureDelete"),
                LocalizationService.Globalization.Translate("Delete"),
                LocalizationService.Globalization.Translate("Close"),
                async x =>
                {
                    // The Id is sent as given. A failed status shows a warning and leaves the
                    // current list untouched.
                    var result = await ApolloServiceProxy.Tag.Delete(id);
                    if (!result.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(-1,
                            LocalizationService.Globalization.Translate("Warning"),
                            LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                            LocalizationService.Globalization.Translate("TryAgainLater"),
                            LocalizationService.Globalization.Translate("Ok"), p => { });

                        return;
                    }
                    // On success the reload is awaited before the animation.
                    await InitTags();
                    ShowSaveSuccessAnimation();
                },
                y => { y.Close(); },
                true);
        }

        /// <summary>
        /// Loads all tags and publishes them sorted by Name. On a failure status the list becomes
        /// empty rather than keeping the previous items.
        /// </summary>
        public async Task InitTags()
        {
            var tagListResult = await Function.Waiter(ApolloServiceProxy.Tag.GetList);

            // Tags is assigned twice, so bindings receive two PropertyChanged events: first an
            // empty collection, then the final one.
            Tags = new ObservableCollection<ObservableTag>();
            // Example: names "b", "A", "c" are ordered with the default string comparer, which
            // compares by culture, giving "A", "b", "c".
            Tags = tagListResult.IsSuccessStatusCode
                ? new ObservableCollection<ObservableTag>(tagListResult.Result.Select(x => new ObservableTag(x))
                    .OrderBy(u => u.Name).ToList())
                : new ObservableCollection<ObservableTag>();
        }

        /// <summary>
        /// The parameter is the occupation to edit, or null to start a new one.
        /// </summary>
        public ICommand OpenOccupationModalCommand
        {
            get
            {
                return new RelayCommand<ObservableOccupation>(OpenOccupationModal);
            }
        }
        /// <summary>
        /// Occupations are deleted by name, so the parameter is the name string.
        /// </summary>
        public ICommand OccupationDeleteCommand
        {
            get
            {
                return new RelayCommand<string>(OccupationDelete);
            }
        }
        public ICommand OpenOccupationContextMenuItemsCommand
        {
            get
            {
                return new RelayCommand<object>(OpenOccupationContextMenuItems);
            }
        }

        /// <summary>
        /// Same confirm-then-delete flow as TagDelete, keyed by name. InitOccupation is async void
        /// and not awaited, so the animation may play before the list is reloaded.
        /// </summary>
        public void OccupationDelete(string name)
        {
            AlertManager.ShowAlert(265,
                LocalizationService.Globalization.Translate("Warning"),
                LocalizationService.Globalization.Translate("AreYouSureDelete"),
                LocalizationService.Globalization.Translate("Delete"),
                LocalizationService.Globalization.Translate("Close"),
                async x =>
                {
                    var result = await ApolloServiceProxy.Occupation.Delete(name);
                    if (!result.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(-1,
                            LocalizationService.Globalization.Translate("Warning"),
                            LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                            LocalizationService.Globalization.Translate("TryAgainLater"),
                            LocalizationService.Globalization.Translate("Ok"), p => { });

                        return;
                    }
                    InitOccupation();
                    ShowSaveSuccessAnimation();
                },
                y => { y.Close(); },
                true);
        }

        /// <summary>
        /// Builds a one-field name editor for an occupation. A null parameter starts a new
        /// occupation with only the current mall code set. The name is both the dialog title and
        /// the key the service uses for update and delete.
        /// </summary>
        public void OpenOccupationModal(ObservableOccupation selectedOccupation)
        {
            var isNewOccupation = false;

            if (selectedOccupation == null)
            {
                selectedOccupation = new ObservableOccupation(new Models.Occupation
                {
                    MallCode = State.CurrentMallInfo.Code
                });
                isNewOccupation = true;
            }

            var stackPanel = new StackPanel
            {
                Margin = new Thickness(0),
                DataContext = selectedOccupation
            };

            #region OccupationName
            var materialBox = new MaterialBox();
            materialBox.Header = LocalizationService.Globalization.Translate("Name");
            materialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Name"));
            stackPanel.Children.Add(materialBox);

            var autoSelectTextBox = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus
            };
            materialBox.Content = autoSelectTextBox;
            autoSelectTextBox.SetBinding(Xceed.Wpf.Toolkit.AutoSelectTextBox.TextProperty, new Binding
            {
                Path = new PropertyPath("Name"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            var text = isNewOccupation ? "Add" : "Update";
            // The title falls back to the translated "New" + " " + "Name" when the occupation has
            // no name; ?? applies to the whole concatenation.
            AlertManager.ShowAlert(266,
                selectedOccupation.Name ?? LocalizationService.Globalization.Translate("New") + " " + LocalizationService.Globalization.Translate("Name"),
                stackPanel, new[]
                {
                    new AlertAction(LocalizationService.Globalization.Translate("Close"), close =>
                    {
                        close.Close();
                    }),
                    new AlertAction(LocalizationService.Globalization.Translate(text), async close =>
                    {
                        if (selectedOccupation.HasErrors)
                        {
                            AlertManager.ShowAlert(263,
                                LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("FieldValidError"),
                                LocalizationService.Globalization.Translate("Close"), x => { });

                            return;
                        }

                        if (isNewOccupation)
                        {
                            // Create takes a list, so the single occupation is wrapped in a
                            // one-element list.
                            var result = await Function.Waiter(() =>
                                ApolloServiceProxy.Occupation.Create(new List<Models.Occupation>
                                {
                                    selectedOccupation.Entity
                                }));

                            if (!result.IsSuccessStatusCode)
                            {
                                AlertManager.ShowAlert(-1,
                                    LocalizationService.Globalization.Translate("Warning"),
                                    LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                                    LocalizationService.Globalization.Translate("TryAgainLater"),
                                    LocalizationService.Globalization.Translate("Ok"), p => { });

                                return;
                            }
                        }
                        else if (selectedOccupation.IsChanged)
                        {
                            var originalName = _selectedOccupation.GetOriginalValue("Name").ToString();
                            // The service receives the name from before editing as its key,
                            // together with the edited entity, so a rename can find the stored
                            // record.
                            var result = await Function.Waiter(() =>
                                ApolloServiceProxy.Occupation.Update(originalName, selectedOccupation.Entity));

                            if (!result.IsSuccessStatusCode)
                            {
                                AlertManager.ShowAlert(-1,
                                    LocalizationService.Globalization.Translate("Warning"),
                                    LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                                    LocalizationService.Globalization.Translate("TryAgainLater"),
                                    LocalizationService.Globalization.Translate("Ok"), p => { });

                                return;
                            }
                        }

                        // InitOccupation is not awaited, so the animation below may play before
                        // the list changes.
                        InitOccupation();

                        ShowSaveSuccessAnimation();
                    })
                });
        }

        /// <summary>
        /// Same behavior as OpenTagContextMenuItems, for occupation rows.
        /// </summary>
        public void OpenOccupationContextMenuItems(object sender)
        {
            var textBlock = (TextBlock)sender;
            var contextMenu = textBlock.ContextMenu;
            if (contextMenu == null)
                return;

            contextMenu.PlacementTarget = (UIElement)sender;
            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and an exception after the await
        /// goes to the synchronization context instead of to them. The "-" entry is filtered out
        /// and the rest are ordered oldest first by CreatedDateTime; a failed request empties the
        /// list.
        /// </summary>
        public async void InitOccupation()
        {
            var occupationListResult = await Function.Waiter(ApolloServiceProxy.Occupation.GetList);

            Occupations = new ObservableCollection<ObservableOccupation>();
            Occupations = occupationListResult.IsSuccessStatusCode
                ? new ObservableCollection<ObservableOccupation>(occupationListResult.Result.Where(q => q.Name != "-").Select(x => new ObservableOccupation(x))
                    .OrderBy(u => u.CreatedDateTime).ToList())
                : new ObservableCollection<ObservableOccupation>();
        }

        public ICommand OpenReceiptRejectReasonModalCommand
        {
            get
            {
                return new RelayCommand<ObservableReceiptRejectReason>(OpenReceiptRejectReasonModal);
            }
        }
        /// <summary>
        /// Runs ReceiptRejectReasonUpdate, which sends the item's current entity under its original
        /// RejectReason and then reloads the list.
        /// </summary>
        public ICommand ReceiptRejectReasonDeleteCommand
        {
            get
            {
                return new RelayCommand<ObservableReceiptRejectReason>(ReceiptRejectReasonUpdate);
            }
        }
        public ICommand OpenReceiptRejectReasonContextMenuItemsCommand
        {
            get
            {
                return new RelayCommand<object>(OpenReceiptRejectReasonContextMenuItems);
            }
        }

        /// <summary>
        /// Edits one reject reason text. A null parameter starts a new reason with only the mall
        /// code set.
        /// </summary>
        public void OpenReceiptRejectReasonModal(ObservableReceiptRejectReason selectedReceiptRejectReason)
        {
            var isNewReceiptRejectReason = false;

            if (selectedReceiptRejectReason == null)
            {
                selectedReceiptRejectReason = new ObservableReceiptRejectReason(new Models.PendingReceiptRejectReason
                {
                    MallCode = State.CurrentMallInfo.Code
                });
                isNewReceiptRejectReason = true;
            }

            var stackPanel = new StackPanel
            {
                Margin = new Thickness(0),
                DataContext = selectedReceiptRejectReason
            };

            #region RejectReason
            var materialBox = new MaterialBox();
            materialBox.Header = LocalizationService.Globalization.Translate("ReceiptRejectReason");
            materialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("RejectReason"));
            stackPanel.Children.Add(materialBox);

            var autoSelectTextBox = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus
            };
            materialBox.Content = autoSelectTextBox;
            autoSelectTextBox.SetBinding(Xceed.Wpf.Toolkit.AutoSelectTextBox.TextProperty, new Binding
            {
                Path = new PropertyPath("RejectReason"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            var text = isNewReceiptRejectReason ? "Add" : "Update";
            // The title is the existing reason; for a new one it is the translated label followed
            // by the translated warning in parentheses.
            AlertManager.ShowAlert(267,
                selectedReceiptRejectReason.RejectReason ?? LocalizationService.Globalization.Translate("ReceiptRejectReason") + " (" + LocalizationService.Globalization.Translate("RejectReasonWarning") + ")",
                stackPanel, new[]
                {
                    new AlertAction(LocalizationService.Globalization.Translate("Close"), close =>
                    {
                        close.Close();
                    }),
                    new AlertAction(LocalizationService.Globalization.Translate(text), async close =>
                    {
                        if (selectedReceiptRejectReason.HasErrors)
                        {
                            AlertManager.ShowAlert(263,
                                LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("FieldValidError"),
                                LocalizationService.Globalization.Translate("Close"), x => { });

                            return;
                        }

                        if (isNewReceiptRejectReason)
                        {
                            // As with occupations, creation goes through a list with a single
                            // entry.
                            var result = await Function.Waiter(() =>
                                ApolloServiceProxy.PendingReceipt.CreateReceiptRejectReason(new List<Models.PendingReceiptRejectReason>
                                {
                                    selectedReceiptRejectReason.Entity
                                }));

                            if (!result.IsSuccessStatusCode)
                            {
                                AlertManager.ShowAlert(-1,
                                    LocalizationService.Globalization.Translate("Warning"),
                                    LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                                    LocalizationService.Globalization.Translate("TryAgainLater"),
                                    LocalizationService.Globalization.Translate("Ok"), p => { });

                                return;
                            }
                        }
                        else if (selectedReceiptRejectReason.IsChanged)
                        {
                            // An edited reason is sent by ReceiptRejectReasonUpdate, which reloads
                            // the list itself.
                            ReceiptRejectReasonUpdate(selectedReceiptRejectReason);
                            return;
                        }

                        // The reload is async void and is not awaited, so the success animation
                        // can show before the list is refreshed.
                        InitReceiptRejectReason();

                        ShowSaveSuccessAnimation();
                    })
                });
        }

        /// <summary>
        /// Reloads the reasons, dropping any whose RejectReason is null and ordering the rest by
        /// CreatedDateTime. A failure status leaves an empty list, and being async void it cannot
        /// be awaited.
        /// </summary>
        public async void InitReceiptRejectReason()
        {
            var rejectReasonListResult = await Function.Waiter(ApolloServiceProxy.PendingReceipt.GetRejectReasonList);

            // As in InitTags, the empty assignment raises a notification before the final one.
            PendingReceiptRejectReasons = new ObservableCollection<ObservableReceiptRejectReason>();
            PendingReceiptRejectReasons = rejectReasonListResult.IsSuccessStatusCode
                ? new ObservableCollection<ObservableReceiptRejectReason>(rejectReasonListResult.Result.Where(q => q.RejectReason != null).Select(x => new ObservableReceiptRejectReason(x))
                    .OrderBy(u => u.CreatedDateTime).ToList())
                : new ObservableCollection<ObservableReceiptRejectReason>();
        }

        /// <summary>
        /// Sends the edited entity keyed by the RejectReason from before editing. Example: a reason
        /// changed from "Blurry" to "Unreadable" is sent with key "Blurry" and an entity that now
        /// holds "Unreadable".
        /// </summary>
        public async void ReceiptRejectReasonUpdate(ObservableReceiptRejectReason selectedReceiptRejectReason)
        {
            var rejectReason = selectedReceiptRejectReason.GetOriginalValue("RejectReason").ToString();
            var result = await Function.Waiter(() =>
                ApolloServiceProxy.PendingReceipt.UpdateReceiptRejectReason(rejectReason, selectedReceiptRejectReason.Entity));

            if (!result.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(-1,
                    LocalizationService.Globalization.Translate("Warning"),
                    LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                    LocalizationService.Globalization.Translate("TryAgainLater"),
                    LocalizationService.Globalization.Translate("Ok"), p => { });

                return;
            }

            // The reload is not awaited; the animation follows straight away.
            InitReceiptRejectReason();

            ShowSaveSuccessAnimation();
        }

        /// <summary>
        /// Same behavior as OpenTagContextMenuItems, for reject reason rows.
        /// </summary>
        public void OpenReceiptRejectReasonContextMenuItems(object sender)
        {
            var textBlock = (TextBlock)sender;
            var contextMenu = textBlock.ContextMenu;
            if (contextMenu == null)
                return;

            contextMenu.PlacementTarget = (UIElement)sender;
            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// The parameter is the country to edit, or null for a new empty one.
        /// </summary>
        public ICommand OpenCountryModalCommand
        {
            get
            {
                return new RelayCommand<ObservableLocationCountry>(OpenCountryModal);
            }
        }

        /// <summary>
        /// Shows a name editor bound to the country. Its save action checks HasErrors and then
        /// plays the success animation.
        /// </summary>
        public void OpenCountryModal(ObservableLocationCountry selectedCountry)
        {
            var isNewCountry = false;

            if (selectedCountry == null)
            {
                // A new country starts from a default LocationCountry with no mall code set,
                // unlike the other new items in this class.
                selectedCountry = new ObservableLocationCountry(new LocationCountry());
                isNewCountry = true;
            }

            var stackPanel = new StackPanel
            {
                Margin = new Thickness(0),
                DataContext = selectedCountry
            };

            #region CountryName
            var materialBox = new MaterialBox();
            materialBox.Header = LocalizationService.Globalization.Translate("Name");
            materialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Name"));
            stackPanel.Children.Add(materialBox);

            var autoSelectTextBox = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus
            };
            materialBox.Content = autoSelectTextBox;
            autoSelectTextBox.SetBinding(Xceed.Wpf.Toolkit.AutoSelectTextBox.TextProperty, new Binding
            {
                Path = new PropertyPath("Name"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            var text = isNewCountry ? "Add" : "Update";
            // Reuses alert id 266 and the "New Name" title fallback of the occupation and member
            // type dialogs.
            AlertManager.ShowAlert(266,
                selectedCountry.Name ?? LocalizationService.Globalization.Translate("New") + " " + LocalizationService.Globalization.Translate("Name"),
                stackPanel, new[]
                {
                    new AlertAction(LocalizationService.Globalization.Translate("Close"), close =>
                    {
                        close.Close();
                    }),
                    new AlertAction(LocalizationService.Globalization.Translate(text), async close =>
                    {
                        if (selectedCountry.HasErrors)
                        {
                            AlertManager.ShowAlert(263,
                                LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("FieldValidError"),
                                LocalizationService.Globalization.Translate("Close"), x => { });

                            return;
                        }

                        ShowSaveSuccessAnimation();
                    })
                });
        }

        public ICommand OpenMemberTypeModalCommand
        {
            get
            {
                return new RelayCommand<ObservableMemberType>(OpenMemberTypeModal);
            }
        }
        /// <summary>
        /// Member types are deleted by name, so the parameter is the name string.
        /// </summary>
        public ICommand MemberTypeDeleteCommand
        {
            get
            {
                return new RelayCommand<string>(MemberTypeDelete);
            }
        }
        public ICommand OpenMemberTypeContextMenuItemsCommand
        {
            get
            {
                return new RelayCommand<object>(OpenMemberTypeContextMenuItems);
            }
        }

        /// <summary>
        /// Confirm-then-delete by name. Unlike occupations, the reload is awaited, so the list is
        /// current when the animation plays.
        /// </summary>
        public void MemberTypeDelete(string name)
        {
            AlertManager.ShowAlert(265,
                LocalizationService.Globalization.Translate("Warning"),
                LocalizationService.Globalization.Translate("AreYouSureDelete"),
                LocalizationService.Globalization.Translate("Delete"),
                LocalizationService.Globalization.Translate("Close"),
                async x =>
                {
                    var result = await ApolloServiceProxy.MemberType.Delete(name);
                    if (!result.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(-1,
                            LocalizationService.Globalization.Translate("Warning"),
                            LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                            LocalizationService.Globalization.Translate("TryAgainLater"),
                            LocalizationService.Globalization.Translate("Ok"), p => { });

                        return;
                    }
                    await InitMemberTypes();
                    ShowSaveSuccessAnimation();
                },
                y => { y.Close(); },
                true);
        }

        /// <summary>
        /// Name editor for a member type. It differs from the tag and occupation dialogs in two
        /// ways: Close reverts the bound edits, and Create takes a single entity instead of a list.
        /// </summary>
        public void OpenMemberTypeModal(ObservableMemberType selectedMemberType)
        {
            var isNewMemberType = false;

            if (selectedMemberType == null)
            {
                selectedMemberType = new ObservableMemberType(new Models.MemberType
                {
                    MallCode = State.CurrentMallInfo.Code
                });
                isNewMemberType = true;
            }

            var stackPanel = new StackPanel
            {
                Margin = new Thickness(0),
                DataContext = selectedMemberType
            };

            #region MemberTypeName
            var materialBox = new MaterialBox();
            materialBox.Header = LocalizationService.Globalization.Translate("Name");
            materialBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Name"));
            stackPanel.Children.Add(materialBox);

            var autoSelectTextBox = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus
            };
            materialBox.Content = autoSelectTextBox;
            autoSelectTextBox.SetBinding(Xceed.Wpf.Toolkit.AutoSelectTextBox.TextProperty, new Binding
            {
                Path = new PropertyPath("Name"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            #endregion

            var text = isNewMemberType ? "Add" : "Update";
            AlertManager.ShowAlert(266,
                selectedMemberType.Name ?? LocalizationService.Globalization.Translate("New") + " " + LocalizationService.Globalization.Translate("Name"),
                stackPanel, new[]
                {
                    new AlertAction(LocalizationService.Globalization.Translate("Close"), p =>
                    {
                        p.Close();
                        // Closing the dialog reverts the unsaved edits of the member type it shows.
                        selectedMemberType.RevertChanges();
                    }),
                    new AlertAction(LocalizationService.Globalization.Translate(text), async c =>
                    {
                        if (selectedMemberType.HasErrors)
                        {
                            AlertManager.ShowAlert(263,
                                LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("FieldValidError"),
                                LocalizationService.Globalization.Translate("Close"), x => { });

                            return;
                        }

                        if (isNewMemberType)
                        {
                            // Create receives the single entity directly.
                            var result = await Function.Waiter(() => ApolloServiceProxy.MemberType.Create(selectedMemberType.Entity));
                            if (!result.IsSuccessStatusCode)
                            {
                                AlertManager.ShowAlert(-1,
                                    LocalizationService.Globalization.Translate("Warning"),
                                    LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                                    LocalizationService.Globalization.Translate("TryAgainLater"),
                                    LocalizationService.Globalization.Translate("Ok"), p => { });

                                return;
                            }
                        }
                        else if (selectedMemberType.IsChanged)
                        {
                            // The update is keyed by the member type's name from before editing.
                            var originalName = selectedMemberType.GetOriginalValue("Name").ToString();
                            var result = await Function.Waiter(() => ApolloServiceProxy.MemberType.Update(originalName, selectedMemberType.Entity));
                            if (!result.IsSuccessStatusCode)
                            {
                                AlertManager.ShowAlert(-1,
                                    LocalizationService.Globalization.Translate("Warning"),
                                    LocalizationService.Globalization.Translate("AnErrorOccurred") + " " +
                                    LocalizationService.Globalization.Translate("TryAgainLater"),
                                    LocalizationService.Globalization.Translate("Ok"), p => { });

                                return;
                            }
                        }
                        // InitMemberTypes returns a Task and is awaited, so the rebuilt list is in
                        // place before the animation. This also runs when nothing was changed.
                        await InitMemberTypes();

                        ShowSaveSuccessAnimation();
                    })
                });
        }

        /// <summary>
        /// Same behavior as OpenTagContextMenuItems, for member type rows.
        /// </summary>
        public void OpenMemberTypeContextMenuItems(object sender)
        {
            var textBlock = (TextBlock)sender;
            var contextMenu = textBlock.ContextMenu;
            if (contextMenu == null)
                return;

            contextMenu.PlacementTarget = (UIElement)sender;
            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// Loads member types, drops the "-" entry and orders the rest oldest first by
        /// CreatedDateTime; a failure status yields an empty list. Example: "Silver", then "-",
        /// then "Gold" in creation order become "Silver", "Gold".
        /// </summary>
        public async Task InitMemberTypes()
        {
            var memberTypeListResult = await Function.Waiter(ApolloServiceProxy.MemberType.GetList);

            MemberTypes = new ObservableCollection<ObservableMemberType>();
            MemberTypes = memberTypeListResult.IsSuccessStatusCode
                ? new ObservableCollection<ObservableMemberType>(memberTypeListResult.Result.Where(q => q.Name != "-").Select(x => new ObservableMemberType(x))
                    .OrderBy(u => u.CreatedDateTime).ToList())
                : new ObservableCollection<ObservableMemberType>();
        }

        /// <summary>
        /// Every dialog in this class reports success through the main window's animation, so
        /// App.GetMainWindow() must return a window when a save finishes.
        /// </summary>
        private void ShowSaveSuccessAnimation() => App.GetMainWindow().ShowSaveSuccessAnimation();
    }
}
