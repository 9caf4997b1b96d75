/*
 * Manages the list of survey waiting images in the mall settings screen by calling the
 * survey-waiting-image service and keeping the parent model's collection in step with it.
 * RefreshData reads the MallSettingsModel from DataContext and reloads the whole list. The delete
 * handler removes one item locally once the server confirms. The add handler shows a dialog with
 * an image picker, creates the record on Save, and then reloads through RefreshData. The delete
 * handler uses the model cached by RefreshData, so RefreshData must have run before any delete.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Apollo.Observables;
using Apollo.User_Controls;
using LocalizationService;
using Microsoft.Win32;
using Models;
using Newtonsoft.Json.Linq;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using RoutedEventArgs = System.Windows.RoutedEventArgs;
using StackPanel = System.Windows.Controls.StackPanel;
using TextBlock = System.Windows.Controls.TextBlock;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    public partial class SurveySettingsSection {
        /// <summary>
        /// Set only in RefreshData; the delete handler reads it without reassigning it.
        /// </summary>
        private MallSettingsModel _parentModel;
        public SurveySettingsSection() {
            InitializeComponent();
        }

        /// <summary>
        /// The collection is replaced with an empty one before the await, so the list shows empty
        /// while loading. If the request fails it stays empty.
        /// </summary>
        public async void RefreshData() {
            _parentModel = (MallSettingsModel)DataContext;
            _parentModel.SurveyWaitingImages = new ObservableCollection<SurveyWaitingImage>();
            var list = await ApolloServiceProxy.SurveyWaitingImage.GetList();
            if (list.IsSuccessStatusCode) {
                // A new collection is assigned instead of filling the old one, so bindings see a
                // property change rather than per-item adds.
                _parentModel.SurveyWaitingImages = new ObservableCollection<SurveyWaitingImage>(list.Result);
            }
        }

        private async void DeleteWaitingImageButton_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            var btn = (TextBlock)sender;
            if (btn == null) {
                return;
            }

            // Each delete control's Tag must hold the image's Guid.
            var id = (Guid)btn.Tag;
            if ((await ApolloServiceProxy.SurveyWaitingImage.Delete(id)).IsSuccessStatusCode) {
                // After a successful delete only the matching local item is removed; the list is
                // not reloaded.
                _parentModel.SurveyWaitingImages.Remove(_parentModel.SurveyWaitingImages.First(x => x.Id == id));
            } else {
                AlertManager.ShowAlert(-1,
                    Globalization.Translate("Error"),
                    Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("UnableToProcess"),
                    Globalization.Translate("Ok"), p => { });
            }
        }

        private void AddNewWaitingImageButton_OnClick(object sender, RoutedEventArgs e) {
            // The dialog edits this fresh model; it is sent to the service only on Save.
            var model = new SurveyWaitingImage();
            var view = new StackPanel {
                Margin = new System.Windows.Thickness(0),
                DataContext = model
            };
            var materialBox = new MaterialBox {
                Header = Globalization.Translate("Image")
            };
            // Binds to VisualId on the model through the StackPanel's DataContext.
            materialBox.SetBinding(MaterialBox.SelectedValueProperty, new System.Windows.Data.Binding("VisualId"));
            view.Children.Add(materialBox);


            var visualPicker = new ImageSelector();
            materialBox.Content = visualPicker;

            AlertManager.ShowAlert(255, Globalization.Translate("Add") ?? "", view, new[] {
                new AlertAction(Globalization.Translate("Close"),
                    p => {
                    }, true),
                new AlertAction(Globalization.Translate("Save"),
                    async p => {
                        // Save with no image picked just closes the dialog, and nothing is
                        // created.
                        if (visualPicker.VisualId.HasValue) {
                            // The picker's value is copied onto the model explicitly before the
                            // create call.
                            model.VisualId = visualPicker.VisualId.Value;
                            var result = await ApolloServiceProxy.SurveyWaitingImage.Create(model);
                            if (result.IsSuccessStatusCode) {
                                // After a successful create the full list is reloaded rather than
                                // the new item being appended.
                                RefreshData();
                                p.Close();
                            } else {
                                AlertManager.ShowAlert(-1,
                                    Globalization.Translate("Error"),
                                    Globalization.Translate("AnErrorOccurred") + " " + Globalization.Translate("UnableToProcess"),
                                    Globalization.Translate("Ok"), k => { });
                                // On failure the error alert is shown and the add dialog is still
                                // closed, so the entered data is lost.
                                p.Close();
                            }
                        } else {
                            p.Close();
                        }
                    })
            });
        }
    }
}
