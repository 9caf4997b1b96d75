/*
 * Lets a settings section list, add and delete entries in a four-level location hierarchy through
 * ApolloServiceProxy.Location: countries, cities within a country, counties within a city and
 * districts within a county. Each level has a bound collection, a selected item, a loader that
 * fetches that level for its parent names and sorts it by Name, an add/edit dialog and a delete
 * confirmation. Lower levels depend on the selections above them. Adding a city reads
 * SelectedCountry, adding a county also reads SelectedCity, and adding a district also reads
 * SelectedCounty, so those must be set first. After a successful create or delete, the level that
 * changed is fetched again and the main window's save animation plays.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using Binding = System.Windows.Data.Binding;
using Apollo.Observables;
using Apollo.User_Controls;
using Apollo.Helpers;
using Apollo.Windows.Main;
using Apollo.Windows.Main.Screens;
using LocationCountry = Models.LocationCountry;
using LocationCity = Models.LocationCity;
using LocationCounty = Models.LocationCounty;
using LocationDistrict = Models.LocationDistrict;
using AlertMode = Apollo.Windows.Main.AlertManager.AlertType;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    /// <summary>
    /// Derives from Models.Observable, whose OnPropertyChanged is raised by every setter below, so
    /// WPF bindings see both whole-collection replacements and selection changes.
    /// </summary>
    public class LocationSectionPageModel : Models.Observable
    {
        #region Variables

        #region Location

        /// <summary>
        /// Countries as published by InitLocation. The collection is always replaced as a whole
        /// rather than mutated, so the setter's notification is what refreshes bound lists.
        /// </summary>
        private ObservableCollection<ObservableLocationCountry> _locationCountry;
        public ObservableCollection<ObservableLocationCountry> LocationCountry
        {
            get
            {
                return _locationCountry;
            }
            set
            {
                _locationCountry = value;
                OnPropertyChanged("LocationCountry");
            }
        }

        /// <summary>
        /// Cities of whichever country InitCityLocation loaded last; replaced as a whole on each
        /// load.
        /// </summary>
        private ObservableCollection<ObservableLocationCity> _locationCity;
        public ObservableCollection<ObservableLocationCity> LocationCity
        {
            get
            {
                return _locationCity;
            }
            set
            {
                _locationCity = value;
                OnPropertyChanged("LocationCity");
            }
        }

        /// <summary>
        /// Counties of the city last passed to InitCountyLocation, replaced as a whole on each
        /// load.
        /// </summary>
        private ObservableCollection<ObservableLocationCounty> _locationCounty;
        public ObservableCollection<ObservableLocationCounty> LocationCounty
        {
            get
            {
                return _locationCounty;
            }
            set
            {
                _locationCounty = value;
                OnPropertyChanged("LocationCounty");
            }
        }

        /// <summary>
        /// Districts of the county last passed to InitDistrictLocation, replaced as a whole on each
        /// load.
        /// </summary>
        private ObservableCollection<ObservableLocationDistrict> _locationDistrict;
        public ObservableCollection<ObservableLocationDistrict> LocationDistrict
        {
            get
            {
                return _locationDistrict;
            }
            set
            {
                _locationDistrict = value;
                OnPropertyChanged("LocationDistrict");
            }
        }

        /// <summary>
        /// OpenCityModal, OpenCountyModal and OpenDistrictModal read this Name when creating a new
        /// child, so it must be non-null before adding at any lower level.
        /// </summary>
        private ObservableLocationCountry _selectedCountry;
        public ObservableLocationCountry SelectedCountry
        {
            get
            {
                return _selectedCountry;
            }
            set
            {
                _selectedCountry = value;
                OnPropertyChanged("SelectedCountry");
            }
        }

        /// <summary>
        /// OpenCountyModal and OpenDistrictModal read this Name when adding, so it must be set
        /// before a county or district is added.
        /// </summary>
        private ObservableLocationCity _selectedCity;
        public ObservableLocationCity SelectedCity
        {
            get
            {
                return _selectedCity;
            }
            set
            {
                _selectedCity = value;
                OnPropertyChanged("SelectedCity");
            }
        }

        /// <summary>
        /// Only OpenDistrictModal reads this here, as the parent county name of a new district.
        /// </summary>
        private ObservableLocationCounty _selectedCounty;
        public ObservableLocationCounty SelectedCounty
        {
            get
            {
                return _selectedCounty;
            }
            set
            {
                _selectedCounty = value;
                OnPropertyChanged("SelectedCounty");
            }
        }

        private ObservableLocationDistrict _selectedDistrict;
        public ObservableLocationDistrict SelectedDistrict
        {
            get
            {
                return _selectedDistrict;
            }
            set
            {
                _selectedDistrict = value;
                OnPropertyChanged("SelectedDistrict");
            }
        }

        /// <summary>
        /// Each getter builds a new RelayCommand around the matching method, so every read returns
        /// a fresh instance. The parameter is the row's item, or null to open the dialog in add
        /// mode.
        /// </summary>
        public ICommand OpenCountryModalCommand { get { return new RelayCommand<ObservableLocationCountry>(OpenCountryModal); } }
        public ICommand OpenCityModalCommand { get { return new RelayCommand<ObservableLocationCity>(OpenCityModal); } }
        public ICommand OpenCountyModalCommand { get { return new RelayCommand<ObservableLocationCounty>(OpenCountyModal); } }
        public ICommand OpenDistrictModalCommand { get { return new RelayCommand<ObservableLocationDistrict>(OpenDistrictModal); } }

        /// <summary>
        /// The parameter is the clicked element, which OpenLocationContextMenuItems casts to
        /// TextBlock.
        /// </summary>
        public ICommand OpenLocationContextMenuItemsCommand { get { return new RelayCommand<object>(OpenLocationContextMenuItems); } }

        /// <summary>
        /// Country deletion is keyed by name alone. The lower levels pass the whole item because
        /// their delete calls also need the parent names it carries.
        /// </summary>
        public ICommand LocationCountryDeleteCommand { get { return new RelayCommand<string>(LocationCountryDelete); } }
        public ICommand LocationCityDeleteCommand { get { return new RelayCommand<ObservableLocationCity>(LocationCityDelete); } }
        public ICommand LocationCountyDeleteCommand { get { return new RelayCommand<ObservableLocationCounty>(LocationCountyDelete); } }
        public ICommand LocationDistrictDeleteCommand { get { return new RelayCommand<ObservableLocationDistrict>(LocationDistrictDelete); } }

        public string SelectedTabName { get; set; }

        /// <summary>
        /// Fetches all countries and publishes them sorted by Name. On a failed status the list
        /// becomes empty instead of keeping old entries.
        /// </summary>
        public async Task InitLocation()
        {
            var countries = await ApolloServiceProxy.Location.Countries();

            // This runs after the await returns, so on success bindings are notified twice: first
            // with an empty list, then with the filled one.
            LocationCountry = new ObservableCollection<ObservableLocationCountry>();
            if (countries.IsSuccessStatusCode)
            {
                // Wraps each returned model in an observable and orders by Name with the default
                // string comparer; for example Spain, Austria, Germany become Austria, Germany,
                // Spain.
                LocationCountry = new ObservableCollection<ObservableLocationCountry>(countries.Result.Select(x => new ObservableLocationCountry(x)).OrderBy(u => u.Name).ToList());
            }
            else
            {
                LocationCountry = new ObservableCollection<ObservableLocationCountry>();
            }
        }

        /// <summary>
        /// Loads the cities of the named country. Callers pass either the selected country or the
        /// parent name carried by an item that was just created or deleted.
        /// </summary>
        public async Task InitCityLocation(string countryName)
        {
            var cities = await ApolloServiceProxy.Location.Cities(countryName);

            LocationCity = new ObservableCollection<ObservableLocationCity>();
            if (cities.IsSuccessStatusCode)
            {
                LocationCity = new ObservableCollection<ObservableLocationCity>(cities.Result.Select(x => new ObservableLocationCity(x)).OrderBy(u => u.Name).ToList());
            }
            else
            {
                LocationCity = new ObservableCollection<ObservableLocationCity>();
            }
        }

        /// <summary>
        /// Counties are requested by country and city name together; both come from the caller, not
        /// from the Selected properties.
        /// </summary>
        public async Task InitCountyLocation(string countryName, string cityName)
        {
            var counties = await ApolloServiceProxy.Location.Counties(countryName, cityName);

            LocationCounty = new ObservableCollection<ObservableLocationCounty>();
            if (counties.IsSuccessStatusCode)
            {
                LocationCounty = new ObservableCollection<ObservableLocationCounty>(counties.Result.Select(x => new ObservableLocationCounty(x)).OrderBy(u => u.Name).ToList());
            }
            else
            {
                LocationCounty = new ObservableCollection<ObservableLocationCounty>();
            }
        }

        /// <summary>
        /// Districts need all three parent names; sorting and the empty-on-failure rule match the
        /// loaders above.
        /// </summary>
        public async Task InitDistrictLocation(string countryName, string cityName, string countyName)
        {
            var districts = await ApolloServiceProxy.Location.Districts(countryName, cityName, countyName);

            LocationDistrict = new ObservableCollection<ObservableLocationDistrict>();
            if (districts.IsSuccessStatusCode)
            {
                LocationDistrict = new ObservableCollection<ObservableLocationDistrict>(districts.Result.Select(x => new ObservableLocationDistrict(x)).OrderBy(u => u.Name).ToList());
            }
            else
            {
                LocationDistrict = new ObservableCollection<ObservableLocationDistrict>();
            }
        }

        /// <summary>
        /// Opens the context menu attached to the clicked TextBlock. A TextBlock without a menu is
        /// ignored, and any other sender type makes the cast throw.
        /// </summary>
        public void OpenLocationContextMenuItems(object sender)
        {
            var contextMenu = ((TextBlock)sender).ContextMenu;
            if (contextMenu == null)
                return;
            // PlacementTarget is set before IsOpen so the menu opens anchored to the clicked
            // element.
            contextMenu.PlacementTarget = (UIElement)sender;
            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// Asks for confirmation with the country named in the message, for example the translated
        /// "AreYouSureDelete (CountryName: Spain)". Only the confirm callback calls the service;
        /// the cancel callback just closes the dialog.
        /// </summary>
        public void LocationCountryDelete(string countryName)
        {
            AlertManager.ShowAlert(AlertMode.NowDelete, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("AreYouSureDelete") + " (" + LocalizationService.Globalization.Translate("CountryName") + ": " + countryName + ")", LocalizationService.Globalization.Translate("Delete"), LocalizationService.Globalization.Translate("Close"),
                async x =>
                {
                    // The delete request is sent only after the user confirms.
                    var result = await ApolloServiceProxy.Location.DeleteCountry(countryName);

                    if (!result.IsSuccessStatusCode)
                    {
                        // A 444 status gets the location-delete message and any other failure gets
                        // the generic try-again message. Both branches return before the reload,
                        // so the list stays as it was.
                        if (result.StatusCode == (HttpStatusCode)444)
                        {
                            AlertManager.ShowAlert(AlertMode.Error, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("LocationDeleteError") + " ", LocalizationService.Globalization.Translate("Ok"), p => { });
                            return;
                        }
                        else
                        {
                            AlertManager.ShowAlert(AlertMode.Error, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"), LocalizationService.Globalization.Translate("Ok"), p => { });
                            return;
                        }
                    }

                    // The reload starts without being awaited, so the animation plays while the
                    // country list is still being fetched.
                    InitLocation();
                    ShowSaveSuccessAnimation();
                },
                y =>
                {
                    // Cancel path: it closes the confirmation and sends nothing.
                    y.Close();
                });
        }

        /// <summary>
        /// Uses the same confirm-then-delete flow as the country version. The city is identified by
        /// its CountryName plus its Name, and both are passed to DeleteCity.
        /// </summary>
        public void LocationCityDelete(ObservableLocationCity selectedCity)
        {
            AlertManager.ShowAlert(AlertMode.NowDelete, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("AreYouSureDelete") + " (" + LocalizationService.Globalization.Translate("CityName") + ": " + selectedCity.Name + ")", LocalizationService.Globalization.Translate("Delete"), LocalizationService.Globalization.Translate("Close"),
                async x =>
                {
                    var result = await ApolloServiceProxy.Location.DeleteCity(selectedCity.CountryName, selectedCity.Name);

                    if (!result.IsSuccessStatusCode)
                    {
                        if (result.StatusCode == (HttpStatusCode)444)
                        {
                            AlertManager.ShowAlert(AlertMode.Error, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("LocationDeleteError") + " ", LocalizationService.Globalization.Translate("Ok"), p => { });
                            return;
                        }
                        else
                        {
                            AlertManager.ShowAlert(AlertMode.Error, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"), LocalizationService.Globalization.Translate("Ok"), p => { });
                            return;
                        }
                    }

                    // Reloads only the deleted city's country, taken from the item itself, so the
                    // refresh targets the right list even if SelectedCountry differs.
                    InitCityLocation(selectedCity.CountryName);
                    ShowSaveSuccessAnimation();
                },
                y =>
                {
                    y.Close();
                });
        }

        /// <summary>
        /// Uses the same flow as the other deletes. The county is identified by its country, city
        /// and own name, all read from the item.
        /// </summary>
        public void LocationCountyDelete(ObservableLocationCounty selectedCounty)
        {
            AlertManager.ShowAlert(AlertMode.NowDelete, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("AreYouSureDelete") + " (" + LocalizationService.Globalization.Translate("CountyName") + ": " + selectedCounty.Name + ")", LocalizationService.Globalization.Translate("Delete"), LocalizationService.Globalization.Translate("Close"),
                async x =>
                {
                    var result = await ApolloServiceProxy.Location.DeleteCounty(selectedCounty.CountryName, selectedCounty.CityName, selectedCounty.Name);

                    if (!result.IsSuccessStatusCode)
                    {
                        if (result.StatusCode == (HttpStatusCode)444)
                        {
                            AlertManager.ShowAlert(AlertMode.Error, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("LocationDeleteError") + " ", LocalizationService.Globalization.Translate("Ok"), p => { });
                            return;
                        }
                        else
                        {
                            AlertManager.ShowAlert(AlertMode.Error, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"), LocalizationService.Globalization.Translate("Ok"), p => { });
                            return;
                        }
                    }

                    // Refreshes the counties of the deleted county's own city, started without an
                    // await before the animation.
                    InitCountyLocation(selectedCounty.CountryName, selectedCounty.CityName);
                    ShowSaveSuccessAnimation();
                },
                y =>
                {
                    y.Close();
                });
        }

        /// <summary>
        /// Uses the same flow. A district needs country, city and county names plus its own Name
        /// for DeleteDistrict.
        /// </summary>
        public void LocationDistrictDelete(ObservableLocationDistrict selectedDistrict)
        {
            AlertManager.ShowAlert(AlertMode.NowDelete, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("AreYouSureDelete") + " (" + LocalizationService.Globalization.Translate("DistrictName") + ": " + selectedDistrict.Name + ")", LocalizationService.Globalization.Translate("Delete"), LocalizationService.Globalization.Translate("Close"),
                async x =>
                {
                    var result = await ApolloServiceProxy.Location.DeleteDistrict(selectedDistrict.CountryName, selectedDistrict.CityName, selectedDistrict.CountyName, selectedDistrict.Name);

                    if (!result.IsSuccessStatusCode)
                    {
                        if (result.StatusCode == (HttpStatusCode)444)
                        {
                            AlertManager.ShowAlert(AlertMode.Error, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("LocationDeleteError") + " ", LocalizationService.Globalization.Translate("Ok"), p => { });
                            return;
                        }
                        else
                        {
                            AlertManager.ShowAlert(AlertMode.Error, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"), LocalizationService.Globalization.Translate("Ok"), p => { });
                            return;
                        }
                    }

                    // Reloads the districts under the deleted district's parents, which are taken
                    // from the item and not from the selections.
                    InitDistrictLocation(selectedDistrict.CountryName, selectedDistrict.CityName, selectedDistrict.CountyName);
                    ShowSaveSuccessAnimation();
                },
                y =>
                {
                    y.Close();
                });
        }

        /// <summary>
        /// Shows one dialog for both adding and editing a country. A null argument means add: a
        /// blank country is created and the action button reads Add. Otherwise the given item is
        /// bound directly and the button reads Update.
        /// </summary>
        public void OpenCountryModal(ObservableLocationCountry selectedCountry)
        {
            bool isNewCountry = false;
            if (selectedCountry == null)
            {
                selectedCountry = new ObservableLocationCountry(new LocationCountry() { });
                isNewCountry = true;
            }

            // The item is the DataContext, so the relative "Name" bindings below resolve against
            // it.
            var stack = new StackPanel()
            {
                Margin = new Thickness(0),
                DataContext = selectedCountry
            };

            var nameBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("CountryName")
            };
            // The MaterialBox's SelectedValue follows Name with the default binding mode, while
            // the inner text box is what edits it.
            nameBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Name"));
            stack.Children.Add(nameBox);
            var nameText = new AutoSelectTextBox() { AutoSelectBehavior = AutoSelectBehavior.OnFocus };
            nameBox.Content = nameText;
            // TwoWay with a PropertyChanged trigger writes each keystroke into Name at once. For
            // an existing country that is the same instance the list shows.
            nameText.SetBinding(TextBox.TextProperty, new Binding("Name")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            string nameTranslate = isNewCountry ? "Add" : "Update";
            // ?? binds looser than +, so the title is the existing Name, or, when Name is null,
            // the whole translated "New CountryName" text.
            AlertManager.ShowAlert(AlertMode.Custom, selectedCountry.Name ?? LocalizationService.Globalization.Translate("New") + " " + LocalizationService.Globalization.Translate("CountryName"), stack, new[]
            {
                new AlertAction(LocalizationService.Globalization.Translate("Close"), p =>
                {
                    p.Close();
                }),
                new AlertAction(LocalizationService.Globalization.Translate(nameTranslate), async c =>
                {
                    // Validation runs before any request; if the item reports errors, a warning is
                    // shown and nothing is sent.
                    if (selectedCountry.HasErrors)
                    {
                        AlertManager.ShowAlert(AlertMode.WarningClose, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("FieldValidError"), LocalizationService.Globalization.Translate("Close"), x =>
                        {
                            
                        });
                        return;
                    }

                    // Only a new country triggers a request: Create with a one-element list
                    // holding the underlying entity, run through Function.Waiter. A failed status
                    // shows the generic error and skips the reload.
                    if (isNewCountry)
                    {
                        var result = await Function.Waiter(() => ApolloServiceProxy.Location.Create(new List<LocationCountry>() { selectedCountry.Entity }));
                        if (!result.IsSuccessStatusCode)
                        {
                            AlertManager.ShowAlert(AlertMode.Error, LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"), LocalizationService.Globalization.Translate("Ok"), p => { });
                            return;
                        }
                    }

                    // Reached after a successful create and also in Update mode. The list is
                    // fetched again without awaiting, then the animation plays.
                    InitLocation();
                    ShowSaveSuccessAnimation();
                })
            }, 500);
        }

        /// <summary>
        /// A new city takes its parent from SelectedCountry, which throws NullReferenceException if
        /// no country is selected. Editing uses the CountryName already on the item.
        /// </summary>
        public void OpenCityModal(ObservableLocationCity selectedCity)
        {
            bool isNewCity = false;
            if (selectedCity == null)
            {
                selectedCity = new ObservableLocationCity(new LocationCity() { });
                selectedCity.CountryName = SelectedCountry.Name;
                isNewCity = true;
            }

            var stack = new StackPanel()
            {
                Margin = new Thickness(0),
                DataContext = selectedCity
            };

            var nameBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("CityName")
            };
            nameBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Name"));
            stack.Children.Add(nameBox);
            var nameText = new AutoSelectTextBox() { AutoSelectBehavior = AutoSelectBehavior.OnFocus };
            nameBox.Content = nameText;
            nameText.SetBinding(TextBox.TextProperty, new Binding("Name")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            string nameTranslate = isNewCity ? "Add" : "Update";
            // For a new city under Spain the title is the translated "New CityName (CountryName:
            // Spain)"; an existing city shows just its Name.
            AlertManager.ShowAlert(AlertMode.Custom, selectedCity.Name ?? LocalizationService.Globalization.Translate("New") + " " + LocalizationService.Globalization.Translate("CityName") + " (" + LocalizationService.Globalization.Translate("CountryName") + ": " + selectedCity.CountryName + ")", stack, new[]
            {
                new AlertAction(LocalizationService.Globalization.Translate("Close"), p =>
                {
                    p.Close();
                }),
                new AlertAction(LocalizationService.Globalization.Translate(nameTranslate), async c =>
                {
                    // Returns early on validation errors so no create request is made.
                    if (selectedCity.HasErrors)
                    {
                        AlertManager.ShowAlert(AlertMode.WarningClose, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("FieldValidError"), LocalizationService.Globalization.Translate("Close"), x =>
                        {

                        });
                        return;
                    }

                    if (isNewCity)
                    {
                        // CreateCity is given the parent country name alongside a one-element list
                        // with the entity.
                        var result = await Function.Waiter(() => ApolloServiceProxy.Location.CreateCity(selectedCity.CountryName, new List<LocationCity>() { selectedCity.Entity }));
                        if (!result.IsSuccessStatusCode)
                        {
                            AlertManager.ShowAlert(AlertMode.Error, LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"), LocalizationService.Globalization.Translate("Ok"), p => { });
                            return;
                        }
                    }

                    // Reloads the cities of the country the city was created under.
                    InitCityLocation(selectedCity.CountryName);
                    ShowSaveSuccessAnimation();
                })
            }, 500);
        }

        /// <summary>
        /// A new county takes both parent names from SelectedCountry and SelectedCity, so both must
        /// be set before the add command runs.
        /// </summary>
        public void OpenCountyModal(ObservableLocationCounty selectedCounty)
        {
            bool isNewCounty = false;
            if (selectedCounty == null)
            {
                selectedCounty = new ObservableLocationCounty(new LocationCounty() { });
                selectedCounty.CountryName = SelectedCountry.Name;
                selectedCounty.CityName = SelectedCity.Name;
                isNewCounty = true;
            }

            var stack = new StackPanel()
            {
                Margin = new Thickness(0),
                DataContext = selectedCounty
            };

            var nameBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("CountyName")
            };
            nameBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Name"));
            stack.Children.Add(nameBox);
            var nameText = new AutoSelectTextBox() { AutoSelectBehavior = AutoSelectBehavior.OnFocus };
            nameBox.Content = nameText;
            nameText.SetBinding(TextBox.TextProperty, new Binding("Name")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            string nameTranslate = isNewCounty ? "Add" : "Update";
            // The new-county title names the parent city, for example the translated "New
            // CountyName (CityName: Madrid)".
            AlertManager.ShowAlert(AlertMode.Custom, selectedCounty.Name ?? LocalizationService.Globalization.Translate("New") + " " + LocalizationService.Globalization.Translate("CountyName") + " (" + LocalizationService.Globalization.Translate("CityName") + ": " + selectedCounty.CityName + ")", stack, new[]
            {
                new AlertAction(LocalizationService.Globalization.Translate("Close"), p =>
                {
                    p.Close();
                }),
                new AlertAction(LocalizationService.Globalization.Translate(nameTranslate), async c =>
                {
                    if (selectedCounty.HasErrors)
                    {
                        AlertManager.ShowAlert(AlertMode.WarningClose, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("FieldValidError"), LocalizationService.Globalization.Translate("Close"), x =>
                        {

                        });
                        return;
                    }

                    if (isNewCounty)
                    {
                        // CreateCounty is scoped by country and city names and receives a
                        // one-element list.
                        var result = await Function.Waiter(() => ApolloServiceProxy.Location.CreateCounty(selectedCounty.CountryName, selectedCounty.CityName, new List<LocationCounty>() { selectedCounty.Entity }));
                        if (!result.IsSuccessStatusCode)
                        {
                            AlertManager.ShowAlert(AlertMode.Error, LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"), LocalizationService.Globalization.Translate("Ok"), p => { });
                            return;
                        }
                    }

                    // Refreshes the counties of the county's own city.
                    InitCountyLocation(selectedCounty.CountryName, selectedCounty.CityName);
                    ShowSaveSuccessAnimation();
                })
            }, 500);
        }

        /// <summary>
        /// A new district copies all three parent names from the current selections; each of
        /// SelectedCountry, SelectedCity and SelectedCounty must be non-null.
        /// </summary>
        public void OpenDistrictModal(ObservableLocationDistrict selectedDistrict)
        {
            bool isNewDistrict = false;
            if (selectedDistrict == null)
            {
                selectedDistrict = new ObservableLocationDistrict(new LocationDistrict() { });
                selectedDistrict.CountryName = SelectedCountry.Name;
                selectedDistrict.CityName = SelectedCity.Name;
                selectedDistrict.CountyName = SelectedCounty.Name;
                isNewDistrict = true;
            }

            var stack = new StackPanel()
            {
                Margin = new Thickness(0),
                DataContext = selectedDistrict
            };

            var nameBox = new MaterialBox()
            {
                Header = LocalizationService.Globalization.Translate("DistrictName")
            };
            nameBox.SetBinding(MaterialBox.SelectedValueProperty, new Binding("Name"));
            stack.Children.Add(nameBox);
            var nameText = new AutoSelectTextBox() { AutoSelectBehavior = AutoSelectBehavior.OnFocus };
            nameBox.Content = nameText;
            nameText.SetBinding(TextBox.TextProperty, new Binding("Name")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            string nameTranslate = isNewDistrict ? "Add" : "Update";
            // The new-district title names only the parent county, for example the translated "New
            // DistrictName (CountyName: Centro)".
            AlertManager.ShowAlert(AlertMode.Custom, selectedDistrict.Name ?? LocalizationService.Globalization.Translate("New") + " " + LocalizationService.Globalization.Translate("DistrictName") + " (" + LocalizationService.Globalization.Translate("CountyName") + ": " + selectedDistrict.CountyName + ")", stack, new[]
            {
                new AlertAction(LocalizationService.Globalization.Translate("Close"), p =>
                {
                    p.Close();
                }),
                new AlertAction(LocalizationService.Globalization.Translate(nameTranslate), async c =>
                {
                    if (selectedDistrict.HasErrors)
                    {
                        AlertManager.ShowAlert(AlertMode.WarningClose, LocalizationService.Globalization.Translate("Warning"), LocalizationService.Globalization.Translate("FieldValidError"), LocalizationService.Globalization.Translate("Close"), x =>
                        {

                        });
                        return;
                    }

                    if (isNewDistrict)
                    {
                        // CreateDistrict gets the three parent names plus a one-element list with
                        // the entity.
                        var result = await Function.Waiter(() => ApolloServiceProxy.Location.CreateDistrict(selectedDistrict.CountryName, selectedDistrict.CityName, selectedDistrict.CountyName, new List<LocationDistrict>() { selectedDistrict.Entity }));
                        if (!result.IsSuccessStatusCode)
                        {
                            AlertManager.ShowAlert(AlertMode.Error, LocalizationService.Globalization.Translate("Warning"),
                                LocalizationService.Globalization.Translate("AnErrorOccurred") + " " + LocalizationService.Globalization.Translate("TryAgainLater"), LocalizationService.Globalization.Translate("Ok"), p => { });
                            return;
                        }
                    }

                    // Reloads the districts under the three parent names carried by the item.
                    InitDistrictLocation(selectedDistrict.CountryName, selectedDistrict.CityName, selectedDistrict.CountyName);
                    ShowSaveSuccessAnimation();
                })
            }, 500);
        }

        /// <summary>
        /// Delegates to the main window, so every create and delete path here ends with the same
        /// success animation.
        /// </summary>
        private void ShowSaveSuccessAnimation()
        {
            App.GetMainWindow().ShowSaveSuccessAnimation();
        }

        #endregion
        #endregion
    }
}
