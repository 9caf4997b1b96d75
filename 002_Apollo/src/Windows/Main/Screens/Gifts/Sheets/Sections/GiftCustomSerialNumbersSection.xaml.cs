/*
 * Code-behind for a gift sheet section that handles three button actions on custom serial numbers.
 * Each handler reads the GiftPageModel from the DataContext by a direct cast, so the DataContext
 * must be a GiftPageModel when any button is clicked. Adding starts the model's add flow and
 * reloads the serial number count when that flow completes. Sending by mail collects recipient
 * addresses in an alert, checks them and calls the service. Deleting asks for confirmation,
 * removes the gift's unused serial numbers on the server and reloads the count.
 */
using System;
using System.Net;
using System.Windows;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using ApolloServiceProxy;
using Apollo.User_Controls;
using Models;
using LocalizationService;
using Apollo.Helpers;

namespace Apollo.Windows.Main.Screens.Gifts.Sheets.Sections
{
	public partial class GiftCustomSerialNumbersSection : NavigationBases.Sheet
	{
		public GiftCustomSerialNumbersSection()
		{
			InitializeComponent();
		}
		
		void ButtonNew_OnClick(object sender, RoutedEventArgs e)
		{
			var model = (GiftPageModel)DataContext;
			// The callback reloads the count so the section shows the new numbers once adding
			// finishes.
			GiftPageModel.AddCustomSerialNumbers(model.Gift, async () => 
				{
					await model.GetSerialNumbersCount();
				});
		}

		void ButtonSendToMail_OnClick(object sender, RoutedEventArgs e)
		{
			var model = (GiftPageModel)DataContext;
			var stackRecipient = new System.Windows.Controls.StackPanel();
			// Declared outside the initializer and assigned inside it, so the send callback can
			// read what the user typed after the alert is shown.
			System.Windows.Controls.TextBox txtRecipientEMails;
			// The text box starts with the signed-in user's e-mail, so sending to oneself needs no
			// typing.
			var matRecipientEMails = new MaterialBox()
			{
				Header = Globalization.Translate("RecipientEMails"),
				Content = txtRecipientEMails = new System.Windows.Controls.TextBox()
				{
					Height = 68,
					Text = State.CurrentUserTokenInfo.Email
				}
			};
									
			stackRecipient.Children.Add(matRecipientEMails);
			// The first callback does nothing; the second runs the checks and then the send
			// request.
			AlertManager.ShowAlert(260, Globalization.Translate("CustomSerialNumbers"), stackRecipient, Globalization.Translate("Cancel"), Globalization.Translate("Send"), async a =>
			{
				return;
			}, async a =>
			{
				// Blank or whitespace-only input is stopped before validation with a generic
				// missing-data alert.
				if (string.IsNullOrWhiteSpace(txtRecipientEMails.Text))
				{
					AlertManager.ShowAlert(170, Globalization.Translate("Error"), Globalization.Translate("MissingOrIncorrectData"), Globalization.Translate("Close"), s =>
					{
						return;
					});
					return;
				}

				// The validator returns an empty string when the addresses pass; otherwise its
				// text is shown beneath the translated hint.
				var eMailValidationResult = RecipientEMailsValidator.ValidateEMails(txtRecipientEMails.Text);
				if (!string.IsNullOrEmpty(eMailValidationResult))
				{
					AlertManager.ShowAlert(code:0, headerText:Globalization.Translate("EMailValidationError"), details:Globalization.Translate("CheckMailAddresses") + Environment.NewLine + Environment.NewLine + eMailValidationResult, actionName:Globalization.Translate("Close"), action:s =>
					{
						return;
					});
					return;
				}

				var result = await ApolloServiceProxy.GiftCustomSerialNumber.SendMail(model.Gift.Id, txtRecipientEMails.Text);

				// Accepted means the mail request was taken, AlreadyReported means one is already
				// in progress, and any other status is shown as an error.
				if (result.StatusCode == HttpStatusCode.Accepted)
				{
					AlertManager.ShowAlert(code: 119, headerText: Globalization.Translate("Information"), details: Globalization.Translate("ActionWasTaken"), actionName: Globalization.Translate("Close"), p => {});
				}
				else if (result.StatusCode == HttpStatusCode.AlreadyReported)
				{
					AlertManager.ShowAlert(code: 119, headerText: Globalization.Translate("Information"), details: Globalization.Translate("ProgressAlreadyExists"), actionName: Globalization.Translate("Close"), p => {});
				}
				else
				{
					AlertManager.ShowAlert(code:0, headerText:Globalization.Translate("Error"), details:Globalization.Translate("UnableToProcess") + " " + Globalization.Translate("CheckMailAddresses"), actionName:Globalization.Translate("Close"), action:p =>
					{
						return;
					});
				}
			});
		}
		
		void DeleteUnusedSerialNumber_OnClick(object sender, RoutedEventArgs e)
		{
			var model = (GiftPageModel)DataContext;

			// The first callback performs the deletion, while the positiveAction callback only
			// closes the alert.
			AlertManager.ShowAlert(176, Globalization.Translate("Warning"), Globalization.Translate("AreYouSureDelete"), Globalization.Translate("Delete"), Globalization.Translate("Cancel"),
				async _ =>
				{
					var _result = await ApolloServiceProxy.GiftCustomSerialNumber.DeleteUnUsedCustomSerialNumber(model.Gift.Id);

					if (_result.HasError)
					{
						AlertManager.ShowAlert(details: Globalization.Translate("AnErrorOccurred") + "," + Globalization.Translate("TryAgainLater"), headerText: Globalization.Translate("Warning"), code: -1, actionName: Globalization.Translate("Ok"), action:(a) => { a.Close(); });
					}

					// Runs after either outcome of the delete, so the displayed count is reloaded
					// even when an error alert was shown.
					await model.GetSerialNumbersCount();
				}, positiveAction: async c => { c.Close(); });
		}
	}
}
