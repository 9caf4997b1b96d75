/*
 * Shows the terminal list as a fixed sheet that cannot be closed. It is backed by a
 * TroyTerminalOperationsModel that is created and loaded on the dispatcher after the constructor
 * returns. That queued work also adds toolbar actions: Excel import, Excel export sent by email,
 * and delete-all for Administrator and Super users. The row delete button confirms, then deletes
 * through the service and removes the row locally. The save entry point opens a form for a new
 * terminal, which is added through the model before the list is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Apollo.Helpers;
using Apollo.NavigationBases;
using Apollo.User_Controls;
using LocalizationService;
using Models;
using RavenClientProxy;

namespace Apollo.Windows.Main.Screens.Troy.Sheets
{
	/// <summary>
	/// Interaction logic for TroyTerminalListSheet.xaml
	/// </summary>
	public partial class TroyTerminalListSheet : Sheet, ISavable
	{
		/// <summary>
		/// Stays null until the queued dispatcher work runs, so handlers that use it assume that
		/// work has finished.
		/// </summary>
		private TroyTerminalOperationsModel _model;

		public TroyTerminalListSheet()
		{
			SheetName = Globalization.Translate(nameof(PublicBase.List)).ToUpper();
			SheetId = Constants.TroyTerminalListTabIdentifier;
			IsClosable = false;

			// WPF Dispatcher says: "Do async tasks on ContentRendered event because WPF isn't ready to do property bindings."
			Dispatcher.BeginInvoke(new Action(async () =>
			{
				// The queued work runs after InitializeComponent, and the DataContext is set only
				// here, so bindings see the model from this point on.
				if (_model is null)
				{
					_model = new TroyTerminalOperationsModel();
					DataContext = _model;
					await Function.Waiter(_model.InitModel, Container);
				}

				// The importer is given a callback that reloads the list from the service.
				ExtraActions.Add(new ExtraAction
				{
					IconText = "\uF257",
					ActionName = Globalization.Translate(nameof(PublicBase.ExcelImport)),
					ClickCommand = new RelayCommand<object>(async (o) =>
					{
						new ExcelImporterHelper<TroyTerminal>(null, async () =>
						{
							await _model.InitModel();
						});
					})
				});

				ExtraActions.Add(new ExtraAction
				{
					IconText = "\uF258",
					ActionName = Globalization.Translate(nameof(PublicBase.ExportToExcel)),
					ClickCommand = new RelayCommand<object>((o) =>
					{
						// The dialog edits this User's Email, prefilled with the current user's
						// address, and Send reads model.Email back after editing.
						var model = new User { Email = State.CurrentUserTokenInfo.Email };

						var customModelContentItems = new[]
						{
							new CustomModelContentItem(nameof(model.Email), CustomModelContentItemType.TextBox),
						};

						var content = CustomModalContentFactory<User>.Create(model, customModelContentItems);

						AlertManager.ShowAlert(268, Globalization.Translate(nameof(PublicBase.ExportToExcel)), content,
								Globalization.Translate(nameof(PublicBase.Cancel)),
								Globalization.Translate(nameof(PublicBase.Send)),
								_ => { },
								async _ =>
								{
									var email = model.Email;
									var resultMsg = Globalization.Translate(nameof(PublicBase.AnErrorOccurred));
									var result = await ApolloServiceProxy.TroyTerminal.GetExcel(email);
									// The message stays at the generic error text unless the
									// export request returns a success status.
									if (result.IsSuccessStatusCode)
										resultMsg = Globalization.Translate(nameof(PublicBase.ActionWasTaken));
									AlertManager.ShowAlert(174, Globalization.Translate(nameof(PublicBase.Message)), resultMsg,
											Globalization.Translate(nameof(PublicBase.Ok)),
											_ => { },
											true);
								},
								autoCloseAfterNegativeAction: true, autoCloseAfterPositiveAction: true);
					})
				});
				// Delete-all is offered only to Administrator and Super levels.
				if (State.CurrentUserTokenInfo.Level == UserLevel.Administrator || State.CurrentUserTokenInfo.Level == UserLevel.Super)
				{
					ExtraActions.Add(new ExtraAction
					{
						IconText = "\uF2DD",
						ActionName = Globalization.Translate(nameof(PublicBase.DeleteAll)),
						ClickCommand = new RelayCommand<object>((o) =>
						{
							AlertManager.ShowAlert(268, Globalization.Translate(nameof(PublicBase.DeleteAll)),
								Globalization.Translate(nameof(PublicBase.AreYouSureDelete)),
								Globalization.Translate(nameof(PublicBase.Cancel)),
								Globalization.Translate(nameof(PublicBase.Yes)),
								_ => { },
								async _ =>
								{
									var toast = ToastNotifyManager.ShowToastWarningNotify(
											Globalization.Translate(nameof(PublicBase.ProcessingInProgress)));
									var result = await ApolloServiceProxy.TroyTerminal.DeleteAll();
									// The progress toast is closed once the request returns,
									// whatever the result.
									toast.Close(true);
									// On success the whole list is reloaded from the service, and
									// the reload is not awaited.
									if (result.IsSuccessStatusCode)
										_model.InitModel();
									else
										AlertManager.ShowAlert(174, Globalization.Translate(nameof(PublicBase.Message)),
												Globalization.Translate(nameof(PublicBase.AnErrorOccurred)),
												Globalization.Translate(nameof(PublicBase.Ok)),
												_ => { },
												true);
								},
								true, true);
						})
					});
				}
			}));
			InitializeComponent();
		}

		#region Events

		/// <summary>
		/// Deletes the row whose id is in the button's CommandParameter. A null parameter, an id of
		/// 0, or an id not in the loaded list ends the handler silently. A non-null parameter must
		/// be a boxed uint for the cast to work.
		/// </summary>
		private void OnDeletePosTerminalClick(object sender, RoutedEventArgs e)
		{
			if ((sender as Button)?.CommandParameter is null) return;
			uint id = (uint)(sender as Button)?.CommandParameter;

			if (id == 0) return;

			var posTerminal = _model.TroyTerminals?.FirstOrDefault(y => y.Id == id);

			if (posTerminal is null) return;
			// The confirmation shows the terminal and shop numbers. Its first action deletes and
			// its second closes the alert.
			AlertManager.ShowAlert(265, Globalization.Translate(nameof(PublicBase.AreYouSureDelete)),
					Globalization.Translate(nameof(PublicBase.TerminalNumber)) + ": " +
						posTerminal.TerminalNumber + "\n" +
					Globalization.Translate(nameof(PublicBase.ShopNumber)) + ": " + posTerminal.ShopNumber,
					Globalization.Translate(nameof(PublicBase.Delete)),
					Globalization.Translate(nameof(PublicBase.Close)),
					async (x) =>
					{
						// This calls the service proxy directly rather than the model's Delete,
						// wrapped in Waiter against Container.
						var result = await Function.Waiter(async () => await ApolloServiceProxy.TroyTerminal.Delete(id), Container);

						// On failure a warning is shown and the local list is left as it was.
						if (!result.IsSuccessStatusCode)
						{
							AlertManager.ShowAlert(-1,
									Globalization.Translate(nameof(PublicBase.Warning)),
									Globalization.Translate(nameof(PublicBase.AnErrorOccurred)) +
									" " + Globalization.Translate(nameof(PublicBase.TryAgainLater)),
									Globalization.Translate(nameof(PublicBase.Ok)),
									_ => { },
									autoCloseAfterAction: true);
							return;
						}

						// On success the row is removed locally instead of reloading.
						// NumberOfTotal is then set from the full list count, not the filtered
						// view.
						_model.TroyTerminals.Remove(posTerminal);
						_model.NumberOfTotal = _model.TroyTerminals.Count;
						App.GetMainWindow().ShowSaveSuccessAnimation();
					}, _ => { _.Close(); },
					true, true);
		}

		/// <summary>
		/// Opens a form bound to a fresh terminal stamped with the current time. Only shop and
		/// terminal numbers are checked for emptiness before the model is asked to add it.
		/// </summary>
		private void OnNewPosTerminalClick()
		{
			//Makes new object for new pos and passes it to modal content factory to fill the form
			var troyTerminal = new TroyTerminal()
			{
				DateTime = DateTime.Now,
			};
			// Length caps per field: shop number 50, terminal number 250, description 500, bank
			// 50.
			var customModelContentItems = new[]
			{
				new CustomModelContentItem(nameof(troyTerminal.ShopNumber), CustomModelContentItemType.TextBox, maxLength: 50),
				new CustomModelContentItem(nameof(troyTerminal.TerminalNumber), CustomModelContentItemType.TextBox, maxLength: 250),
				new CustomModelContentItem(nameof(troyTerminal.Description), CustomModelContentItemType.TextBox, maxLength: 500),
				new CustomModelContentItem(nameof(troyTerminal.Bank), CustomModelContentItemType.TextBox, maxLength: 50),
			};
			var content = CustomModalContentFactory<TroyTerminal>.Create(troyTerminal, customModelContentItems);

			AlertManager.ShowAlert(0, Globalization.Translate(nameof(PublicBase.NewPosTerminal)), content,
				new[]
				{
					new AlertAction(Globalization.Translate(nameof(PublicBase.Close)), _ => {}, true),
					new AlertAction(Globalization.Translate(nameof(PublicBase.AddPosTerminal)),
						async (p) =>
						{
							//Check null or empty fields
							if (string.IsNullOrEmpty(troyTerminal.ShopNumber) || string.IsNullOrEmpty(troyTerminal.TerminalNumber))
							{
								// An empty shop or terminal number shows this warning and returns,
								// leaving the form open for correction.
								AlertManager.ShowAlert(code: 151,
									headerText: Globalization.Translate(nameof(PublicBase.Warning)),
									details: Globalization.Translate(nameof(PublicBase.MissingOrIncorrectData)) + "\r\n" + Globalization.Translate(nameof(PublicBase.FieldValidError)),
									actionName: Globalization.Translate(nameof(PublicBase.Ok)),
									action: _ => { },
									autoCloseAfterAction: true);
								return;
							}

							// AddNewPosTerminal is true only on a success status. The form is
							// closed here only in that case, and then the list is reloaded.
							if (await Function.Waiter(async () => await _model.AddNewPosTerminal(troyTerminal), Container))
							{
								p.Close();
								App.GetMainWindow().ShowSaveSuccessAnimation();
								await Function.Waiter(() => _model.InitModel(), Container);
							}
						}, false)
				}, 500);
		}

		#endregion

		#region Implementations

		/// <summary>
		/// Always returns the add-new text; assignments are ignored.
		/// </summary>
		public string IconText { get => PublicBase.ActionButtonTextAddNew; set { } }
		/// <summary>
		/// For this sheet, the save action opens the new-terminal form.
		/// </summary>
		public void OnSaveClick()
		{
			OnNewPosTerminalClick();
		}

		#endregion

	}
}
