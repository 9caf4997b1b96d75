/*
 * Shows a campaign's participation codes and opens the dialogs that add, list or generate them.
 * RefreshData takes the CampaignPageModel from DataContext, caches it, and replaces its
 * CampaignCodes collection with the server's list. The button handlers all read the cached model,
 * so RefreshData has to run before any button is clicked. The dynamic-code dialog is built in code
 * from two text boxes, and its input is checked before any request is sent.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.User_Controls;
using Models;

namespace Apollo.Windows.Main.Screens.Campaign.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for ParticipationCodesSection.xaml
    /// </summary>
    public partial class ParticipationCodesSection : Sheet
    {
        /// <summary>
        /// Assigned only in RefreshData; every click handler dereferences it.
        /// </summary>
        private CampaignPageModel _parentModel;

        public ParticipationCodesSection()
        {
            InitializeComponent();
        }

        public async void RefreshData()
        {
            // The cast throws if DataContext is of another type; a null DataContext fails on the
            // next line.
            _parentModel = (CampaignPageModel)DataContext;

            // Clearing first makes the list show empty while the request runs, and it stays empty
            // if the request fails.
            _parentModel.CampaignCodes = new ObservableCollection<CampaignCodeView>();

            var result = await ApolloServiceProxy.CampaignCode.GetList(_parentModel.Campaign.Id);

            if (result.IsSuccessStatusCode)
            {
                _parentModel.CampaignCodes = new ObservableCollection<CampaignCodeView>(result.Result);
            }
        }

        private void ButtonNew_OnClick(object sender, RoutedEventArgs e)
        {
            // The callback reloads the list after codes are added, so new codes appear without
            // calling RefreshData again.
            CampaignPageModel.AddCampaignCodes(_parentModel.Campaign, async () =>
            {
                var result = await Function.Waiter(async () =>
                {
                    return await ApolloServiceProxy.CampaignCode.GetList(_parentModel.Campaign.Id);
                }, CampaignCodesListView);

                if (result.IsSuccessStatusCode)
                {
                    _parentModel.CampaignCodes = new ObservableCollection<CampaignCodeView>(result.Result);
                }
            });
        }

        private void ButtonUnusedList_OnClick(object sender, RoutedEventArgs e)
        {
            CampaignPageModel.GetUnusedCampaignCodes(_parentModel.Campaign);
        }

        private void ButtonNotGivenList_OnClick(object sender, RoutedEventArgs e)
        {
            // Differs from the unused-list handler only by passing true as the second argument.
            CampaignPageModel.GetUnusedCampaignCodes(_parentModel.Campaign, true);
        }

        private void GenerateDynamicCode_OnClick(object sender, RoutedEventArgs e)
        {
            var stackPanel = new StackPanel();

            var eMailBox = new MaterialBox
                {Header = LocalizationService.Globalization.Translate("RecipientEMails")};
            // The recipient list starts as the current user's e-mail; the creation count starts at
            // 100.
            var txtRecipientEMails = new TextBox() {Height = 68, Text = State.CurrentUserTokenInfo.Email};
            eMailBox.Content = txtRecipientEMails;
            stackPanel.Children.Add(eMailBox);

            var numberBox = new MaterialBox()
                {Header = LocalizationService.Globalization.Translate("NumberOfCreations")};
            var txtNumberOfCreations = new TextBox() {Text = "100"};
            numberBox.Content = txtNumberOfCreations;
            stackPanel.Children.Add(numberBox);

            // Has no body, so cancelling adds nothing beyond what AlertManager does for the button
            // itself.
            void CancelAction(AlertControl a)
            {
            }

            // The second button, GenerateAndSend, maps to this action; it does the generation work.
            async void GenerateAndSendAction(AlertControl a)
            {
                // The checks run in order (blank text, e-mail format, number), and each failure
                // shows an alert and returns before any request is made.
                if (string.IsNullOrWhiteSpace(txtRecipientEMails.Text))
                {
                    AlertManager.ShowAlert(170, LocalizationService.Globalization.Translate("Error"),
                        LocalizationService.Globalization.Translate("MissingOrIncorrectData"),
                        LocalizationService.Globalization.Translate("Close"), s => { });
                    return;
                }

                string emailValidatorError =
                    RecipientEMailsValidator.ValidateEMails(txtRecipientEMails.Text);

                // The validator returns error text, with null or empty meaning valid; that text is
                // shown below two line breaks.
                if (!string.IsNullOrEmpty(emailValidatorError))
                {
                    AlertManager.ShowAlert(0,
                        LocalizationService.Globalization.Translate("EMailValidationError"),
                        LocalizationService.Globalization.Translate("CheckMailAddresses") + Environment.NewLine +
                        Environment.NewLine + emailValidatorError, LocalizationService.Globalization.Translate("Close"),
                        s => { });
                    return;
                }

                int numberOfCreations;
                // TryParse accepts zero and negatives, so "-5" passes and is sent as -5, while
                // "abc" or "1.5" fails.
                if (!int.TryParse(txtNumberOfCreations.Text, out numberOfCreations))
                {
                    AlertManager.ShowAlert(170, LocalizationService.Globalization.Translate("Error"),
                        LocalizationService.Globalization.Translate("MissingOrIncorrectData"),
                        LocalizationService.Globalization.Translate("Close"), s => { });
                    return;
                }

                try
                {
                    var result = await ApolloServiceProxy.CampaignCode.Generate(_parentModel.Campaign.Id,
                        txtRecipientEMails.Text, numberOfCreations);
                    // Only 202 Accepted counts as success; for example, 200 OK still goes to the
                    // error branch.
                    if (result.StatusCode == HttpStatusCode.Accepted)
                    {
                        AlertManager.ShowAlert(119, LocalizationService.Globalization.Translate("Information"),
                            LocalizationService.Globalization.Translate("ActionWasTaken"),
                            LocalizationService.Globalization.Translate("Close"), p => { });
                    }
                    else
                    {
                        AlertManager.ShowAlert(0, LocalizationService.Globalization.Translate("Error"),
                            LocalizationService.Globalization.Translate("UnableToProcess") ?? "",
                            LocalizationService.Globalization.Translate("Close"), s => { });
                    }
                }
                finally
                {
                    // Runs after success, after an error status, and when Generate throws; a
                    // thrown exception still leaves this async void method afterwards.
                    App.GetMainWindow().HideLoading();
                }
            }

            // The text boxes are read only when the action runs, so the values checked are
            // whatever the user typed before pressing the button.
            AlertManager.ShowAlert(292, LocalizationService.Globalization.Translate("GenerateDynamicCode"),
                stackPanel, LocalizationService.Globalization.Translate("Cancel"),
                LocalizationService.Globalization.Translate("GenerateAndSend"), CancelAction, GenerateAndSendAction, true, true);
        }
    }
}
