/*
 * Code-behind for the card section: it builds the revoke and give-card dialogs in code, binds
 * their text boxes to the card operations model, and acts on that model's bool results.
 * RefreshData must run first, because it captures the parent model from DataContext and every
 * click handler reads that field. On success the handlers write the new card state onto the
 * member, close the dialog, play the save animation and reload the card list. Giving a card to a
 * new member can also move navigation to a follow-up screen. Printing renders the member onto a
 * card layout window and sends it to the configured printer.
 */
using Apollo.Behaviours;
using Apollo.Helpers;
using Apollo.PrintLayouts;
using Apollo.User_Controls;
using LocalizationService;
using System;
using System.Globalization;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public partial class MemberCardOperationsSection
    {
        #region Private Fields

        private MemberPageModel _parentModel;

        #endregion Private Fields

        #region Public Constructors

        public MemberCardOperationsSection()
        {
            InitializeComponent();
        }

        #endregion Public Constructors

        #region Public Methods

        public void RefreshData()
        {
            // The DataContext must be a MemberPageModel or the cast throws; InitModel then reloads
            // the card list and the printer button visibility.
            _parentModel = (MemberPageModel)DataContext;
            _parentModel.MemberCardOperationsModel.InitModel();
        }

        #endregion Public Methods

        #region Private Methods

        private void OnCancelCardNumberClick(object sender, RoutedEventArgs e)
        {
            // Clears any description left from an earlier dialog, so each revoke starts empty.
            _parentModel.MemberCardOperationsModel.Description = string.Empty;
            // The panel's DataContext is the card operations model, so the plain Description paths
            // in both bindings below resolve against it rather than the page model.
            StackPanel stackPanel = new StackPanel { Margin = new Thickness(0), DataContext = _parentModel.MemberCardOperationsModel };

            MaterialBox materialBoxDescription = new MaterialBox
            {
                Header = Globalization.Translate("Description")
            };
            materialBoxDescription.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Description"));

            stackPanel.Children.Add(materialBoxDescription);

            // MaxLength 250 matches the MaxLength attribute on Description, so typed text cannot
            // exceed what the model allows.
            AutoSelectTextBox textBoxDescription = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
                AcceptsReturn = true,
                Height = 68,
                MaxLength = 250
            };

            materialBoxDescription.Content = textBoxDescription;
            // PropertyChanged updates push each keystroke to the model, so Description is current
            // when the revoke button runs even if focus never leaves the box.
            textBoxDescription.SetBinding(TextBox.TextProperty, new Binding("Description") { Mode = BindingMode.TwoWay, ConverterCulture = CultureInfo.CurrentCulture, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            AlertManager.ShowAlert(235, Globalization.Translate("RevokingCard"), stackPanel, new[]
            {
                new AlertAction(Globalization.Translate("Close"), p =>
                {
                }),
                new AlertAction(Globalization.Translate("RevokeCardNumber"),  async p =>
                {
                    // p.Close is reached only on success, so after a failed revoke this handler
                    // leaves the dialog open for the user to retry or close.
                    if (await _parentModel.MemberCardOperationsModel.RevokeCardNumber())
                    {
                        // The card number is cleared locally only after the server accepted the
                        // revocation, and AcceptChanges follows the assignment so it covers the
                        // cleared value.
                        _parentModel.Member.CardNumber = null;
                        _parentModel.Member.AcceptChanges();
                        p.Close();
                       App.GetMainWindow().ShowSaveSuccessAnimation();
                        await _parentModel.MemberCardOperationsModel.InitModel();
                    }
                }, false)
            }, 500);
        }

        private void OnNewCardNumberClick(object sender, RoutedEventArgs e)
        {
            // The empty string fails the Required attribute, so submitting without typing hits the
            // validation alert in AddNewCardNumber instead of calling the server.
            _parentModel.MemberCardOperationsModel.NewCardNumber = "";

            StackPanel stackPanel = new StackPanel { Margin = new Thickness(0), DataContext = _parentModel.MemberCardOperationsModel };

            MaterialBox materialBoxCardNumber = new MaterialBox
            {
                Header = Globalization.Translate("CardNumber")
            };
            materialBoxCardNumber.SetBinding(MaterialBox.SelectedValueProperty, new Binding("NewCardNumber"));

            stackPanel.Children.Add(materialBoxCardNumber);

            AutoSelectTextBox textBoxCardNumber = new AutoSelectTextBox
            {
                AutoSelectBehavior = AutoSelectBehavior.OnFocus,
                MaxLength = 16,
            };

            // The positive-integer filter restricts typed input, and MaxLength 16 mirrors the
            // model's limit on NewCardNumber.
            TextBoxFilters.SetIsPositiveIntegerFilter(textBoxCardNumber, true);

            materialBoxCardNumber.Content = textBoxCardNumber;
            textBoxCardNumber.SetBinding(TextBox.TextProperty, new Binding("NewCardNumber") { Mode = BindingMode.TwoWay, ConverterCulture = CultureInfo.CurrentCulture, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            AlertManager.ShowAlert(236, Globalization.Translate("GiveCard"), stackPanel, new[]
            {
                new AlertAction(Globalization.Translate("Close"), p =>
                {
                }),
                new AlertAction(Globalization.Translate("GiveCard"),  async p =>
                {
                    if (await _parentModel.MemberCardOperationsModel.AddNewCardNumber())
                    {
                        _parentModel.Member.CardNumber = _parentModel.MemberCardOperationsModel.NewCardNumber;
                        _parentModel.Member.AcceptChanges();
                        p.Close();
                       App.GetMainWindow().ShowSaveSuccessAnimation();
                        await _parentModel.MemberCardOperationsModel.InitModel();

                        // Only a new member moves on. The mall setting is cast to a nullable enum,
                        // so null or any value other than Campaign and NewReceipt leaves
                        // navigation where it is; for example, Campaign selects the campaign
                        // status item.
                        if (_parentModel.MemberSheetModel.IsNewMember)
                            switch ((Models.WhichScreenWillBeDisplayedAfterRegistration?)State.CurrentMallInfo.WhichScreenWillBeDisplayedAfterRegistration)
                            {
                                case Models.WhichScreenWillBeDisplayedAfterRegistration.Campaign:
                                    SetNavigation(_parentModel.MemberSheetModel.CampaignStatusNavigationItem);
                                    break;

                                case Models.WhichScreenWillBeDisplayedAfterRegistration.NewReceipt:
                                    SetNavigation(_parentModel.MemberSheetModel.NewReceiptsNavigationItem);
                                    break;
                            }
                    }
                }, false)
            }, 500);
        }
        private void SetNavigation(TreeViewItem treeViewItem)
        {
            _parentModel.MemberSheetModel.SetNavigation(treeViewItem);
        }
        private void OnPrintTheCardClick(object sender, RoutedEventArgs e)
        {
            // The printer name is read again on every click, retries included; an empty name
            // returns before any layout window is created.
            var printerName = RegistryHelper.ReadValue(@"QUANODOR.Apollo\DefaultCardPrinter", "Name")?.ToString();
            if (string.IsNullOrEmpty(printerName))
            {
                return;
            }

            CardLayout win = new CardLayout(new CardLayoutObject(_parentModel.Member));
            try
            {
                // The layout window is shown before it is sent to the printer, and the finally
                // block closes it whether printing succeeded or threw.
                win.Show();
                PrinterHelper.SendPrinter(win, printerName, PageOrientation.Landscape);
            }
            catch (Exception)
            {
                // The retry action runs after finally has closed the window, so a reprint builds a
                // new layout.
                AlertManager.ShowAlert(0, Globalization.Translate("Error"), Globalization.Translate("PrintingError") ?? "",
                    Globalization.Translate("Cancel"), Globalization.Translate("TryReprinting"),
                    n => { }, p => OnPrintTheCardClick(sender, e));
            }
            finally
            {
                win.Close();
            }
        }

        #endregion Private Methods
    }
}
