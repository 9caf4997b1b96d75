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
		
		/// <summary>
		/// Counts are refreshed in the completion callback so the sheet shows the new total only
		/// after serial numbers have been added.
		/// </summary>
		void ButtonNew_OnClick(object sender, RoutedEventArgs e)
		{
			var model = (GiftPageModel)DataContext;
			GiftPageModel.AddCustomSerialNumbers(model.Gift, async () => 
				{
					await model.GetSerialNumbersCount();
				});
		}

		/// <summary>
		/// Builds the recipient dialog in code and prefills it with the signed-in user's email, so
		/// sending to oneself needs no typing.
		/// </summary>
		void ButtonSendToMail_OnClick(object sender, RoutedEventArgs e)
		{
			var model = (GiftPageModel)DataContext;
			var stackRecipient = new System.Windows.Controls.StackPanel();
			// Declared outside the initializer so the Send callback can read the text the user
			// typed.
			System.Windows.Controls.TextBox txtRecipientEMails;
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
			AlertManager.ShowAlert(260, Globalization.Translate("CustomSerialNumbers"), stackRecipient, Globalization.Translate("Cancel"), Globalization.Translate("Send"), a =>
			{
				return;
			}, async a =>
			{
				// Blank input is rejected before validation so an empty list never reaches the
				// service.
				if (string.IsNullOrWhiteSpace(txtRecipientEMails.Text))
				{
					AlertManager.ShowAlert(170, Globalization.Translate("Error"), Globalization.Translate("MissingOrIncorrectData"), Globalization.Translate("Close"), s =>
					{
						return;
					});
					return;
				}

				// A non-empty result holds the validator's message and is appended to the error
				// alert; an empty or null result means every address passed.
				var eMailValidationResult = RecipientEMailsValidator.ValidateEMails(txtRecipientEMails.Text);
				if (!string.IsNullOrEmpty(eMailValidationResult))
				{
					AlertManager.ShowAlert(height:0, title:Globalization.Translate("EMailValidationError"), content:Globalization.Translate("CheckMailAddresses") + Environment.NewLine + Environment.NewLine + eMailValidationResult, left:Globalization.Translate("Close"), leftAction:s =>
					{
						return;
					});
					return;
				}

				var result = await ApolloServiceProxy.GiftCustomSerialNumber.SendMail(model.Gift.Id, txtRecipientEMails.Text);

				// Accepted means the mail job was queued; AlreadyReported means one is already in
				// progress, so both are informational rather than errors.
				if (result.StatusCode == HttpStatusCode.Accepted)
				{
					AlertManager.ShowAlert(height: 119, title: Globalization.Translate("Information"), content: Globalization.Translate("ActionWasTaken"), left: Globalization.Translate("Close"), p => {});
				}
				else if (result.StatusCode == HttpStatusCode.AlreadyReported)
				{
					AlertManager.ShowAlert(height: 119, title: Globalization.Translate("Information"), content: Globalization.Translate("ProgressAlreadyExists"), left: Globalization.Translate("Close"), p => {});
				}
				else
				{
					AlertManager.ShowAlert(height:0, title:Globalization.Translate("Error"), content:Globalization.Translate("UnableToProcess") + " " + Globalization.Translate("CheckMailAddresses"), left:Globalization.Translate("Close"), leftAction:p =>
					{
						return;
					});
				}
			});
		}
		
		/// <summary>
		/// Deletes only unused serial numbers for this gift after confirmation.
		/// </summary>
		void DeleteUnusedSerialNumber_OnClick(object sender, RoutedEventArgs e)
		{
			var model = (GiftPageModel)DataContext;

			AlertManager.ShowAlert(176, Globalization.Translate("Warning"), Globalization.Translate("AreYouSureDelete"), Globalization.Translate("Delete"), Globalization.Translate("Cancel"),
				async _ =>
				{
					var _result = await GiftCustomSerialNumber.DeleteUnUsedCustomSerialNumber(model.Gift.Id);

					if (_result.HasError)
					{
						AlertManager.ShowAlert(content: Globalization.Translate("AnErrorOccurred") + "," + Globalization.Translate("TryAgainLater"), title: Globalization.Translate("Warning"), height: -1, left: Globalization.Translate("Ok"), leftAction:(a) => { a.Close(); });
					}

					// Runs even when the delete failed, so the count always reflects what the
					// server now holds.
					await model.GetSerialNumbersCount();
				}, cancelAction: c => { c.Close(); });
		}
	}
}
