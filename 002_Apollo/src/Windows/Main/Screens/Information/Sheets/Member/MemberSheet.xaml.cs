/*
 * Shows one mall member, new or existing, in a sheet whose navigation items switch a details pane
 * between sections such as information, receipts, campaigns, card operations and survey. Every
 * constructor leads into the private one. It sets visibility from the current mall settings, then
 * uses a deferred dispatcher call to load detail data into the MemberPageModel held in
 * DataContext, attach change listeners and pick the first section. Saving runs Save, then
 * SaveTask, then SaveInner: local validation first, then server uniqueness checks on changed
 * fields, then create or update. SetNavigation sends each section switch through
 * CheckIsChangeData, which can hold it behind an unsaved-changes prompt. Other handlers run
 * digital permission verification, password resets and anonymization through the member service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections;
using Bogus.DataSets;
using LocalizationService;
using Models;
using RavenClientProxy;
using ApolloServiceProxy;
using static LocalizationService.Globalization;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member
{
    /// <summary>
    /// MemberSheet.xaml etkileşim mantığı
    /// </summary>
    public partial class MemberSheet : Sheet, ISavable, IParentSheet
    {
        /// <summary>
        /// Assigned only in ViewModelInitializer, which runs after construction through the
        /// dispatcher, so the members that read it rely on that step having happened.
        /// OnOmegaSwitchClicked is the only reader that checks it for null.
        /// </summary>
        private MemberPageModel _memberPageModel;
        /// <summary>
        /// True only around one SetNavigation call in ButtonAnonymizeToMember_Click, so
        /// SetNavigation skips its validation alert while moving to the information section.
        /// </summary>
        private bool _ignoreErrors;
        // Globalization.Translate is an extension method, which "using static" does not offer to plain calls.
        private static string Translate(string text) => text.Translate();

        /// <summary>
        /// The navigation item whose section the details pane shows, taken from the return value of
        /// ToVisible. It decides which dirty checks apply, which follow-up navigation runs after a
        /// receipt save, and whether a navigation request does nothing.
        /// </summary>
        public TreeViewItem ActiveTreeViewItem { get; set; }
        /// <summary>
        /// Set to true when the card-number prompt sends the user to card operations; this class
        /// only writes it.
        /// </summary>
        public bool IsNewMember { get; set; }

        /// <summary>
        /// Created only by the parameterless constructor. On existing-member sheets it stays null,
        /// so the null-conditional comparison in OnSaveClick gives false and does not block saving.
        /// On a new-member sheet, saves in the first 3000 ms are ignored.
        /// </summary>
        readonly Stopwatch _saveTimeStopwatch;
        /// <summary>
        /// New-member constructor: it passes a null member, so the common constructor builds one
        /// with CreateNewMember. The tab identifier constant marks the sheet as new wherever
        /// SheetId is compared. The bracketed name is never blank, so the common constructor does
        /// not fall back to reading MobilePhone from the null member.
        /// </summary>
        public MemberSheet()
            : this(null,
                "[" + Translate("NewMember") + "]",
                Constants.MemberNewTabIdentifier)
        {
            // The 3000 ms window in OnSaveClick counts from this start.
            _saveTimeStopwatch = new Stopwatch();
            _saveTimeStopwatch.Start();
            SheetId = Constants.MemberNewTabIdentifier;
            SheetName = "[" + Translate("NewMember") + "]";
        }


        /// <summary>
        /// Enables or disables, through SetControlStatus, the links and buttons that only make
        /// sense for a saved member. It is called with false during construction and later with
        /// whether the sheet is something other than the new-member tab.
        /// </summary>
        public void ChangeNavigationLinksActiveness(bool isActive)
        {
            SetControlStatus(ReceiptsNavigationItem, isActive);
            SetControlStatus(MemberCardOperationsNavigationItem, isActive);
            SetControlStatus(MemberTroyOperationsNavigationItem, isActive);
            SetControlStatus(CampaignNavigationItem, isActive);
            SetControlStatus(MemberSurveyNavigationItem, isActive);
            SetControlStatus(ButtonPasswordReset, isActive);
            SetControlStatus(ButtonPasswordResetAndSend, isActive);
            SetControlStatus(ButtonAnonymizeToMember, isActive);
        }

        /// <summary>
        /// EXISTING MEMBER
        /// </summary>
        /// <param name="member">existing member</param>
        /// <param name="section">Badge Hareketi: MemberSheetSection.BasicInfo, Fiş işlemi: MemberSheetSection.NewReceipt, Aktif Fişler: MemberSheetSection.ActiveReceipts olabilir</param>
        public MemberSheet(ObservableMember member, MemberSheetSection section = MemberSheetSection.BasicInfo, int? activeSection = null) : this(member, $"{member.Name} {member.Surname}", member.MobilePhone, section, activeSection) { }

        /// <summary>
        /// Ortak constructor
        /// </summary>
        private MemberSheet(ObservableMember member, string sheetName, string id, MemberSheetSection section = MemberSheetSection.BasicInfo, int? activeSection = null)
        {
            // Named controls and the DataContext model exist only after this call, so every later
            // step depends on it.
            InitializeComponent();

            // The 3 key, with the flags as RegisterHotKey defines them, jumps to the active
            // receipts section.
            RegisterHotKey(Key.D3, true, false, false, () =>
            {
                SetNavigation(ActiveReceiptsNavigationItem);
            });

            // Links stay disabled while the member loads. The end of the deferred initialization
            // turns them on again, and only for saved members.
            ChangeNavigationLinksActiveness(false);
            // Each optional item follows a flag in the current mall info. The anonymize button is
            // shown only to administrator-level users.
            MemberSurveyNavigationItem.Visibility = State.CurrentMallInfo.SurveyHasDefined ? Visibility.Visible : Visibility.Collapsed;
            ReceiptsNavigationItem.Visibility = State.CurrentMallInfo.InformationReceiptSectionIsVisible ? Visibility.Visible : Visibility.Collapsed;
            ButtonPasswordReset.Visibility = State.CurrentMallInfo.CanInformationUserResetMemberPassword ? Visibility.Visible : Visibility.Collapsed;
            ButtonPasswordResetAndSend.Visibility = State.CurrentMallInfo.CanInformationUserResetAndSendMemberPassword ? Visibility.Visible : Visibility.Collapsed;
            ButtonAnonymizeToMember.Visibility = State.CurrentUserTokenInfo.Level == UserLevel.Administrator ? Visibility.Visible : Visibility.Collapsed;

            ((MemberPageModel)DataContext).WhenPropertyChanged(nameof(MemberPageModel.Member), () =>
            {
                // The main content replaces the wait indicator when the page model's Member
                // property changes.
                SheetMain.Visibility = Visibility.Visible;
                WaitIndicator.Visibility = Visibility.Collapsed;
            });

            // For an existing member the name is "Name Surname". If both parts are empty that
            // gives a single space, which counts as whitespace, so the mobile phone is used as the
            // tab name.
            SheetName = string.IsNullOrWhiteSpace(sheetName) ? member.MobilePhone : sheetName;
            // For existing members this is the mobile phone. CloseSheet(SheetId) later uses it to
            // find this tab.
            SheetId = id;

            // Null only on the new-member path; CreateNewMember fills the blank record from
            // field-setting defaults.
            member = member ?? CreateNewMember();

            // Card item visibility depends only on mall info, so it is set before the asynchronous
            // load.
            CheckCardsVisibilities();
            // BeginInvoke defers the load until the constructor has returned. The dispatcher does
            // not wait for the async lambda, and the steps after each await run later on the UI
            // thread.
            Dispatcher.BeginInvoke(new Action(async () =>
            {
                // This assigns _memberPageModel, and it must finish before SetEventListeners and
                // SetNavigation, because both dereference that field.
                await ViewModelInitializer(member);
                SetEventListeners();
                // Information is selected first. The checks that follow may move on to another
                // section.
                SetNavigation(InformationNavigationItem);

                // activeSection carries the mall's after-registration screen setting and takes
                // priority over section. Survey is honoured only when a survey is defined. A
                // survey request without one, or any other unmatched value, leaves information
                // showing.
                if (activeSection == (int)Models.WhichScreenWillBeDisplayedAfterRegistration.Campaign)
                {
                    SetNavigation(CampaignStatusNavigationItem);
                }
                else if (activeSection == (int)Models.WhichScreenWillBeDisplayedAfterRegistration.NewReceipt)
                {
                    SetNavigation(NewReceiptsNavigationItem);
                }
                else if (activeSection == (int)Models.WhichScreenWillBeDisplayedAfterRegistration.Survey && State.CurrentMallInfo.SurveyHasDefined)
                {
                    SetNavigation(MemberSurveyNavigationItem);
                }
                else if (activeSection == (int)Models.WhichScreenWillBeDisplayedAfterRegistration.None || activeSection == null)
                {
                    // Reached only when activeSection is null or None. BasicInfo keeps
                    // information. An unknown enum value throws inside the deferred lambda.
                    switch (section)
                    {
                        case MemberSheetSection.BasicInfo:
                            break;
                        case MemberSheetSection.ActiveReceipts:
                            SetNavigation(ActiveReceiptsNavigationItem);
                            break;
                        case MemberSheetSection.NewReceipt:
                            SetNavigation(NewReceiptsNavigationItem);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(section), section, null);
                    }
                }

                // Links are enabled only after the starting section is chosen, and only when this
                // is not the new-member tab.
                ChangeNavigationLinksActiveness(SheetId != Constants.MemberNewTabIdentifier);
                // Must run after ViewModelInitializer, because it reads MemberDetailBatchModel and
                // Member from the page model.
                InitExtraAction();
            }));
        }

        /// <summary>
        /// Adds a digital permission action only when the mall and the member detail both enable it
        /// and the member is saved. Clicking it shows read-only permission details if the member
        /// already has permission. Otherwise it checks the record, confirms sending a code, then
        /// opens a code dialog with a three-minute countdown, resend and verify. A successful
        /// verify reopens the sheet so the flag and icon are read again.
        /// </summary>
        private void InitExtraAction()
        {
            if (!State.CurrentMallInfo.DigitalPermitIsEnabled || !_memberPageModel.MemberDetailBatchModel.DigitalPermitIsEnabled || SheetId == Constants.MemberNewTabIdentifier) return;
            // Read once when the action is built. The icon and the click branch keep this value
            // until the sheet is reopened after a successful verification.
            var digitalPermissionIsOk = _memberPageModel.Member.DigitalPermission;

            // Picks one of two icon glyphs according to the captured permission flag.
            var iconText = digitalPermissionIsOk ? "\uF1EF" : "\uF210";

            ExtraActions.Add(new ExtraAction
            {
                IconText = iconText,
                ActionName = Translate("DigitalPermission"),
                ClickCommand = new RelayCommand<object>((o) =>
                {
                    // Member already has permission: show phone, name, surname and who last
                    // updated the permission and when, then stop.
                    if (digitalPermissionIsOk)
                    {
                        // Each item names an ObservableMember property to show as a label in the
                        // modal built from the member.
                        CustomModelContentItem[] contentItems = {
                            new CustomModelContentItem(nameof(ObservableMember.MobilePhone), CustomModelContentItemType.Label),
                            new CustomModelContentItem(nameof(ObservableMember.Name), CustomModelContentItemType.Label),
                            new CustomModelContentItem(nameof(ObservableMember.Surname), CustomModelContentItemType.Label),
                            new CustomModelContentItem(nameof(ObservableMember.DigitalPermissionLastUpdatedBy), CustomModelContentItemType.Label),
                            new CustomModelContentItem(nameof(ObservableMember.DigitalPermissionLastUpdateDate), CustomModelContentItemType.Label),
                        };
                        var content = CustomModalContentFactory<ObservableMember>.Create(_memberPageModel.Member, contentItems);
                        AlertManager.ShowAlert(-1, Translate("DigitalPermission"), content, Translate("Close"), a => { }, true);
                        return;
                    }

                    // Sending is blocked while the member has validation errors or unsaved
                    // changes. Each case shows its own alert and ends the click.
                    if (_memberPageModel.Member.HasErrors)
                    {
                        AlertManager.ShowAlert(-1, Translate("Warning"), $"{Translate("MissingOrIncorrectData")}\r\n{Translate("FieldValidError")}\r\n\r\n{string.Join(Environment.NewLine, _memberPageModel.Member.TranslatedErrorFieldNames)}", Translate("Ok"), p => { });
                        return;
                    }

                    if (_memberPageModel.Member.IsChanged)
                    {
                        AlertManager.ShowAlert(-1, Translate("Error"), Translate("UnsavedChangesFound"), Translate("Ok"), p => { });
                        return;
                    }

                    CustomModelContentItem[] contentItemsForSendDigitalPermitCode = {
                        new CustomModelContentItem(nameof(ObservableMember.MobilePhone), CustomModelContentItemType.Label),
                        new CustomModelContentItem(nameof(ObservableMember.Name), CustomModelContentItemType.Label),
                        new CustomModelContentItem(nameof(ObservableMember.Surname), CustomModelContentItemType.Label),
                    };
                    var contentForSendDigitalPermitCode = CustomModalContentFactory<ObservableMember>.Create(_memberPageModel.Member, contentItemsForSendDigitalPermitCode);

                    // Confirmation with Cancel and Send. The Send handler keeps the main window's
                    // loading overlay up until its finally block runs.
                    AlertManager.ShowAlert(-1, Translate("DigitalPermissionMessageBoxHeader"), contentForSendDigitalPermitCode, Translate("Cancel"), Translate("Send"), a => {}, async a =>
                    {
                        App.GetMainWindow().ShowLoading();
                        try
                        {
                            var memberMobilePhone =  _memberPageModel.Member.MobilePhone;
                            // The phone is captured once, and both the resend and the verify
                            // requests use that same value.
                            var sendDigitalPermitCodeResult = await ApolloServiceProxy.Member.SendDigitalPermitCode(memberMobilePhone);

                            // Failures map to three messages: Conflict means a process already
                            // exists, BadRequest shows the server's message, and any other status
                            // gets a generic error.
                            if (!sendDigitalPermitCodeResult.IsSuccessStatusCode)
                            {
                                switch (sendDigitalPermitCodeResult.StatusCode)
                                {
                                    case HttpStatusCode.Conflict:
                                        AlertManager.ShowAlert(-1, Translate("Error"), Translate("ProgressAlreadyExists") + "\n" +
                                            Translate("TryAgainLater"), Translate("Close"), e => { }, true);
                                        break;
                                    case HttpStatusCode.BadRequest:
                                        // Quote characters are trimmed from both ends of the
                                        // server message, which is then looked up as a translation
                                        // key.
                                        AlertManager.ShowAlert(-1, Translate("Error"), Translate("MessageCouldNotBeSent") + ": " + Translate(sendDigitalPermitCodeResult.ResponseErrorMessage.Trim('\"')), Translate("Close"), e => { }, true);
                                        break;
                                    default:
                                        AlertManager.ShowAlert(-1, Translate("Error"), Translate("MessageCouldNotBeSent") + ": " + Translate("AnErrorOccurred"), Translate("Close"), e => { }, true);
                                        break;
                                }

                                // Returning here skips closing the confirmation alert, so it stays
                                // open after a failed send.
                                return;
                            }

                            // Builds the code dialog: an info line with its XXX placeholder
                            // replaced by the phone, a code text box inside a MaterialBox, and a
                            // countdown text block passed to the alert.
                            var credentials = new StackPanel();
                            credentials.Children.Add(new TextBlock{
                                Text = Translate("DigitalPermissionValidationInfoMessage").Replace("XXX", memberMobilePhone)
                            });
                            var txtCode = new TextBox();
                            var materialBox = new MaterialBox { Header = Translate("Code"), Content = txtCode };
                            credentials.Children.Add(materialBox);
                            var tbTime = new TextBlock
                            {
                                Margin = new Thickness(5, 20, 0, 0)
                            };

                            // Each one-second tick writes the remaining time as mm:ss and then
                            // subtracts a second. The first tick shows 03:00. The tick that shows
                            // 00:00 stops the timer and leaves the time at minus one second.
                            var time = TimeSpan.FromMinutes(3);
                            var timer = new System.Windows.Threading.DispatcherTimer();
                            timer = new System.Windows.Threading.DispatcherTimer(new TimeSpan(0, 0, 1), System.Windows.Threading.DispatcherPriority.Normal, delegate {
                                tbTime.Text = time.ToString("mm\\:ss");
                                if (time == TimeSpan.Zero) timer.Stop();
                                time = time.Add(TimeSpan.FromSeconds(-1));
                            }, System.Windows.Threading.Dispatcher.CurrentDispatcher);
                            timer.Start();
                            AlertManager.ShowAlert(-1, Translate("DigitalPermission"), credentials, new List<AlertAction>(3)
                            {
                                new AlertAction(Translate("Cancel"), control =>
                                {
                                    return;
                                }),
                                new AlertAction(Translate("Resend"), async control =>
                                {
                                    // Resend is refused while the remaining time is above zero,
                                    // which means until the display has reached 00:00.
                                    if (time > TimeSpan.Zero)
                                    {
                                        AlertManager.ShowAlert(-1, Translate("Error"), Translate("DigitalPermissionCountdownError"), Translate("Ok"), e => { }, true);
                                        return;
                                    }
                                    // Resends to the captured phone and handles failures the same
                                    // way as the first send.
                                    sendDigitalPermitCodeResult = await ApolloServiceProxy.Member.SendDigitalPermitCode(memberMobilePhone);

                                    if (!sendDigitalPermitCodeResult.IsSuccessStatusCode)
                                    {
                                        switch (sendDigitalPermitCodeResult.StatusCode)
                                        {
                                            case HttpStatusCode.Conflict:
                                                AlertManager.ShowAlert(-1, Translate("Error"), Translate("ProgressAlreadyExists") + "\n" +
                                                    Translate("TryAgainLater"), Translate("Close"), e => { }, true);
                                                break;
                                            case HttpStatusCode.BadRequest:
                                                AlertManager.ShowAlert(-1, Translate("Error"), Translate("MessageCouldNotBeSent") + ": " + Translate(sendDigitalPermitCodeResult.ResponseErrorMessage.Trim('\"')), Translate("Close"), e => { }, true);
                                                break;
                                            default:
                                                AlertManager.ShowAlert(-1, Translate("Error"), Translate("MessageCouldNotBeSent") + ": " + Translate("AnErrorOccurred"), Translate("Close"), e => { }, true);
                                                break;
                                        }

                                        return;
                                    }

                                    // After a successful resend the countdown goes back to three
                                    // minutes and the stopped timer starts again.
                                    time = TimeSpan.FromMinutes(3);
                                    timer.Start();
                                    AlertManager.ShowAlert(-1, Translate("Information"), Translate("DigitalPermissionCodeSent"), Translate("Close"), e => { }, true);
                                }, false),
                                new AlertAction(Translate("Verify"), async control =>
                                {
                                    // An empty code is rejected before any request is made.
                                    if (string.IsNullOrEmpty(txtCode.Text))
                                    {
                                        AlertManager.ShowAlert(-1, Translate("Error"),  Translate("MissingOrIncorrectData"), Translate("Close"), e => { }, true);
                                        return;
                                    }

                                    // The entered text is sent as it is, with the captured phone.
                                    var verifyResult = await ApolloServiceProxy.Member.VerifyDigitalPermitCode(memberMobilePhone, txtCode.Text);

                                    // On a failed verify the dialog stays open so the user can try
                                    // again or resend.
                                    if (!verifyResult.IsSuccessStatusCode)
                                    {
                                        AlertManager.ShowAlert(-1, Translate("Warning"), Translate("VerificationFailed"), Translate("Close"), e => { }, true);
                                        return;
                                    }

                                    // Clearing ExtraActions removes the permission action before
                                    // the dialog closes and the success toast shows.
                                    ExtraActions.Clear();
                                    control.Close();
                                    ToastNotifyManager.ShowToastSuccessfullyNotify(Translate("VerificationIsSuccessfully"));

                                    // Closes this tab by SheetId, fetches the member again by
                                    // phone, and opens a fresh sheet. That sheet reads the updated
                                    // permission and builds its own action.
                                    NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                                    var memberResult = await ApolloServiceProxy.Member.GetByMobilePhone(_memberPageModel.Member.MobilePhone);
                                    NavigationManager.SetActiveSheet<MemberSheet>(new MemberSheet(new ObservableMember(memberResult.Result)));
                                }, false),
                            }, 500, tbTime);
                            // Closes the send confirmation once the code dialog has been
                            // requested.
                            a.Close();
                        }
                        finally
                        {
                            // Runs on every exit from the Send handler, including the early return
                            // after a failed send.
                            App.GetMainWindow().HideLoading();
                        }
                    }, true, true);
                })
            });
        }

        /// <summary>
        /// Returns the save button glyph from PublicBase; the setter ignores any value given.
        /// </summary>
        public string IconText
        {
            get => PublicBase.ActionButtonTextSave;
            set { }
        }

        /// <summary>
        /// Called from the member's PropertyChanged listener on each phone change. It returns early
        /// for an empty phone, one shorter than 9 characters, or the original value. For example,
        /// typing "5321" (4 characters) makes no request. Otherwise it asks the server whether the
        /// phone exists; only an OK status counts as a match, and that raises the duplicate alert.
        /// </summary>
        public async void MobilePhonePropertyChanged()
        {
            // The ?.ToString gives null when there is no original value.
            var originalMobilePhone = _memberPageModel.Member.GetOriginalValue(nameof(_memberPageModel.Member.MobilePhone))?.ToString();

            if(string.IsNullOrEmpty(_memberPageModel.Member.MobilePhone)
                || _memberPageModel.Member.MobilePhone.Length < 9
                || _memberPageModel.Member.MobilePhone == originalMobilePhone)
            {
                return;
            }

            // Any status other than OK, including errors, is treated as "not registered", and the
            // method stops silently.
            var isExists = await ApolloServiceProxy.Member.IsExists(_memberPageModel.Member.MobilePhone);

            if (isExists.StatusCode != HttpStatusCode.OK)
            {
                return;
            }

            // Cancel puts back the original phone. Go To Member opens the existing record.
            AlertManager.ShowAlert(199, Translate("PhoneAlreadyRegistered"), Translate("OpenRespectiveRecord"), Translate("Cancel"), Translate("GoToMember"), n =>
            {
                // Restoring the phone fires PropertyChanged again. That call returns early because
                // the value now equals the original.
                _memberPageModel.Member.MobilePhone = originalMobilePhone;
            }, async p =>
            {
                // Reads the typed phone before it is overwritten below. Swapping these steps would
                // fetch this sheet's own original number instead.
                var memberResult = await ApolloServiceProxy.Member.GetByMobilePhone(_memberPageModel.Member.MobilePhone);
                var observableMember = new ObservableMember(memberResult.Result);
                // Only the new-member tab is closed. An existing member's tab stays open with its
                // phone restored.
                if (SheetId == Constants.MemberNewTabIdentifier)
                {
                    NavigationManager.GetActiveScreen().CloseSheet(SheetId);
                }

                _memberPageModel.Member.MobilePhone = originalMobilePhone;

                // Opens a sheet for the matching member in the default section.
                NavigationManager.SetActiveSheet<MemberSheet>(new MemberSheet(observableMember));
            }, true, true);
        }

        /// <summary>
        /// Entry point for the save button. Clicks during the first three seconds of a new-member
        /// sheet are ignored. On success the main window plays its save animation.
        /// </summary>
        public void OnSaveClick()
        {
            if (_saveTimeStopwatch?.ElapsedMilliseconds < 3000)
                return;

            Save(() =>
            {
                App.GetMainWindow().ShowSaveSuccessAnimation();
            });
        }

        /// <summary>
        /// Builds a blank member: text fields empty, dates null, mall personnel false, empty tag
        /// and child lists, and every other field from the mall's field-setting defaults.
        /// </summary>
        private static ObservableMember CreateNewMember()
        {
            var fs = State.CurrentMallInfo.FieldSetting;

            var member = new Models.Member
            {
                MobilePhone = "",
                IdentificationNumber = "",

                Name = "",
                Surname = "",
                Gender = fs.Gender_DefaultValue,
                MaritalStatus = fs.MaritalStatus_DefaultValue,
                CountryName = fs.CountryName_DefaultValue,
                CityName = fs.CityName_DefaultValue,
                CountyName = fs.CountyName_DefaultValue,
                DistrictName = fs.DistrictName_DefaultValue,
                Address = fs.Address_DefaultValue,
                HomePhone = "",

                BirthPlace = fs.BirthPlace_DefaultValue,
                BirthDate = null,
                Education = fs.Education_DefaultValue,
                OccupationName = fs.OccupationName_DefaultValue,
                Type = fs.Type_DefaultValue,

                WeddingAnniversary = null,
                SpouseBirthDate = null,

                IsStudent = fs.IsStudent_DefaultValue,
                WorkArea = fs.WorkArea_DefaultValue,
                IsMallPersonnel = false,
                CanSendEMail = fs.CanSendEMail_DefaultValue,
                CanSendSMS = fs.CanSendSMS_DefaultValue,
                IsCommunicationApproved = fs.IsCommunicationApproved_DefaultValue,
                SpecialNotes = "",
                IsActive = fs.IsActive_DefaultValue,

                CardNumber = "",
                TroyCardNumber = "",

                Tags = new List<Models.Tag>(),

                Nationality = fs.Nationality_DefaultValue,
                MemberChildren = new List<MemberChild>(),
                PostCode = fs.PostCode_DefaultValue,
                CountryCode = fs.CountryCode_DefaultValue
            };

            // FormNumber starts at 1 only when the field is visible, required and its default flag
            // is on; otherwise it is left unset.
            if (fs.FormNumber_IsVisible && fs.FormNumber_IsRequired && fs.FormNumber_DefaultValue)
                member.FormNumber = 1;

            return new ObservableMember(member);
        }

        /// <summary>
        /// Card operations are collapsed when the mall has no card prefix. Operations for the Troy
        /// card follow TroyIsEnabled.
        /// </summary>
        private void CheckCardsVisibilities()
        {
            MemberCardOperationsNavigationItem.Visibility = string.IsNullOrWhiteSpace(State.CurrentMallInfo.CardPrefix) ? Visibility.Collapsed : Visibility;
            MemberTroyOperationsNavigationItem.Visibility = State.CurrentMallInfo.TroyIsEnabled ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Returns true when it has shown the unsaved-changes prompt, which tells SetNavigation to
        /// stop; Save or Discard then resumes navigation to the requested item. The sheet counts as
        /// dirty when information has errors or changes, when receipts or new receipts has pending
        /// new receipts, or when the survey has changes. A new-member tab always returns false, so
        /// it navigates without a prompt.
        /// </summary>
        public bool CheckIsChangeData(TreeViewItem treeViewItem)
        {
            if (Equals(ActiveTreeViewItem, InformationNavigationItem) && (_memberPageModel.Member.HasErrors || _memberPageModel.Member.IsChanged)
                || ((Equals(ActiveTreeViewItem, ReceiptsNavigationItem) || Equals(ActiveTreeViewItem, NewReceiptsNavigationItem)) && _memberPageModel.MemberNewReceiptModel.NewReceipts.Any()
                || Equals(ActiveTreeViewItem, MemberSurveyNavigationItem) && _memberPageModel.SurveyChanged))
            {
                // A dirty new-member tab is let through without the prompt.
                if (SheetId == Constants.MemberNewTabIdentifier)
                    return false;

                AlertManager.ShowAlert(162, Translate("HaveUnsavedChanges"), Translate("SaveChanges"),
                    new List<AlertAction>(3)
                    {
                        new AlertAction(Translate("Save"), p =>
                        {
                            // Navigation continues only if the whole save chain succeeds, because
                            // successAction runs only when SaveInner returns true.
                            Save(() =>
                            {
                                App.GetMainWindow().ShowSaveSuccessAnimation();
                                SetNavigation(treeViewItem);
                            });
                        }),
                        new AlertAction(Translate("DiscardChanges"), p =>
                        {
                            // Discard reverts the member, drops pending receipts and clears the
                            // survey flag. It navigates only if the reverted member has no
                            // validation errors.
                            _memberPageModel.Member.RevertChanges();
                            _memberPageModel.MemberNewReceiptModel.NewReceipts.Clear();
                            _memberPageModel.SurveyChanged = false;
                            if (!_memberPageModel.Member.HasErrors)
                                SetNavigation(treeViewItem);
                        }),
                        new AlertAction(Translate("Cancel"), p =>
                        {

                        })
                    },
                    500);
                // Returning true right after showing the prompt tells SetNavigation to leave the
                // section unchanged for now.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tree view click handler: navigates to the selected item. If the selection is not a
        /// TreeViewItem, the cast gives null, and that null is passed on.
        /// </summary>
        private void MouseLeftButtonUpNavigation(object sender, RoutedEventArgs e)
        {
            if (!(sender is TreeView treeView))
                return;

            var activeTreeViewItem = treeView.SelectedItem as TreeViewItem;

            SetNavigation(activeTreeViewItem);
        }

        /// <summary>
        /// First save stage, using only local data. It stops on validation errors and lists the
        /// translated field names, stops on a phone outside the allowed prefixes, and asks about a
        /// short address while information is showing. Otherwise it goes on to SaveTask.
        /// </summary>
        private void Save(Action successAction)
        {
            var member = _memberPageModel.Member;


            if (member != null && member.HasErrors)
            {
                AlertManager.ShowAlert(151, Translate("Warning"),
                    Translate("MissingOrIncorrectData") +
                    "\r\n" +
                    Translate("FieldValidError") +
                    "\r\n\r\n" +
                    string.Join(Environment.NewLine, member.TranslatedErrorFieldNames)
                    , Translate("Ok"), p => { });

                return;
            }


            // The setting is a comma list trimmed per entry. For example, "530, 531" gives
            // ["530","531"], and the phone must start with one of these.
            var acceptablePhoneCodes = State.CurrentMallInfo.AcceptablePhoneCodes?.Split(',')?.Select(x => x.Trim())?.ToList();

            // When the setting is empty no prefix check is done.
            if (!string.IsNullOrEmpty(State.CurrentMallInfo.AcceptablePhoneCodes) && acceptablePhoneCodes != null && !(acceptablePhoneCodes.Any(x => member.MobilePhone.StartsWith(x))))
            {
                // The message lists each prefix followed by x repeated MobilePhone_MinLength
                // times. With prefix 530 and a minimum of 7, the line reads 530xxxxxxx.
                AlertManager.ShowAlert(0, Translate("Warning"),
                    $"{Translate("AcceptablePhoneCodesIsNotValidMessage")}\r\n\r\n{string.Join(Environment.NewLine ?? "", acceptablePhoneCodes.Select(x =>$"{x}{string.Join("", Enumerable.Repeat("x", State.CurrentMallInfo.FieldSetting.MobilePhone_MinLength))}"))}",
                    Translate("Ok"), p => { });

                return;
            }

            // An address under 10 characters raises a warning, but only while information is
            // active. A null address compares as false and is not warned about. Save Anyway
            // continues to SaveTask; Edit only closes the alert.
            if (member?.Address?.Length < 10 && Equals(ActiveTreeViewItem, InformationNavigationItem))
            {
                AlertManager.ShowAlert(200, Translate("Warning"),
                    Translate("TheAddressFieldCharactersError"), Translate("SaveAnyway"), Translate("Edit"), y =>
                    { SaveTask(member, successAction); }, k => { k.Close(); },true,true);
                return;
            }

            SaveTask(member, successAction);
        }

        /// <summary>
        /// Second save stage. Invalid new receipts stop it and move to the new receipts section.
        /// For a changed, valid member it runs one server check per visible, changed, non-empty
        /// field: email, identification number, form number and the three social usernames. An OK
        /// status means the value is taken, which shows an error and stops. An age check follows,
        /// then SaveInner.
        /// </summary>
        public async void SaveTask(ObservableMember observableMember, Action successAction)
        {
            if (_memberPageModel?.MemberNewReceiptModel != null && _memberPageModel.MemberNewReceiptModel.HasErrors)
            {
                AlertManager.ShowAlert(201, Translate("Warning"),
                    Translate("IncorrectBillingEntries") + " " + Translate("PleaseCheck") +
                    ".", Translate("Ok"), p => { });

                SetNavigation(NewReceiptsNavigationItem);
                return;
            }

            if (observableMember != null && observableMember.IsChanged && !observableMember.HasErrors)
            {
                // The phone as it was before editing, or the current one if there is no original
                // value, as with a new member whose original is empty. Every uniqueness check
                // below sends it.
                var originalMobilePhoneString = observableMember.GetOriginalValue(nameof(observableMember.MobilePhone))?.ToString();
                var originalMobilePhone = !string.IsNullOrEmpty(originalMobilePhoneString) ? originalMobilePhoneString : observableMember.MobilePhone;

                // A field is checked only when it is visible in the field settings, listed in
                // ChangedProperties, and not empty, so unchanged values never cause a request.
                if (State.CurrentMallInfo.FieldSetting.EMail_IsVisible && observableMember.ChangedProperties.Contains(AttributeNameHelper.GetPropertyName(() => observableMember.EMail)) && !string.IsNullOrEmpty(observableMember.EMail))
                {
                    var existsEmail = await ApolloServiceProxy.Member.IsExists(observableMember.EMail, originalMobilePhone);

                    if (existsEmail.StatusCode == HttpStatusCode.OK)
                    {
                        AlertManager.ShowAlert(202, Translate("Error"), Translate("ExistEmailRecord"), Translate("Ok"), p => { });
                        return;
                    }
                }


                // Identification number and form number use the generic IsExistsValue, with the
                // property name as the field key.
                if (State.CurrentMallInfo.FieldSetting.IdentificationNumber_IsVisible &&
                    observableMember.ChangedProperties.Contains(AttributeNameHelper.GetPropertyName(() => observableMember.IdentificationNumber)) &&
                    !string.IsNullOrEmpty(observableMember.IdentificationNumber))
                {
                    var existsIdentificationNumber =
                        await ApolloServiceProxy.Member.IsExistsValue(originalMobilePhone, nameof(observableMember.IdentificationNumber), observableMember.IdentificationNumber);

                    if (existsIdentificationNumber.StatusCode == HttpStatusCode.OK)
                    {
                        AlertManager.ShowAlert(195, Translate("Error"), Translate("IdentificationNumber") + ": " + observableMember.IdentificationNumber + " \n" + Translate("ConflictError"), Translate("Ok"), p => { });
                        return;
                    }

                }

                if (State.CurrentMallInfo.FieldSetting.FormNumber_IsVisible &&
                    observableMember.ChangedProperties.Contains(AttributeNameHelper.GetPropertyName(() => observableMember.FormNumber)) &&
                    !string.IsNullOrEmpty(observableMember.FormNumber))
                {
                    var existsFormNumber = await ApolloServiceProxy.Member.IsExistsValue(originalMobilePhone, nameof(observableMember.FormNumber), observableMember.FormNumber);

                    if (existsFormNumber.StatusCode == HttpStatusCode.OK)
                    {
                        AlertManager.ShowAlert(195, Translate("Error"), Translate("FormNumber") + ": " + observableMember.FormNumber + " \n" + Translate("ConflictError"), Translate("Ok"), p => { });
                        return;
                    }
                }


                // The three social usernames use IsExistsSocial, with the property name telling
                // the server which field to check.
                if (State.CurrentMallInfo.FieldSetting.InstagramUsername_IsVisible &&
                    observableMember.ChangedProperties.Contains(AttributeNameHelper.GetPropertyName(() => observableMember.InstagramUsername)) &&
                    !string.IsNullOrEmpty(observableMember.InstagramUsername))
                {
                    var existsInstagramUsername = await ApolloServiceProxy.Member.IsExistsSocial(originalMobilePhone, observableMember.InstagramUsername, AttributeNameHelper.GetPropertyName(() => observableMember.InstagramUsername));

                    if (existsInstagramUsername.StatusCode == HttpStatusCode.OK)
                    {
                        AlertManager.ShowAlert(203, Translate("Error"), Translate("ExistInstagramRecord"), Translate("Ok"), p => { });
                        return;
                    }
                }

                if (State.CurrentMallInfo.FieldSetting.FacebookUsername_IsVisible &&
                    observableMember.ChangedProperties.Contains(AttributeNameHelper.GetPropertyName(() => observableMember.FacebookUsername)) &&
                    !string.IsNullOrEmpty(observableMember.FacebookUsername))
                {
                    var existsFacebookUsername =
                        await ApolloServiceProxy.Member.IsExistsSocial(originalMobilePhone, observableMember.FacebookUsername, AttributeNameHelper.GetPropertyName(() => observableMember.FacebookUsername));

                    if (existsFacebookUsername.StatusCode == HttpStatusCode.OK)
                    {
                        AlertManager.ShowAlert(204, Translate("Error"), Translate("ExistFacebookRecord"), Translate("Ok"), p => { });
                        return;
                    }
                }

                if (State.CurrentMallInfo.FieldSetting.TwitterUsername_IsVisible &&
                    observableMember.ChangedProperties.Contains(AttributeNameHelper.GetPropertyName(() => observableMember.TwitterUsername)) &&
                    !string.IsNullOrEmpty(observableMember.TwitterUsername))
                {
                    var existsTwitterUsername =
                        await ApolloServiceProxy.Member.IsExistsSocial(originalMobilePhone, observableMember.TwitterUsername, AttributeNameHelper.GetPropertyName(() => observableMember.TwitterUsername));

                    if (existsTwitterUsername.StatusCode == HttpStatusCode.OK)
                    {
                        AlertManager.ShowAlert(205, Translate("Error"), Translate("ExistTwitterRecord"), Translate("Ok"), p => { });
                        return;
                    }
                }


                // Age comes from the year difference, minus one if this year's birthday has not
                // come yet. For example, with today in March and a birthday in June eighteen
                // calendar years back, the difference is 18, the birthday is still ahead, and the
                // age is 17, so the warning shows. Ages from 18 to 150 pass.
                if (State.CurrentMallInfo.FieldSetting.BirthDate_IsVisible && observableMember.BirthDate != null && State.CurrentMallInfo.OfAgeControl)
                {
                    var today = DateTime.Today;
                    var birthdate = observableMember.BirthDate.Value.Date;
                    var age = today.Year - birthdate.Year;

                    if (birthdate > today.AddYears(-age)) age--;
                    if (age <= 17 || age > 150)
                    {
                        // The warning appears only while information is active; otherwise the flow
                        // falls through and saves without it.
                        if (Equals(ActiveTreeViewItem, InformationNavigationItem))
                        {
                            AlertManager.ShowAlert(0, Translate("Warning"),
                                $"{Translate("AgeOfCustomer")} {age}.\r\n{Translate("EditDateOfBirth")}", Translate("SaveAnyway"), Translate("Edit"), async n =>
                                {
                                    // Save Anyway calls SaveInner directly, skipping the checks
                                    // already passed above.
                                    if (await SaveInner())
                                        successAction?.Invoke();
                                }, p =>
                                {
                                    // Edit enables the screen presenter grid again, clears the
                                    // birth date, and moves focus on from the birth date input.
                                    App.GetMainWindow().ScreenPresenterGrid.IsEnabled = true;
                                    observableMember.BirthDate = null;

                                    ((UIElement)InformationPage.MBBirthDate.Content).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                    return;
                                }, true, true);

                            return;
                        }
                    }
                }
            }

            // Reached when the checks pass, or when they were skipped because the member is
            // unchanged or has errors. successAction runs only on a true result.
            if (await SaveInner())
                successAction?.Invoke();
        }

        /// <summary>
        /// Final save stage. It turns blank email and social usernames into null, then either
        /// creates the member, replacing the new tab with a sheet for the saved record, or updates
        /// an existing one. Both paths return true on success. Exceptions are sent to Sentry with
        /// the user token, member JSON and active screen name, and the method returns false. The
        /// loading overlay is hidden in every case.
        /// </summary>
        private async Task<bool> SaveInner()
        {
            App.GetMainWindow().ShowLoading();

            // These normalizations happen before the try, so they apply even when the save is then
            // refused.
            if (string.IsNullOrWhiteSpace(_memberPageModel.Member.EMail))
                _memberPageModel.Member.EMail = null;

            if (string.IsNullOrWhiteSpace(_memberPageModel.Member.InstagramUsername))
                _memberPageModel.Member.InstagramUsername = null;

            if (string.IsNullOrWhiteSpace(_memberPageModel.Member.FacebookUsername))
                _memberPageModel.Member.FacebookUsername = null;

            if (string.IsNullOrWhiteSpace(_memberPageModel.Member.TwitterUsername))
                _memberPageModel.Member.TwitterUsername = null;

            
            try
            {
                if (SheetId == Constants.MemberNewTabIdentifier)
                {
                    // OnSave returns null on failure, which leaves the new tab open.
                    var observableMember = await _memberPageModel.OnSave();
                    if (observableMember == null) return false;

                    NavigationManager.GetActiveScreen().CloseSheet(Constants.MemberNewTabIdentifier);
                    // The fresh sheet receives the mall's after-registration screen setting, which
                    // its constructor uses to choose the first section.
                    NavigationManager.SetActiveSheet<MemberSheet>(new MemberSheet(observableMember, MemberSheetSection.BasicInfo, State.CurrentMallInfo.WhichScreenWillBeDisplayedAfterRegistration));
                }
                else if (SheetId != Constants.MemberNewTabIdentifier)
                {
                    // Changing phone, name and surname together is refused; any two of them may
                    // change in one save. For example, a new phone and a new name saves, but
                    // adding a new surname triggers this warning.
                    if (_memberPageModel.Member.ChangedProperties.Contains(nameof(_memberPageModel.Member.MobilePhone))
                        && _memberPageModel.Member.ChangedProperties.Contains(nameof(_memberPageModel.Member.Name))
                        && _memberPageModel.Member.ChangedProperties.Contains(nameof(_memberPageModel.Member.Surname)))
                    {
                        AlertManager.ShowAlert(0, Translate("Warning"),
                            Translate("NamePhoneChangedSimultaneously"), Translate("Ok"), p => { });

                        return false;
                    }

                    var saveResult = await _memberPageModel.OnUpdate();

                    // The failure alert appears only when the sheet is dirty. A failed update with
                    // nothing dirty returns false without a message.
                    if (!saveResult && IsDataDirty)
                    {
                        AlertManager.ShowAlert(-1, Translate("Warning"), $"{Translate("AnErrorOccurred")} {Translate("TryAgainLater")}", Translate("Ok"), p => { });
                        return false;
                    }

                    if (!saveResult) return false;

                    // Both blocks follow a receipts save for an active member. The first one,
                    // auto-printing lottery coupons, returns early, so with both mall settings on
                    // only the printing path runs.
                    if (ActiveTreeViewItem.Equals(NewReceiptsNavigationItem) || ActiveTreeViewItem.Equals(ReceiptsNavigationItem))
                    {
                        if (State.CurrentMallInfo.PrintLotteryCouponAfterSavingReceipts && _memberPageModel.Member.IsActive)
                        {
                            // This flag is set before navigation so the campaign section can read
                            // it when it loads.
                            _memberPageModel.AutoPrintLotteryCoupons = true;
                            SetNavigation(CampaignStatusNavigationItem);
                            return true;
                        }
                    }

                    if (ActiveTreeViewItem.Equals(NewReceiptsNavigationItem) || ActiveTreeViewItem.Equals(ReceiptsNavigationItem))
                    {
                        if (State.CurrentMallInfo.OpenCampaignScreenAfterSavingReceipts && _memberPageModel.Member.IsActive)
                        {
                            SetNavigation(CampaignStatusNavigationItem);
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                var context = new Dictionary<string, object>
                {
                    ["CurrentUserTokenInfo"] = JsonHelper.ToJson(State.CurrentUserTokenInfo),
                    ["_memberPageModel"] = JsonHelper.ToJson(_memberPageModel.Member),
                    ["ActiveScreen"] = NavigationManager.GetActiveScreen().ScreenName
                };

                Sentry.CaptureExceptionAsync(e, context, State.CurrentMallInfo.Code);

                return false;
            }
            finally
            {
                App.GetMainWindow().HideLoading();
            }
        }

        /// <summary>
        /// Attaches the sheet's listeners once, after initialization; a null member attaches none.
        /// Phone changes run the duplicate check, tag selection changes mark the member changed,
        /// and the member's IsChanged and the model's SurveyChanged each write IsDataDirty, so the
        /// latest change of either decides its value.
        /// </summary>
        public void SetEventListeners()
        {
            var member = _memberPageModel.Member;
            if (member == null) return;

            member.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(_memberPageModel.Member.MobilePhone))
                {
                    MobilePhonePropertyChanged();
                }
            };

            // Bound to the SelectedTags collection that exists at this moment, which
            // ViewModelInitializer may already have replaced.
            _memberPageModel.SelectedTags.CollectionChanged += (s, e) => member.IsChanged = true;
            member.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(member.IsChanged):
                        IsDataDirty = member.IsChanged;
                        break;
                    // Only saved members are renamed. The tab title becomes both parts in upper
                    // case, and a null part becomes empty around the space.
                    case nameof(member.Name):
                    case nameof(member.Surname):
                        if (SheetId != Constants.MemberNewTabIdentifier)
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                SheetName = member.Name?.ToUpper() + " " + member.Surname?.ToUpper();
                            }));
                        }
                        break;
                }
            };

            _memberPageModel.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(MemberPageModel.SurveyChanged):
                        IsDataDirty = _memberPageModel.SurveyChanged;
                        break;
                }
            };
        }

        /// <summary>
        /// Central section switch. It first stops on errors while leaving information, unless
        /// _ignoreErrors is set, then does nothing for a missing member, the item already shown, or
        /// a pending unsaved-changes prompt. Next it enables new receipts only for active members
        /// and shows the requested section through ToVisible, which returns the item stored as
        /// active.
        /// </summary>
        public async void SetNavigation(TreeViewItem treeViewItem)
        {
            // Gives the page model a reference back to this sheet before any section code runs.
            _memberPageModel.MemberSheetModel = this;

            if (_memberPageModel.Member != null && Equals(ActiveTreeViewItem, InformationNavigationItem)
                && _memberPageModel.Member.HasErrors && !_ignoreErrors)
            {
                AlertManager.ShowAlert(151, Translate("Warning"),
                    $"{Translate("MissingOrIncorrectData")}\r\n{Translate("FieldValidError")}", Translate("Ok"), p => { });
                return;
            }

            // CheckIsChangeData runs last, so it is reached only for a real change of section.
            if (_memberPageModel.Member == null || Equals(treeViewItem, ActiveTreeViewItem) || CheckIsChangeData(treeViewItem)) return;

            // Inactive members see the new receipts item disabled and faded to 0.1 opacity.
            if (!_memberPageModel.Member.IsActive)
            {
                NewReceiptsNavigationItem.IsEnabled = false;
                NewReceiptsNavigationItem.Opacity = 0.1;
            }
            else
            {
                NewReceiptsNavigationItem.IsEnabled = true;
                NewReceiptsNavigationItem.Opacity = 1;
            }

            if (Equals(treeViewItem, InformationNavigationItem))
            {
                ActiveTreeViewItem = ToVisible(DetailsPane, InformationPage, treeViewItem);
                Keyboard.Focus((UIElement)InformationPage.MBMobilePhone.Content);
            }
            else
            {
                // When receipts are hidden or the member is inactive, a receipts item matches no
                // branch and the shown section stays as it was.
                if (State.CurrentMallInfo.InformationReceiptSectionIsVisible && (Equals(treeViewItem, ReceiptsNavigationItem) || Equals(treeViewItem, NewReceiptsNavigationItem)))
                {
                    if (_memberPageModel.Member.IsActive)
                    {
                        // The card-number prompt can send the user to card operations instead.
                        if (CheckCardNumberRequired())
                            return;

                        ActiveTreeViewItem = ToVisible(DetailsPane, NewReceiptsSectionPage, treeViewItem);
                        // Data is loaded before a new receipt entry is opened, on every entry into
                        // this section.
                        await NewReceiptsSectionPage.LoadData();
                        NewReceiptsSectionPage.OnNewReceiptClick(this, new RoutedEventArgs());
                        return;
                    }
                }

                if (State.CurrentMallInfo.InformationReceiptSectionIsVisible && Equals(treeViewItem, ActiveReceiptsNavigationItem))
                {
                    // Active and revoked receipts refresh for the member's phone before their page
                    // is shown.
                    ActiveReceiptsSectionPage.RefreshData(_memberPageModel.Member.MobilePhone);
                    ActiveTreeViewItem = ToVisible(DetailsPane, ActiveReceiptsSectionPage, treeViewItem);
                    return;
                }

                if (State.CurrentMallInfo.InformationReceiptSectionIsVisible && Equals(treeViewItem, RevokedReceiptsNavigationItem))
                {
                    RevokedReceiptsSectionPage.RefreshData(_memberPageModel.Member.MobilePhone);
                    ActiveTreeViewItem = ToVisible(DetailsPane, RevokedReceiptsSectionPage, treeViewItem);
                    return;
                }

                // Both campaign items show the same page, which is refreshed after it becomes
                // visible.
                if (Equals(treeViewItem, CampaignNavigationItem) || Equals(treeViewItem, CampaignStatusNavigationItem))
                {
                    if (CheckCardNumberRequired())
                        return;

                    ActiveTreeViewItem = ToVisible(DetailsPane, MemberCampaignSectionPage, treeViewItem);
                    await MemberCampaignSectionPage.RefreshData();
                }
                else if (Equals(treeViewItem, CampaignHistoryNavigationItem))
                {
                    Console.WriteLine(1);
                }
                else if (Equals(treeViewItem, MemberCardOperationsNavigationItem))
                {
                    MemberCardOperationsSectionPage.RefreshData();
                    ActiveTreeViewItem = ToVisible(DetailsPane, MemberCardOperationsSectionPage, treeViewItem);
                }
                else if (Equals(treeViewItem, MemberTroyCardOperationsNavigationItem))
                {
                    // Troy card operations require an identification number, and the common
                    // terminal report requires a Troy card number.
                    if (CheckRequiredForTroy())
                        return;
                    ActiveTreeViewItem = ToVisible(DetailsPane, MemberTroyCardOperationsSectionPage, treeViewItem);
                    await MemberTroyCardOperationsSectionPage.RefreshData();
                }
                else if (Equals(treeViewItem, MemberTroyTerminalCommonReportNavigationItem))
                {
                    if (CheckRequiredForTroyReport())
                        return;
                    ActiveTreeViewItem = ToVisible(DetailsPane, MemberTroyTerminalCommonReportSectionPage, treeViewItem);
                    MemberTroyTerminalCommonReportSectionPage.InitModel(_memberPageModel.Member.TroyCardNumber);
                }
                else if (Equals(treeViewItem, MemberSurveyNavigationItem))
                {
                    MemberSurveySectionPage.RefreshData();
                    ActiveTreeViewItem = ToVisible(DetailsPane, MemberSurveySectionPage, treeViewItem);
                }
                else
                {
                    Console.WriteLine(1);
                }
            }
        }

        /// <summary>
        /// Returns true, after prompting, when the mall requires a card number, has a card prefix,
        /// and the member has no card number. Choosing card transactions sets IsNewMember and opens
        /// card operations. Callers stop their own navigation on true.
        /// </summary>
        private bool CheckCardNumberRequired()
        {
            if (State.CurrentMallInfo.IsCardNumberRequired &&
                !string.IsNullOrEmpty(State.CurrentMallInfo.CardPrefix) &&
                string.IsNullOrEmpty(_memberPageModel.Member.CardNumber))
            {
                AlertManager.ShowAlert(206, Translate("CardNumberNotFound"),
                    Translate("CardNumberIsRequired"),
                    Translate("Cancel"), Translate("CardTransactions"), n => { }, p =>
                    {
                        IsNewMember = true;
                        SetNavigation(MemberCardOperationsNavigationItem);
                    }, true, true);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true, after prompting, when Troy is enabled and the identification number is
        /// empty. Edit returns to the information section.
        /// </summary>
        private bool CheckRequiredForTroy()
        {
            if (State.CurrentMallInfo.TroyIsEnabled && string.IsNullOrEmpty(_memberPageModel.Member.IdentificationNumber))
            {
                AlertManager.ShowAlert(207, Translate("Warning"),
                    Translate("RequiredField") + " : " + Translate("IdentificationNumber"),
                    Translate("Cancel"), Translate("Edit"), n => { }, p =>
                    {
                        SetNavigation(InformationNavigationItem);
                    }, true, true);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Same pattern as CheckRequiredForTroy, but it requires the Troy card number.
        /// </summary>
        private bool CheckRequiredForTroyReport()
        {
            if (State.CurrentMallInfo.TroyIsEnabled && string.IsNullOrEmpty(_memberPageModel.Member.TroyCardNumber))
            {
                AlertManager.ShowAlert(207, Translate("Warning"),
                    Translate("RequiredField") + " : " + Translate("TroyCardNumber"),
                    Translate("Cancel"), Translate("Edit"), n => { }, p =>
                    {
                        SetNavigation(InformationNavigationItem);
                    }, true, true);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes the page model from DataContext and fetches the member detail batch by phone,
        /// which is empty for a new member. A failed fetch returns early, leaving the batch model
        /// unset. An existing record also shows one alert per unread SMS message. New sheets get
        /// default tags; existing ones load shops, campaign points and receipt tags. The method
        /// ends by setting the tag selection and form-number flags and refreshing the information
        /// page.
        /// </summary>
        public async Task ViewModelInitializer(ObservableMember member)
        {
            _memberPageModel = (MemberPageModel)DataContext;


            var batchResult = await Batch.GetMemberDetail(member.MobilePhone);

            if (!batchResult.IsSuccessStatusCode) return;


            MemberDetailBatchModel memberDetailBatchModel;
            memberDetailBatchModel = batchResult.Result;

            // With no member in the batch, the passed member's entity is used.
            if (memberDetailBatchModel.Member == null)
                memberDetailBatchModel.Member = member.Entity;
            else
            {
                var memberMobilePhone = memberDetailBatchModel.Member.MobilePhone;
                var messageResult = await ApolloServiceProxy.Member.GetUrReadedMessages(memberMobilePhone, ChannelType.SMS);

                if (messageResult.IsSuccessStatusCode && messageResult.Result.Any())
                {
                    foreach (var message in messageResult.Result)
                    {
                        // One alert per unread message. Only the second button marks that message
                        // as read on the server.
                        AlertManager.ShowAlert(208, message.Title, message.Content, Translate("Close"), Translate("MessageIsReadedToMember"), n => { }, async p =>
                        {
                            await ApolloServiceProxy.Member.MessageIsReaded(memberMobilePhone, message.Id, ChannelType.SMS);
                        }, true, true);
                    }
                }
            }

            _memberPageModel.MemberDetailBatchModel = memberDetailBatchModel;

            if (SheetId == Constants.MemberNewTabIdentifier)
            {
                // Default tag IDs come from a comma list compared as strings with no trimming. For
                // example, "3,7" selects tags 3 and 7, but "3, 7" would miss tag 7.
                var defaultTagIds = State.CurrentMallInfo.FieldSetting.Tags_DefaultValue?.Split(',')?.ToList();
                _memberPageModel.Member.Tags = new ObservableList<Models.Tag>(_memberPageModel.MemberDetailBatchModel.MemberTags?.Where(x => defaultTagIds != null && defaultTagIds.Contains(x.Id.ToString())) ?? new List<Models.Tag>());
            }
            else
            {
                // Loads shops (all, and active only), campaign points, and receipt tags. Each
                // result is applied only if its request succeeded.
                var taskResult = Task.Factory.StartNew(async () =>
                {
                    var shopsResult = await ApolloServiceProxy.Shop.GetList(ActivenessFilter.All);
                    if (shopsResult.IsSuccessStatusCode)
                    {
                        _memberPageModel.AllShops = shopsResult.Result.Select(x => new ObservableShop(x)).ToList();
                        _memberPageModel.Shops = shopsResult.Result.Where(x => x.IsActive).Select(x => new ObservableShop(x)).ToList();
                    }

                    var campaignsResult = await ApolloServiceProxy.CampaignPoint.GetList(_memberPageModel.Member.MobilePhone, _memberPageModel.IsOldCampaignsCheck);
                    if (campaignsResult.IsSuccessStatusCode)
                    {
                        // Sorted by campaign name, then points from high to low. For example,
                        // A:10, B:5, A:30 becomes A:30, A:10, B:5.
                        var results = campaignsResult.Result.OrderBy(x => x.CampaignName).ThenByDescending(x => x.Points).ToList();

                        _memberPageModel.CampaignPoints = results.Select(x => new ObservableCampaignPoint(x)).ToList();
                    }

                    var tagResult = await ApolloServiceProxy.Tag.GetListByTo(TagTypes.Receipt.ToString());
                    if (tagResult.IsSuccessStatusCode)
                    {
                        _memberPageModel.ReceiptTags = new ObservableList<Models.Tag>(tagResult.Result);
                    }
                });

                await taskResult;
            }

            if (_memberPageModel.Member.Tags != null && _memberPageModel.Member.Tags.Any())
            {
                // Builds the selection items from the member's tags, using ID, name and colour.
                _memberPageModel.SelectedTags = new ObservableList<MultipleSelectionBoxItem>(_memberPageModel.Member.Tags.Select(x =>
                    new MultipleSelectionBoxItem(x.Id.ToString(), x.Name, x.Color)));
            }

            // Editing the form number is disabled only on a new-member tab with automatic form
            // numbers; saved members can always edit it.
            _memberPageModel.AutomaticFormNumberIsEnabled = (!_memberPageModel.IsAutomaticFormNumber || SheetId != Constants.MemberNewTabIdentifier);

            // Both allowances are set to true here.
            _memberPageModel.UnderageIsAllowed = _memberPageModel.MallPersonalIsAllowed = true;

            if (State.CurrentMallInfo != null && State.CurrentMallInfo.IsMobilePhoneValidationEnabled)
            {
                // Leading zeros are removed, so "00123" becomes "123". This runs before
                // SetEventListeners, so it does not start the duplicate-phone check.
                _memberPageModel.Member.MobilePhone = _memberPageModel.Member.MobilePhone.TrimStart('0');
            }

            InformationPage.RefreshData();
        }

        /// <summary>
        /// Shows two password boxes. A mismatch raises an error that focuses the first box and
        /// keeps the dialog open. A match sends the first box trimmed, so "abc " typed twice sends
        /// "abc". Two empty boxes count as matching. The dialog closes only on success.
        /// </summary>
        private void ResetMemberPassword_OnClick(object sender, RoutedEventArgs e)
        {
            var stackPanel = new StackPanel();

            var newPasswordTbox = new PasswordBox();
            var newPasswordMbox = new MaterialBox
            {
                Header = Translate("New") + " " + Translate("Password"),
                Content = newPasswordTbox
            };
            stackPanel.Children.Add(newPasswordMbox);

            var newPasswordRepeatTbox = new PasswordBox();
            var newPasswordRepeatMbox = new MaterialBox
            {
                Header = Translate("New") + " " + Translate("Password") + " (" + Translate("Repeat") + ")",
                Content = newPasswordRepeatTbox
            };
            stackPanel.Children.Add(newPasswordRepeatMbox);


            var member = _memberPageModel.Member;

            AlertManager.ShowAlert(209, member.Name + " " + member.Surname + " - " + Translate("ResetPassword"), stackPanel,
                Translate("Cancel"), Translate("ResetPassword"), a => { }, async a =>
                {
                    if (newPasswordTbox.Password != newPasswordRepeatTbox.Password)
                    {
                        AlertManager.ShowAlert(129, Translate("Error"),
                            Translate("PasswordsDoNotMatch"), Translate("Close"),
                            x => newPasswordMbox.Focus(), true);
                        return;
                    }

                    var result = await ApolloServiceProxy.Member.ResetPassword(member.MobilePhone, new PasswordRequest { NewPassword = newPasswordTbox.Password.Trim() });

                    if (result.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(127, Translate("Successfully"), Translate("SavingIsSuccessful"), Translate("Close"), x => { }, true);
                        a.Close();
                    }
                    else
                    {
                        AlertManager.ShowAlert(179, Translate("Error"), Translate("SavingFailed"), Translate("Close"), x => { }, true);
                    }
                }, false, true);
        }

        /// <summary>
        /// Asks the server, with no confirmation step, to update only PasswordResetOnUpdate to true
        /// for this member's phone, then shows whether the update succeeded.
        /// </summary>
        private async void ResetAndSendMemberPassword_OnClick(object sender, RoutedEventArgs e)
        {

            var member = _memberPageModel.Member;

            // The dictionary keys are property names, so the request carries this one field only.
            var updateResult = await ApolloServiceProxy.Member.Update(member.MobilePhone,
                new Dictionary<string, object>
                {
                    [nameof(member.PasswordResetOnUpdate)] = true,
                });

            if (updateResult.IsSuccessStatusCode)
            {
                AlertManager.ShowAlert(0, Translate("Successfully"), Translate("PasswordHasBeenResetAndSent"), Translate("Close"), x => { }, true);
            }
            else
            {
                AlertManager.ShowAlert(179, Translate("Error"), Translate("SavingFailed"), Translate("Close"), x => { }, true);
            }
        }

        /// <summary>
        /// Ignores the click until the sender is a CheckBox and both the model and the information
        /// page exist. An indeterminate check state counts as false.
        /// </summary>
        private void OnOmegaSwitchClicked(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox checkBox) || _memberPageModel == null || InformationPage == null)
                return;

            _memberPageModel.IsOmegaView = checkBox.IsChecked.GetValueOrDefault();
            InformationPage.RefreshData();
        }

        /// <summary>
        /// With unsaved changes it shows the same three-way prompt as CheckIsChangeData, and both
        /// Save and Discard call this handler again. Otherwise it moves to information, fills the
        /// member locally with random values as a preview, and asks for confirmation. Yes
        /// anonymizes on the server and opens the returned record; Cancel reverts the preview.
        /// </summary>
        private void ButtonAnonymizeToMember_Click(object sender, RoutedEventArgs e)
        {
            var member = _memberPageModel.Member;

            if (member.IsChanged)
            {
                AlertManager.ShowAlert(162, Translate("HaveUnsavedChanges"), Translate("SaveChanges"),
                    new List<AlertAction>(3)
                    {
                        new AlertAction(Translate("Save"), p =>
                        {
                            Save(() =>
                            {
                                App.GetMainWindow().ShowSaveSuccessAnimation();
                                ButtonAnonymizeToMember_Click(sender, e);
                            });
                        }),
                        new AlertAction(Translate("DiscardChanges"), p =>
                        {
                            _memberPageModel.Member.RevertChanges();
                            _memberPageModel.MemberNewReceiptModel.NewReceipts.Clear();
                            _memberPageModel.SurveyChanged = false;
                            if (!_memberPageModel.Member.HasErrors)
                                ButtonAnonymizeToMember_Click(sender, e);
                        }),
                        new AlertAction(Translate("Cancel"), p =>
                        {

                        })
                    },
                    500);
                return;
            }

            // Validation errors are ignored only for this navigation, so the preview can be shown
            // even if the record is currently invalid.
            _ignoreErrors = true;
            SetNavigation(InformationNavigationItem);
            _ignoreErrors = false;

            // Random value lengths come from field settings, so the preview fits the configured
            // limits.
            var fieldSetting = State.CurrentMallInfo.FieldSetting;
            var lorem = new Lorem("en");

            // The original phone is captured before it is overwritten, because the server call and
            // the tab close both need it.
            var originalMobilePhone = member.MobilePhone;
            // Digits returns one number per position. Joining them gives a string exactly
            // MobilePhone_MaxLength digits long.
            member.MobilePhone = string.Join("", lorem.Random.Digits(fieldSetting.MobilePhone_MaxLength));
            member.IdentificationNumber = lorem.Random.AlphaNumeric(fieldSetting.IdentificationNumber_MaxLength);
            member.Name = lorem.Random.AlphaNumeric(15);
            member.Surname = lorem.Random.AlphaNumeric(15);
            // The length is 30 above the configured minimum, so the address passes the
            // minimum-length rule.
            member.Address = lorem.Random.AlphaNumeric(fieldSetting.Address_MinLength + 30);
            member.FacebookUsername = lorem.Random.AlphaNumeric(50);
            member.TwitterUsername = lorem.Random.AlphaNumeric(15);
            member.InstagramUsername = lorem.Random.AlphaNumeric(30);
            member.HomePhone = string.Join("", lorem.Random.Digits(11));
            // The three dates all get one fixed value.
            member.BirthDate = new DateTime(1956, 2, 2, 22, 22, 22);
            member.WeddingAnniversary = new DateTime(1956, 2, 2, 22, 22, 22);
            member.SpouseBirthDate = new DateTime(1956, 2, 2, 22, 22, 22);
            member.EMail = lorem.Random.AlphaNumeric(15) + "@" + lorem.Random.AlphaNumeric(5) + "-mail.com";

            AlertManager.ShowAlert(0, Translate("Warning"), Translate("UndoneProcessMsg"), Translate("Yes"), Translate("Cancel"),
                async x =>
                {
                    // The server returns the member's new phone in Result, and that phone is used
                    // to fetch the anonymized record.
                    var result = await ApolloServiceProxy.Member.Anonymize(originalMobilePhone);

                    if (result.IsSuccessStatusCode)
                    {
                        var memberResult = await ApolloServiceProxy.Member.GetByMobilePhone(result.Result);
                        // The old tab is closed by the original phone, which is its SheetId for an
                        // existing member.
                        NavigationManager.GetActiveScreen().CloseSheet(originalMobilePhone);
                        NavigationManager.SetActiveSheet<MemberSheet>(new MemberSheet(new ObservableMember(memberResult.Result), MemberSheetSection.BasicInfo, State.CurrentMallInfo.WhichScreenWillBeDisplayedAfterRegistration));
                        x.Close();
                    }
                    else
                    {
                        AlertManager.ShowAlert(-1, Translate("Warning"), $"{Translate("AnErrorOccurred")} {Translate("TryAgainLater")}", Translate("Ok"), p => { });
                    }

                }, x =>
                {
                    // Cancel reverts the local random values so the sheet shows the real data
                    // again.
                    member.RevertChanges();
                    x.Close();
                }, false, false,
                new SupportInformationMessage("Support_WhatIsMemberAnonymize_Question"));
        }
    }
}
