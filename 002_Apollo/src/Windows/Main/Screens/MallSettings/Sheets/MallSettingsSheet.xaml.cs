/*
 * Hosts the mall settings sheet, where a tree of navigation items picks which section page is
 * shown in the details pane, and one MallSettingsModel taken from the DataContext backs every
 * section. After construction, a dispatcher callback loads a fresh copy of the mall and the field
 * settings, hooks IsChanged listeners that keep the sheet's IsDataDirty flag in step, and opens
 * the Information section. Leaving Information, Survey Settings or Field Settings with unsaved
 * edits raises a Save, Discard or Cancel prompt, and the Save and Discard actions call
 * SetNavigation again themselves. The save button either opens an add modal on list sections or
 * saves the model, writes theme values to the registry and reloads the mall.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.Helpers;
using Apollo.Informations;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections;
using ApolloServiceProxy;
using Newtonsoft.Json;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets
{
    public partial class MallSettingsSheet : Sheet, ISavable, IParentSheet
    {
        /// <summary>
        /// The DataContext cast to MallSettingsModel, stored once ViewModelInitializer has run;
        /// until then it is null, which Save checks for, while SetNavigation reads the DataContext
        /// directly.
        /// </summary>
        private MallSettingsModel _mallSettingsModel;
        

        public MallSettingsSheet() : base()
        {
            SheetId = Constants.MallSettingsTabIdentifier;
            SheetName = LocalizationService.Globalization.Translate("MallSettings");
            IsClosable = false;
            InitializeComponent();
            // The mall is read from State now, before the deferred callback runs, and only its
            // Code is used later to fetch a fresh copy.
            var mall = State.CurrentMallInfo;
            // The Location section is made visible here only for Developer level users; this code
            // never changes it for other levels.
            if (State.CurrentUserTokenInfo.Level == Models.UserLevel.Developer)
            {
                LocationNavigationItem.Visibility = Visibility.Visible;
            }

            // Deferred through the Dispatcher so it runs after the constructor returns. The order
            // matters: SetEventListeners needs the Mall and FieldSettingsModel set by
            // ViewModelInitializer, and SetNavigation reads the model through
            // ActiveSectionAddCommand when it sets the button text.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                await ViewModelInitializer(mall);
                SetEventListeners();
                SetNavigation(InformationNavigationItem);
            }));
        }

        /// <summary>
        /// Null until the first SetNavigation; it decides which data CheckIsChangeData inspects and
        /// what IconText returns.
        /// </summary>
        public TreeViewItem ActiveTreeViewItem { get; set; }
        /// <summary>
        /// The save button shows the add text on the Tags, Occupation, Receipt Reject Reason and
        /// Member Type sections, where it adds an entry, and the save text elsewhere. Values
        /// assigned to IconText are ignored.
        /// </summary>
        public string IconText
        {
            get
            {
                return ActiveSectionAddCommand != null ? PublicBase.ActionButtonTextAddNew : PublicBase.ActionButtonTextSave;
            }
            set
            {
            }
        }

        /// <summary>
        /// The command that opens the add modal of the active list section, or null on any other
        /// section.
        /// </summary>
        private ICommand ActiveSectionAddCommand =>
            Equals(ActiveTreeViewItem, TagsNavigationItem) ? _mallSettingsModel.OpenTagModalCommand
            : Equals(ActiveTreeViewItem, OccupationNavigationItem) ? _mallSettingsModel.OpenOccupationModalCommand
            : Equals(ActiveTreeViewItem, ReceiptRejectReasonNavigationItem) ? _mallSettingsModel.OpenReceiptRejectReasonModalCommand
            : Equals(ActiveTreeViewItem, MemberTypeNavigationItem) ? _mallSettingsModel.OpenMemberTypeModalCommand
            : null;

        /// <summary>
        /// Returns true when the active section holds unsaved edits and a prompt was shown, so the
        /// caller must stop. The prompt's Save and Discard actions then navigate to treeViewItem
        /// themselves, and Cancel leaves the current section active. Mall edits count only on
        /// Information and Survey Settings, field settings edits only on Field Settings; every
        /// other section returns false at once.
        /// </summary>
        public bool CheckIsChangeData(TreeViewItem treeViewItem)
        {
            bool isMallDataChanged = Equals(ActiveTreeViewItem, InformationNavigationItem) || Equals(ActiveTreeViewItem, SurveySettingsNavigationItem)
                ? _mallSettingsModel?.Mall?.IsChanged == true : false;
            bool isFieldSettingsDataChanged = Equals(ActiveTreeViewItem, FieldSettingsNavigationItem)
                ? (_mallSettingsModel?.FieldSettingsModel != null && _mallSettingsModel.FieldSettingsModel.IsChanged) : false;

            if (!isMallDataChanged && !isFieldSettingsDataChanged)
                return false;

            AlertManager.ShowAlert(162,
                                    LocalizationService.Globalization.Translate("HaveUnsavedChanges"),
                                    LocalizationService.Globalization.Translate("SaveChanges"),
                                    new[] { new AlertAction(LocalizationService.Globalization.Translate("Save"), p =>
                                    {
                                        // Navigation waits for a successful save; if validation or
                                        // the update fails, the success action is not invoked and
                                        // the sheet stays on the current section.
                                        Save(() =>
                                        {
                                            App.GetMainWindow().ShowSaveSuccessAnimation();
                                            SetNavigation(treeViewItem);
                                        });
                                    }, true),
                                    new AlertAction(LocalizationService.Globalization.Translate("DiscardChanges"), p =>
                                    {
                                        // The three column collections are rebuilt from the
                                        // UpToDate copies and IsChanged is cleared, so the
                                        // SetNavigation call below passes the unsaved-changes
                                        // check instead of prompting again.
                                        if (isFieldSettingsDataChanged)
                                        {
                                            var fieldSettingsModel = _mallSettingsModel.FieldSettingsModel;
                                                fieldSettingsModel.FieldSearchString = string.Empty;
                                                fieldSettingsModel.UnusedFields = new System.Collections.ObjectModel.ObservableCollection<Apollo.Model.FieldSettingsField>(fieldSettingsModel.UpToDateUnusedFields);
                                                fieldSettingsModel.LeftColumnFields = new System.Collections.ObjectModel.ObservableCollection<Apollo.Model.FieldSettingsField>(fieldSettingsModel.UpToDateLeftColumnFields);
                                                fieldSettingsModel.RightColumnFields = new System.Collections.ObjectModel.ObservableCollection<Apollo.Model.FieldSettingsField>(fieldSettingsModel.UpToDateRightColumnFields);
                                                fieldSettingsModel.IsChanged = false;
                                        }
                                        if (isMallDataChanged)
                                        {
                                            _mallSettingsModel.Mall.RevertChanges();
                                        }
                                        SetNavigation(treeViewItem);
                                    }, true),
                                    new AlertAction(LocalizationService.Globalization.Translate("Cancel"), p => { }, true) }
                                 );
            return true;
        }

        public void OnSaveClick()
        {
            // On the list sections the button adds an entry: the modals take null as "add".
            if (ActiveSectionAddCommand is { } add) { add.Execute(null); return; }
            // Every other section, including ones with nothing of their own to save, goes through
            // the full save path.
            Save(() =>
            {
                App.GetMainWindow().ShowSaveSuccessAnimation();
            });
        }
        /// <summary>
        /// async void, so callers cannot await it; completion shows only through successAction,
        /// which runs after a successful update and before the mall is reloaded.
        /// </summary>
        private async void Save(Action successAction)
        {
            if (_mallSettingsModel == null) return;

            // Validation errors on the mall stop the save before any server call, and the sheet is
            // sent to the Information section.
            if (_mallSettingsModel.Mall != null && _mallSettingsModel.Mall.HasErrors)
            {
                AlertManager.ShowAlert(151,
                                       LocalizationService.Globalization.Translate("Warning"),
                                       LocalizationService.Globalization.Translate("MissingOrIncorrectData") + "\r\n" + LocalizationService.Globalization.Translate("FieldValidError"),
                                       LocalizationService.Globalization.Translate("Ok"), p => { });

                SetNavigation(InformationNavigationItem);
                return;
            }

            var isSuccess = await SaveInner();
            if (!isSuccess)
                return;

            successAction?.Invoke();

            // After a save the mall is fetched again by code and both Mall and MallDetailsModel
            // are replaced; the new object needs its own listener because the earlier subscription
            // stays on the replaced mall.
            var mall = await MallInformation.Get(State.CurrentMallInfo.Code);
            _mallSettingsModel = (MallSettingsModel)this.DataContext;
            _mallSettingsModel.Mall = mall;
            _mallSettingsModel.MallDetailsModel = new MallDetailsModel(mall);
            SetMallListener(mall);
        }
        /// <summary>
        /// Returns false when a username is all digits or the update fails. In every outcome, early
        /// returns included, the finally block writes the registry values and hides the loading
        /// overlay shown at the start.
        /// </summary>
        private async Task<bool> SaveInner()
        {
            App.GetMainWindow().ShowLoading();
            try
            {
                // When Users is null the result is null, which the == true check treats as no
                // numeric username.
                var userHasNumeral = _mallSettingsModel.Users?.Any(x => x.Username.IsNumeric());
                if (userHasNumeral == true)
                {
                    AlertManager.ShowAlert(267,
                                          LocalizationService.Globalization.Translate("Error"),
                                          LocalizationService.Globalization.Translate("UsernameCanNotJustNumbers") ?? "",
                                          LocalizationService.Globalization.Translate("Ok"), (a) =>
                                          {
                                          });

                    return false;
                }

                var isSuccess = await _mallSettingsModel.OnUpdate();
                // The error alert is shown only while the sheet is marked dirty; a failed update
                // with IsDataDirty false returns false without any message.
                if (!isSuccess && IsDataDirty)
                {
                    AlertManager.ShowAlert(-1,
                                            LocalizationService.Globalization.Translate("Warning"),
                                            LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"),
                                            LocalizationService.Globalization.Translate("Ok"), (a) =>
                                            {
                                            });
                    return false;
                }
                if (!isSuccess)
                    return false;

                UserManagementPage.RefreshData();
                return true;
            }
            finally
            {
                // The short delay and Background priority let pending UI work run before the
                // registry writes and before the overlay is hidden.
                await Task.Delay(10);
                await this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                 {
                     // The current in-memory primary and secondary colors and logo visual id are
                     // written even when the save was rejected or failed, and
                     // ColorManager.SetRegistryColors is called afterwards.
                     RegistryHelper.WriteValue("QUANODOR.Apollo\\ThemeColors", "PrimaryColor", _mallSettingsModel.Mall.PrimaryColor);
                     RegistryHelper.WriteValue("QUANODOR.Apollo\\ThemeColors", "SecondaryColor", _mallSettingsModel.Mall.SecondaryColor);
                     MallLogoRegistryManager.SetRegistryBytes(_mallSettingsModel.Mall.LogoVisualId);
                     var colorManager = new ColorManager();
                     colorManager.SetRegistryColors();
                     App.GetMainWindow().HideLoading();
                 }));
            }
        }


        /// <summary>
        /// Both listeners copy IsChanged into the sheet's IsDataDirty, so the flag follows
        /// whichever of the mall or the field settings raised its change last.
        /// </summary>
        private void SetEventListeners()
        {
            SetMallListener(_mallSettingsModel.Mall);
            var fieldSettingsModel = _mallSettingsModel.FieldSettingsModel;
            fieldSettingsModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(fieldSettingsModel.IsChanged))
                    this.IsDataDirty = fieldSettingsModel.IsChanged;
            };
        }

        /// <summary>
        /// Subscribes with a lambda that is never removed; Save calls this again for each reloaded
        /// mall object.
        /// </summary>
        private void SetMallListener(ObservableMall mall)
        {
            mall.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(mall.IsChanged))
                    this.IsDataDirty = mall.IsChanged;
            };
        }

        /// <summary>
        /// async void; the Tags and Member Type branches await their model init, so the visible
        /// section changes only after that load finishes.
        /// </summary>
        public async void SetNavigation(TreeViewItem treeViewItem)
        {
            var model = (MallSettingsModel)this.DataContext;

            // Picking the section that is already active does nothing, so its data is not
            // reloaded.
            if (Equals(treeViewItem, ActiveTreeViewItem))
                return;

            // When a prompt is shown, navigation is left to the prompt's actions.
            if (CheckIsChangeData(treeViewItem))
                return;

            // Called with false to remove the Occupation export and import actions before any
            // switch; only the Occupation branch adds them back.
            ShowOccupationExtraAction();
            if (Equals(treeViewItem, InformationNavigationItem))
            {
                // ToVisible returns the item that becomes active; an item matching no branch
                // leaves ActiveTreeViewItem as it was.
                ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, treeViewItem);
            }
            else if (Equals(treeViewItem, FieldSettingsNavigationItem))
            {
                ActiveTreeViewItem = ToVisible(DetailsPane, FieldSettingsPage, treeViewItem);
            }
            else if (Equals(treeViewItem, UserManagementNavigationItem))
            {
                UserManagementPage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, UserManagementPage, treeViewItem);
            }
            else if (Equals(treeViewItem, SurveySettingsNavigationItem))
            {
                SurveySettingsPage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, SurveySettingsPage, treeViewItem);
            }
            else if (Equals(treeViewItem, SmsTriggerTemplateNavigationItem))
            {
                SmsTriggerTemplatesPage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, SmsTriggerTemplatesPage, treeViewItem);
            }
            else if (Equals(treeViewItem, PushNotificationTriggerTemplateNavigationItem))
            {
                PushNotificationTriggerTemplatesPage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, PushNotificationTriggerTemplatesPage, treeViewItem);
            }
            else if (Equals(treeViewItem, MessageNavigationItem))
            {
                MessagesPage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, MessagesPage, treeViewItem);
            }
            else if (Equals(treeViewItem, LocationNavigationItem))
            {
                LocationSectionPage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, LocationSectionPage, treeViewItem);
            }
            else if (Equals(treeViewItem, TagsNavigationItem))
            {
                await model.InitTags();
                ActiveTreeViewItem = ToVisible(DetailsPane, TagsSectionPage, treeViewItem);
            }
            else if (Equals(treeViewItem, OccupationNavigationItem))
            {
                ShowOccupationExtraAction(true);
                model.InitOccupation();
                ActiveTreeViewItem = ToVisible(DetailsPane, OccupationSectionPage, treeViewItem);
            }
            else if (Equals(treeViewItem, ReceiptRejectReasonNavigationItem))
            {
                model.InitReceiptRejectReason();
                ActiveTreeViewItem = ToVisible(DetailsPane, ReceiptRejectReasonSectionPage, treeViewItem);
            }
            else if (Equals(treeViewItem, MemberTypeNavigationItem))
            {
                await model.InitMemberTypes();
    
                ActiveTreeViewItem = ToVisible(DetailsPane, MemberTypeSectionPage, treeViewItem);
            }
            else if (Equals(treeViewItem, CatchmentNavigationItem))
            {
                CatchmentSectionPage.RefreshData();
                ActiveTreeViewItem = ToVisible(DetailsPane, CatchmentSectionPage, treeViewItem);
            }
            // The screen sets the button's text only when a sheet is selected, so a change of
            // section sets it here.
            App.GetMainWindow().SaveIcon.Text = IconText;
        }


        /// <summary>
        /// Fresh export and import actions are built on each call, but they are added only when
        /// ExtraActions is empty, and removal takes the first two entries, so the pair is expected
        /// to be the only actions, at index 0 and 1.
        /// </summary>
        private void ShowOccupationExtraAction(bool isVisible = false)
        {
            var occupationExport = new ExtraAction
            {
                IconText = "\uF258",
                ActionName = LocalizationService.Globalization.Translate("ExportToExcel"),
                ClickCommand = new RelayCommand<object>
                (
                       (o) =>
                       {
                           // The modal edits this User object, so the Send handler reads whatever
                           // email was typed, starting from the signed-in user's email.
                           var user = new Models.User()
                           {
                               Email = State.CurrentUserTokenInfo.Email
                           };
                           UIElement content = CustomModalContentFactory<Models.User>.Create(user,
                                                                            new[] { new CustomModelContentItem("Email", CustomModelContentItemType.TextBox, maxLength: 0) });
                           AlertManager.ShowAlert(268,
                                                               LocalizationService.Globalization.Translate("ExportToExcel"),
                                                                content,
                                                               LocalizationService.Globalization.Translate("Cancel"),
                                                               LocalizationService.Globalization.Translate("Send"), (a) =>
                                                               {
                                                               }, async (a) =>
                                                               {
                                                                   // The report is requested for that email, and a
                                                                   // confirmation alert follows once the call returns.
                                                                   await Occupation.OccupationExcelReport(user.Email);
                                                                   AlertManager.ShowAlert(119,
                                                                                           LocalizationService.Globalization.Translate("Information"),
                                                                                           LocalizationService.Globalization.Translate("ActionWasTaken"),
                                                                                           LocalizationService.Globalization.Translate("Close"),
                                                                                           p => { });
                                                               }, true, true);
                       }
                )
            };
            var occupationImport = new ExtraAction
            {
                IconText = "\uF257",
                ActionName = LocalizationService.Globalization.Translate("ExcelImport"),
                ClickCommand = new RelayCommand<object>(
                     (o)=>
                     {
                         // The helper is created with InitOccupation as its second argument and is
                         // not kept in a field.
                         var excelHelper = new ExcelImporterHelper<Models.Occupation>(null, _mallSettingsModel.InitOccupation);
                     }
                )
            };

            if (!isVisible)
            {
                if (ExtraActions.Count > 0)
                {
                    ExtraActions?.RemoveAt(0);
                    ExtraActions?.RemoveAt(0);
                }
            }
            // The empty check keeps a repeated visit to Occupation from adding the pair twice.
            if (isVisible && !ExtraActions.Any())
            {
                ExtraActions.Add(occupationExport);
                ExtraActions.Add(occupationImport);
            }
        }
        /// <summary>
        /// Loads the mall again by code instead of using the State copy, then fills the models the
        /// section pages use; FieldSettingsModel is built from the Result of the field settings
        /// list request.
        /// </summary>
        private async Task ViewModelInitializer(ObservableMall mall)
        {
            var newMall = await MallInformation.Get(mall.Code);
            _mallSettingsModel = (MallSettingsModel)this.DataContext;
            _mallSettingsModel.Mall = newMall;
            _mallSettingsModel.MallDetailsModel = new MallDetailsModel(newMall);
            _mallSettingsModel.CatchmentSectionPageModel = new CatchmentSectionPageModel();
            _mallSettingsModel.LocationSectionPageModel = new LocationSectionPageModel();

            var fieldSettingItemsResult = await FieldSetting.GetList();
            _mallSettingsModel.FieldSettingsModel = new FieldSettingsModel(fieldSettingItemsResult.Result);
        }

        /// <summary>
        /// Handles mouse-up on the tree view; a selection that is not a TreeViewItem reaches
        /// SetNavigation as null.
        /// </summary>
        private void MouseLeftButtonUpNavigation(object sender, MouseButtonEventArgs e)
        {
            var treeView = sender as TreeView;
            if (treeView == null) return;
            var treeViewItem = treeView.SelectedItem as TreeViewItem;
            SetNavigation(treeViewItem);
        }

        public void ChangeNavigationLinksActiveness(bool isActive)
        {
        }
    }
}
