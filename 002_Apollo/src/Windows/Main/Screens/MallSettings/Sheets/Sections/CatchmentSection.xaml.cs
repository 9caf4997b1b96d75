/*
 * Lists catchment areas in separate District and County collections and lets the user open, add or
 * delete them. CatchmentSectionPageModel holds the two collections, the selection, the open
 * command and the active tab name. CatchmentSection reads that model from the parent
 * MallSettingsModel in its DataContext. RefreshData has to run first, because it sets _model and
 * the command that the other handlers call. InitData refetches every area from the service and
 * splits the areas by type. OpenModal either opens an existing area as a detail sheet or shows an
 * add dialog. Both a successful add and a successful delete reload the lists through InitData.
 */
using Apollo.Helpers;
using Apollo.Observables;
using Apollo.User_Controls;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    /// <summary>
    /// Each collection and selection setter raises a change notification, so bound views refresh
    /// when a whole collection is replaced. OpenCatchmentModalCommand and SelectedTabName raise no
    /// notification.
    /// </summary>
    public class CatchmentSectionPageModel : Models.Observable
    {
        private ObservableCollection<ObservableCatchmentArea> _districtCatchments;
        private ObservableCollection<ObservableCatchmentArea> _countyCatchments;
        private ObservableCatchmentArea _selectedCatchment;

        public ObservableCollection<ObservableCatchmentArea> DistrictCatchments
        {
            get => _districtCatchments;
            set
            {
                _districtCatchments = value;
                OnPropertyChanged("DistrictCatchments");
            }
        }

        
        public ObservableCollection<ObservableCatchmentArea> CountyCatchments
        {
            get => _countyCatchments;
            set
            {
                _countyCatchments = value;
                OnPropertyChanged("CountyCatchments");
            }
        }

        public ObservableCatchmentArea SelectedCatchment
        {
            get => _selectedCatchment;
            set
            {
                _selectedCatchment = value;
                OnPropertyChanged("SelectedCatchment");
            }
        }

        public System.Windows.Input.ICommand OpenCatchmentModalCommand { get; set; }

        /// <summary>
        /// OpenModal compares this value with the translated text of "District", so it must hold
        /// the translated tab header.
        /// </summary>
        public string SelectedTabName { get; set; }
    }

    public partial class CatchmentSection : Apollo.NavigationBases.Sheet
    {
        MallSettingsModel _parentModel;
        CatchmentSectionPageModel _model;

        public CatchmentSection()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The parent model and its command are wired up before the data loads, and as an async
        /// void method this cannot be awaited by its caller.
        /// </summary>
        public async void RefreshData()
        {
            _parentModel = (MallSettingsModel)DataContext;
            _model = _parentModel.CatchmentSectionPageModel;
            _model.OpenCatchmentModalCommand = new RelayCommand<ObservableCatchmentArea>(OpenModal);
            _model.SelectedTabName = Globalization.Translate("District");

            await InitData();
        }

        private async Task InitData()
        {
            // Both lists are emptied first, so they show nothing while the request is pending and
            // stay empty if the request fails.
            _model.DistrictCatchments = new ObservableCollection<ObservableCatchmentArea>();
            _model.CountyCatchments = new ObservableCollection<ObservableCatchmentArea>();

            var result = await ApolloServiceProxy.CatchmentArea.GetList();
            if (result.IsSuccessStatusCode)
            {
                var catchmentList = result.Result.ToList();
                // The filter compares strings exactly against the enum names, so an area with any
                // other type string appears in neither list.
                _model.DistrictCatchments = new ObservableCollection<ObservableCatchmentArea>(catchmentList
                        .Where(x => x.CatchmentType == CatchmentType.District.ToString()).Select(x => new ObservableCatchmentArea(x)));

                _model.CountyCatchments = new ObservableCollection<ObservableCatchmentArea>(catchmentList
                        .Where(x => x.CatchmentType == CatchmentType.County.ToString()).Select(x => new ObservableCatchmentArea(x)));

                // The selection defaults to the first district, or to null when there are none.
                _model.SelectedCatchment = _model.DistrictCatchments.FirstOrDefault();
            }    
        }


        private void OpenModal(ObservableCatchmentArea model)
        {
            if (model != null)
            {
                // An existing area skips the dialog and becomes the active sheet of the current
                // screen. Nothing opens when there is no active screen.
                NavigationManager.GetActiveScreen()?.SetActiveSheet<CatchmentDetailSection>(new CatchmentDetailSection(model));
                return;
            }

            // Any tab whose translated name is not District is treated as County.
            var catchmentType = _model.SelectedTabName == Globalization.Translate("District") ? CatchmentType.District.ToString() : CatchmentType.County.ToString();
            // The default number is the count of the chosen type plus one, so three county areas
            // give the translated "CatchmentArea - 4". The number comes from the count and not
            // from the existing names.
            var countMap = new Dictionary<string, int>
            {
                {CatchmentType.District.ToString(), _model.DistrictCatchments.Count},
                {CatchmentType.County.ToString(), _model.CountyCatchments.Count}
            };
            
            model = new ObservableCatchmentArea(new Models.CatchmentArea
            {
                Name = $"{Globalization.Translate("CatchmentArea")} - {countMap[catchmentType] + 1}",
                CatchmentType = catchmentType,
            });
            // The panel's DataContext is the new model, so both Name bindings resolve to it. The
            // text box pushes each keystroke to the model, so Save sees the current text.
            var contentPanel = new StackPanel() { Margin = new Thickness(0), DataContext = model };
            var nameBox = new MaterialBox
            {
                Header = Globalization.Translate("Name")
            };
            nameBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Name"));
            contentPanel.Children.Add(nameBox);

            var nameTextBox = new Xceed.Wpf.Toolkit.AutoSelectTextBox
                { AutoSelectBehavior = Xceed.Wpf.Toolkit.AutoSelectBehavior.OnFocus};
            nameBox.Content = nameTextBox;
            nameTextBox.SetBinding(TextBox.TextProperty,
                new Binding("Name") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            // Save closes the dialog itself only after a successful create and reload, so a
            // validation or server failure leaves the dialog open for another try.
            AlertManager.ShowAlert(272,
                             $"{Globalization.Translate("Add")} > {Globalization.Translate(model.CatchmentType)}",
                             contentPanel,
                             new[]
                             {
                                 new AlertAction(Globalization.Translate("Close"), p => { }, true),
                                 new AlertAction(Globalization.Translate("Save"), async p =>
                                 {
                                     // CatchmentType is always set by the ternary above, so in
                                     // practice only an empty name triggers this warning.
                                     if (string.IsNullOrEmpty(model.Name) || string.IsNullOrEmpty(model.CatchmentType))
                                     {
                                         AlertManager.ShowAlert(178, Globalization.Translate("Warning"), Globalization.Translate("MissingOrIncorrectData") ?? "", Globalization.Translate("Close"), x => { });
                                         return;
                                     }
                                     var createResult = await ApolloServiceProxy.CatchmentArea.Create(new[] { model.Entity });
                                     if (!createResult.IsSuccessStatusCode)
                                     {
                                         AlertManager.ShowAlert(138, Globalization.Translate("Error"), Globalization.Translate("UnableToProcess"), Globalization.Translate("Close"), x => { });
                                         return;
                                     }
                                     // The lists are reloaded before the dialog closes, so the new
                                     // area is already listed when the dialog goes away.
                                     await InitData();
                                     p.Close();
                                 }, false)
                             }, 70);
        }

        private void MenuEditItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's DataContext is the row's area, which is passed non-null to the
            // command and so takes the detail-sheet path of OpenModal.
            var catchment = (ObservableCatchmentArea)((MenuItem)sender).DataContext;
            _model.SelectedCatchment = catchment;
            _model.OpenCatchmentModalCommand.Execute(catchment);
        }

        private void MenuIDeleteItem_Click(object sender, RoutedEventArgs e)
        {
            var control = (MenuItem)sender;
            var item = (ObservableCatchmentArea) control.DataContext;
            AlertManager.ShowAlert(176,
                Globalization.Translate("Warning"),
                Globalization.Translate("AreYouSureDelete"),
                Globalization.Translate("Cancel"),
                Globalization.Translate("Delete"),
                cancel => { },
                async delete =>
                {
                    // This runs only after the user confirms. A failed delete leaves the lists
                    // untouched, while a success plays the animation and reloads.
                    var result = await ApolloServiceProxy.CatchmentArea.Delete(item.Id);
                    if (!result.IsSuccessStatusCode)
                    {
                        AlertManager.ShowAlert(-1, Globalization.Translate("Error"),
                            Globalization.Translate("AnErrorOccurred") + " " +
                            Globalization.Translate("UnableToProcess"),
                            Globalization.Translate("Ok"), ok => { });

                        return;
                    }
                    App.GetMainWindow().ShowSaveSuccessAnimation();
                    await InitData();
                });
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // _parentModel is read again from DataContext here, so this handler does not depend on
            // RefreshData having run.
            _parentModel = (MallSettingsModel)DataContext;
            _parentModel.OpenMemberTypeContextMenuItemsCommand.Execute(sender);
        }

        private void AddButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Passing null selects the add-dialog path of OpenModal.
            _model.OpenCatchmentModalCommand.Execute(null);
        }
    }
}
