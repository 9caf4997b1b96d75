/*
 * Edits one catchment area on a sheet that can be saved. The public constructor builds the sheet
 * title from the translated catchment type and the area's name. It queues creation of the page
 * model and the listeners on the dispatcher. Save rejects an area that has validation errors, then
 * SaveInner awaits the page model's update behind a loading overlay. The listeners keep
 * IsDataDirty equal to the area's IsChanged flag and retitle the sheet when the name changes.
 * Changes to the selected-location lists stamp the area's UpdatedDateTime.
 */
using Apollo.Helpers;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using MessageBox = System.Windows.MessageBox;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    public partial class CatchmentDetailSection : NavigationBases.Sheet, NavigationBases.ISavable
    {
        public CatchmentDetailSection(ObservableCatchmentArea catchmentArea) : this(catchmentArea, $"{Globalization.Translate(catchmentArea.CatchmentType)}/{catchmentArea.Name}")
        {
        }

        private CatchmentDetailSection(ObservableCatchmentArea catchmentArea, string sheetName)
        {
            SheetName = sheetName;
            SheetId = catchmentArea.CatchmentType;
            InitializeComponent();
            
            // The page model is created only when this queued callback runs, so every handler that
            // dereferences _catchmentAreaPageModel must not fire before then.
            Dispatcher?.BeginInvoke(new Action(() =>
            {
                ViewModelInitializer(catchmentArea);
                SetEventListeners();
            }));
        }

        private CatchmentAreaPageModel _catchmentAreaPageModel;

        public string IconText
        {
            // The getter always returns the save action text, and the empty setter discards any
            // assigned value.
            get => PublicBase.ActionButtonTextSave;
            set { }
        }

        private void OnDblClickMoveToLeft(object sender, MouseButtonEventArgs e)
        {
            // A double-click hands the current right-hand selection to the move command, so
            // whatever rules that command applies also apply to double-clicks.
            _catchmentAreaPageModel.SelectedLocationsModel.MoveSelectedToLeft
                .Execute(_catchmentAreaPageModel.SelectedLocationsModel.SelectedRight);
        }

        private void OnDblClickMoveToRight(object sender, MouseButtonEventArgs e)
        {
            _catchmentAreaPageModel.SelectedLocationsModel.MoveSelectedToRight
                .Execute(_catchmentAreaPageModel.SelectedLocationsModel.SelectedLeft);
        }

        public void OnSaveClick()
        {
            Save();
        }

        /// <summary>
        /// A validation error shows a warning and returns before any update call, and successAction
        /// runs only when SaveInner reports true.
        /// </summary>
        private async void Save(Action successAction = null)
        {
            if (_catchmentAreaPageModel.CatchmentArea != null && _catchmentAreaPageModel.CatchmentArea.HasErrors)
            {
                AlertManager.ShowAlert(151, Globalization.Translate("Warning"),
                    Globalization.Translate("MissingOrIncorrectData") + "\r\n" + Globalization.Translate("FieldValidError"),
                    Globalization.Translate("Ok"), _ => {});
                
                return;
            }

            if (await SaveInner())
            {
                successAction?.Invoke();
            }
        }
        
        private async Task<bool> SaveInner()
        {
            App.GetMainWindow().ShowLoading();
            try
            {
                var result = await _catchmentAreaPageModel.OnUpdate();
                // A failed update shows an alert only if there are unsaved changes; otherwise it
                // returns false silently. The success animation plays only when OnUpdate returns
                // true.
                if (result == false && IsDataDirty)
                {
                    AlertManager.ShowAlert(-1, Globalization.Translate("Warning"),
                        Globalization.Translate("AnErrorOccurred") + " " +
                        Globalization.Translate("TryAgainLater"),
                        Globalization.Translate("Ok"), _ => { });

                    return false;
                }
                else if (result == false)
                {
                    return false;
                }

                App.GetMainWindow().ShowSaveSuccessAnimation();
                return true;
            }
            finally
            {
                // Running this in finally hides the overlay even when OnUpdate throws.
                App.GetMainWindow().HideLoading();
            }
        }

        public void SetEventListeners()
        {
            var catchmentManager = _catchmentAreaPageModel;
            var catchmentArea = catchmentManager.CatchmentArea;
            catchmentArea.PropertyChanged += (s, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(catchmentArea.IsChanged):
                        IsDataDirty = catchmentArea.IsChanged;
                        break;
                    case nameof(catchmentArea.Name):
                        // The title is rebuilt in the same format as the public constructor, so
                        // the translated type "District" and the name "North" give
                        // "District/North".
                        Dispatcher?.BeginInvoke(new Action(delegate { SheetName = Globalization.Translate(catchmentArea.CatchmentType) + "/" + catchmentArea.Name; }));
                        break;
                }
            };
        }

        public void ViewModelInitializer(ObservableCatchmentArea catchmentArea)
        {
            _catchmentAreaPageModel = new CatchmentAreaPageModel(catchmentArea);
            DataContext = _catchmentAreaPageModel;

            // Removing the handler before adding it means a repeated call on the same
            // SelectedLocationsModel instance leaves only one subscription.
            _catchmentAreaPageModel.SelectedLocationsModel.PropertyChanged -= OnSelectedLocationsModelOnPropertyChanged;
            _catchmentAreaPageModel.SelectedLocationsModel.PropertyChanged += OnSelectedLocationsModelOnPropertyChanged;
        }

        void OnSelectedLocationsModelOnPropertyChanged(object s, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of IsCollectionChanged to true stamps the local time, and a change
            // back to false leaves UpdatedDateTime as it was.
            if (e.PropertyName == nameof(_catchmentAreaPageModel.SelectedLocationsModel.IsCollectionChanged)
                && _catchmentAreaPageModel.SelectedLocationsModel.IsCollectionChanged)
                _catchmentAreaPageModel.CatchmentArea.UpdatedDateTime = DateTime.Now;
        }

        private void OnAutoCompleteLostFocus(object sender, RoutedEventArgs e)
        {
            AutoCompleteBox autoCompleteControl = (AutoCompleteBox)sender;

            var datasource = autoCompleteControl.ItemsSource as List<string>;

            if (string.IsNullOrEmpty(autoCompleteControl.Text))
            {
                // Empty text clears the selection and skips matching.
                autoCompleteControl.SelectedItem = null;
                return;
            }

            // This takes the first entry in ItemsSource order that starts with the typed text,
            // ignoring case under the current culture. If the typed text is "nor" and the list is
            // "North", "Northeast", the result is "North". When nothing matches, or ItemsSource is
            // not a List<string>, both the selection and the text are set to null.
            var matchedItem = datasource?.FirstOrDefault(x => x.StartsWith(autoCompleteControl.Text, true, System.Globalization.CultureInfo.CurrentCulture));

            autoCompleteControl.SelectedItem = matchedItem;
            autoCompleteControl.Text = matchedItem;
        }
    }
}
