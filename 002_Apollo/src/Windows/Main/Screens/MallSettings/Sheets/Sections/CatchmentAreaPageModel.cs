/*
 * Backs a WPF page that edits which geographic locations belong to a catchment area.
 * CatchmentAreaPageModel fills the country, city, county and district pickers from the Location
 * service. SelectedLocationsModel holds the two lists the user moves locations between:
 * not-included on the left and included on the right. Loading runs once, deferred on the
 * dispatcher. Only after it finishes does a PropertyChanged handler start reacting to picker
 * changes, and each change clears the narrower picks below it. Any change to the included list
 * marks it changed, and OnUpdate then sends the whole list to the service and clears the mark.
 */
using System;
using System.Linq;
using Apollo.NavigationBases;
using Models;
using Apollo.Observables;
using ApolloServiceProxy;
using System.Threading.Tasks;
using System.Windows;
using Apollo.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CatchmentAreaLocation = Models.CatchmentAreaLocation;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    /// <summary>
    /// Holds the two lists of a move-between-lists picker and the commands that shift items across
    /// them; the right-hand IncludingLocations is the set that CatchmentAreaPageModel.OnUpdate
    /// saves.
    /// </summary>
    public class SelectedLocationsModel : Observable
    {
        private CatchmentAreaLocation _selectedLeft;
        private CatchmentAreaLocation _selectedRight;
        private ObservableCollection<CatchmentAreaLocation> _includingLocations;
        private ObservableCollection<CatchmentAreaLocation> _notIncludingLocations;
        private string _includedLeftTitle;
        private string _includedRightTitle;
        /// <summary>
        /// Set by any add, remove or other change on the current IncludingLocations collection and
        /// cleared only after a successful save; assigning a new collection does not set it.
        /// </summary>
        private bool _isCollectionChanged;
        private Brush _includedLeftColor;
        private Brush _includedRightColor;

        public SelectedLocationsModel(ObservableCatchmentArea observableCatchmentArea)
        {
            CatchmentArea = observableCatchmentArea;
            
            // The left side lists locations not in the area and the right side those in it,
            // matching the direction of the Move commands below.
            IncludedLeftTitle = LocalizationService.Globalization.Translate("NotIncludingLocations");
            IncludedRightTitle = LocalizationService.Globalization.Translate("IncludingLocations");

            // A missing resource key, or one that isn't a Brush, gives null from the as-cast
            // rather than an exception.
            IncludedLeftColor = Application.Current.Resources["IncludedColorBrush"] as Brush;
            IncludedRightColor = Application.Current.Resources["NotIncludedColorBrush"] as Brush;

            // Single-item moves: the second lambda is passed to RelayCommand as the can-execute
            // check and rejects null, and the body also returns early on null.
            MoveSelectedToRight = new RelayCommand<CatchmentAreaLocation>(
                item =>
                {
                    if (item is null)
                    {
                        return;
                    }

                    // Remove returns false without throwing when the item isn't in the left list,
                    // so the item is still added to the right list.
                    NotIncludingLocations.Remove(item);
                    IncludingLocations.Add(item);
                },
                catchmentAreaLocation => catchmentAreaLocation != null);

            MoveSelectedToLeft = new RelayCommand<CatchmentAreaLocation>(
                item =>
                {
                    if (item is null)
                    {
                        return;
                    }

                    IncludingLocations.Remove(item);
                    NotIncludingLocations.Add(item);
                },
                catchmentAreaLocation => catchmentAreaLocation != null);

            // Bulk moves copy every item of the given list into the target and then empty the
            // given list, so the list passed in is the one that loses the items; a null or empty
            // list is refused by the can-execute check.
            MoveToRight = new RelayCommand<IList<CatchmentAreaLocation>>(
                list =>
                {
                    foreach (var catchmentAreaLocation in list)
                    {
                        IncludingLocations.Add(catchmentAreaLocation);
                    }
                    
                    list.Clear();
                },
                list => list is not null && list.Any());
            
            MoveToLeft = new RelayCommand<IList<CatchmentAreaLocation>>(
                list =>
                {
                    foreach (var catchmentAreaLocation in list)
                    {
                        NotIncludingLocations.Add(catchmentAreaLocation);
                    }
                    
                    list.Clear();
                },
                list => list is not null && list.Any());
        }

        public ObservableCatchmentArea CatchmentArea { get; set; }
        public ICommand MoveSelectedToLeft { get; set; }
        public ICommand MoveSelectedToRight { get; set; }
        public ICommand MoveToLeft { get; set; }
        public ICommand MoveToRight { get; set; }

        public CatchmentAreaLocation SelectedLeft
        {
            get => _selectedLeft;
            set
            {
                _selectedLeft = value;
                OnPropertyChanged("SelectedLeft");
            }
        }

        public CatchmentAreaLocation SelectedRight
        {
            get => _selectedRight;
            set
            {
                _selectedRight = value;
                OnPropertyChanged("SelectedRight");
            }
        }

        public ObservableCollection<CatchmentAreaLocation> NotIncludingLocations
        {
            get => _notIncludingLocations;
            set
            {
                _notIncludingLocations = value;
                OnPropertyChanged("NotIncludingLocations");
            }
        }

        /// <summary>
        /// A handler is attached to each collection assigned here, so the flag becomes true on the
        /// first later change, e.g. one MoveSelectedToRight after load. A replaced collection keeps
        /// its own handler.
        /// </summary>
        public ObservableCollection<CatchmentAreaLocation> IncludingLocations
        {
            get => _includingLocations;
            set
            {
                _includingLocations = value;
                _includingLocations.CollectionChanged += (sender, args) =>
                {
                    IsCollectionChanged = true;
                };
                OnPropertyChanged("IncludingLocations");
            }
        }

        /// <summary>
        /// Every location returned for the catchment type, not only this area's; InitLocations uses
        /// it to hide locations already taken.
        /// </summary>
        public ObservableCollection<CatchmentAreaLocation> AllIncludingLocations { get; set; }
        public bool IsCollectionChanged
        {
            get => _isCollectionChanged;
            set
            {
                _isCollectionChanged = value;
                OnPropertyChanged("IsCollectionChanged");
            }
        }

        public string IncludedLeftTitle
        {
            get => _includedLeftTitle;
            set
            {
                _includedLeftTitle = value;
                OnPropertyChanged("IncludedLeftTitle");
            }
        }

        public string IncludedRightTitle
        {
            get => _includedRightTitle;
            set
            {
                _includedRightTitle = value;
                OnPropertyChanged("IncludedRightTitle");
            }
        }

        public Brush IncludedLeftColor
        {
            get => _includedLeftColor;
            set
            {
                _includedLeftColor = value;
                OnPropertyChanged("IncludedLeftColor");
            }
        }

        public Brush IncludedRightColor
        {
            get => _includedRightColor;
            set
            {
                _includedRightColor = value;
                OnPropertyChanged("IncludedRightColor");
            }
        }

    }

    /// <summary>
    /// Page model for one catchment area: it drives the cascading location pickers, builds the
    /// not-included list from the current pick, and saves the included list through OnUpdate.
    /// </summary>
    public class CatchmentAreaPageModel : Observable, ISavableModel<ObservableCatchmentArea>
    {
        private ObservableCatchmentArea _catchmentArea;

        private IList<string> _locationCities;
        private IList<LocationCounty> _locationCountyList;
        private IList<string> _locationCountries;
        private IList<LocationDistrict> _locationDistricts;
        private string _selectedCountryName;
        private string _selectedCityName;
        private string _selectedCountyName;
        private IList<string> _locationCounties;

        public CatchmentAreaPageModel(ObservableCatchmentArea catchmentArea)
        {
            // The mall's country and city are set before the PropertyChanged handler below is
            // attached, so these assignments don't start the cascade.
            CatchmentArea = catchmentArea;
            SelectedCountryName = State.CurrentMallInfo.CountryName;
            SelectedCityName = State.CurrentMallInfo.CityName;

            this.SelectedLocationsModel = new SelectedLocationsModel(catchmentArea);
            // The chained assignment makes both lists the same empty instance until the deferred
            // load replaces them, so bindings see non-null collections right away.
            this.SelectedLocationsModel.NotIncludingLocations = SelectedLocationsModel.IncludingLocations = new ObservableCollection<CatchmentAreaLocation>();
            this.SelectedLocationsModel.AllIncludingLocations = new ObservableCollection<CatchmentAreaLocation>();
            // BeginInvoke returns at once, so the constructor finishes before any service call;
            // loading continues later on this dispatcher's thread.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(async () =>
            {
                // Order matters: countries first resets districts, cities and counties to empty
                // lists, which InitLocationDistricts needs non-null, then cities and counties load
                // for the mall's country and city.
                await InitLocationCountries();
                await InitLocationCities();
                await InitLocationCounties();
                // Fetched by catchment type rather than by area; the Where below keeps as included
                // only rows whose CatchmentAreaId equals this area's Id. On a failed status both
                // lists keep their empty starting collections.
                var getLocations = await ApolloServiceProxy.CatchmentAreaLocation.GetList(CatchmentArea.CatchmentType);
                if (getLocations.IsSuccessStatusCode)
                {
                    var catchmentIncludingLocations = getLocations.Result.ToList();
                    this.SelectedLocationsModel.AllIncludingLocations = new ObservableCollection<CatchmentAreaLocation>(catchmentIncludingLocations);
                    // Assigning here attaches the change handler without setting
                    // IsCollectionChanged, so the loaded state counts as unchanged.
                    this.SelectedLocationsModel.IncludingLocations = new ObservableCollection<CatchmentAreaLocation>(SelectedLocationsModel.AllIncludingLocations.Where(x => x.CatchmentAreaId == CatchmentArea.Id).ToList());
                }

                // For County areas the county list for the mall's city is already loaded, so the
                // not-included list can be built now; other types wait until a county is picked.
                if (catchmentArea.CatchmentType == CatchmentType.County.ToString())
                {
                    InitLocations();
                }
                
                // Each reset below raises its own PropertyChanged and re-enters this handler. For
                // example, a country change clears the city, which reloads counties and clears the
                // county, which then stops at the null check.
                PropertyChanged += async (sender, e) =>
                {
                    switch (e.PropertyName)
                    {
                        case nameof(SelectedCountryName):
                            await InitLocationCities();
                            SelectedCityName = null;
                            SelectedCountyName = null;
                            break;
                        case nameof(SelectedCityName):
                            await InitLocationCounties();
                            if (CatchmentArea.CatchmentType == CatchmentType.County.ToString())
                            {
                                await InitLocationDistricts();
                                InitLocations();
                            }

                            SelectedCountyName = null;
                            break;
                        case nameof(SelectedCountyName):
                            // Null comes from the resets in the other cases; it skips loading
                            // districts and leaves the not-included list as it was.
                            if (SelectedCountyName is null)
                            {
                                break;
                            }

                            await InitLocationDistricts();
                            InitLocations();
                            break;
                    }
                };
            }));
        }

        public ObservableCatchmentArea CatchmentArea
        {
            get => _catchmentArea;
            set
            {
                _catchmentArea = value;
                OnPropertyChanged("CatchmentArea");
            }
        }

        public SelectedLocationsModel SelectedLocationsModel { get; set; }

        /// <summary>
        /// The county picker is collapsed for County areas, where the left list itself holds
        /// counties, and visible for every other type.
        /// </summary>
        public Visibility CountySelectionBoxVisibility => CatchmentArea.CatchmentType != CatchmentType.County.ToString()
            ? Visibility.Visible
            : Visibility.Collapsed;

        public string SelectedCountryName
        {
            get => _selectedCountryName;
            set
            {
                _selectedCountryName = value;
                OnPropertyChanged("SelectedCountryName");
            }
        }

        public string SelectedCityName
        {
            get => _selectedCityName;
            set
            {
                _selectedCityName = value;
                OnPropertyChanged("SelectedCityName");
            }
        }

        public string SelectedCountyName
        {
            get => _selectedCountyName;
            set
            {
                _selectedCountyName = value;
                OnPropertyChanged("SelectedCountyName");
            }
        }

        public IList<string> LocationCities
        {
            get => _locationCities;
            set
            {
                _locationCities = value;
                OnPropertyChanged("LocationCities");
            }
        }

        public IList<string> LocationCounties
        {
            get => _locationCounties;
            set
            {
                _locationCounties = value;
                OnPropertyChanged("LocationCounties");
            }
        }

        public IList<LocationCounty> LocationCountyList
        {
            get => _locationCountyList;
            set
            {
                _locationCountyList = value;
                // Keeps the name list bound to the county picker in step with the full county
                // objects; a null list gives null names.
                LocationCounties = value?.Select(x => x.Name).ToList();
                OnPropertyChanged("LocationCountyList");
            }
        }

        public IList<string> LocationCountries
        {
            get => _locationCountries;
            set
            {
                _locationCountries = value;
                OnPropertyChanged("LocationCountries");
            }
        }

        public IList<LocationDistrict> LocationDistricts
        {
            get => _locationDistricts;
            set
            {
                _locationDistricts = value;
                OnPropertyChanged("LocationDistricts");
            }
        }


        public async Task InitLocationCities()
        {
            // Counties and their names are cleared before the country check, so an empty country
            // still empties the county picker while LocationCities keeps its previous contents.
            LocationCountyList = new List<LocationCounty>(0);

            if (string.IsNullOrEmpty(SelectedCountryName))
            {
                return;
            }

            var cities = await Location.Cities(SelectedCountryName);
            LocationCities = cities.Result.Select(x => x.Name).ToList();
        }

        public async Task InitLocationCounties()
        {
            // Without both a country and a city the county list is left as it was.
            if (string.IsNullOrEmpty(SelectedCountryName) || string.IsNullOrEmpty(SelectedCityName))
            {
                return;
            }

            var counties = await Location.Counties(SelectedCountryName, SelectedCityName);
            LocationCountyList = counties.Result.ToList();
        }

        public async Task InitLocationDistricts()
        {
            // The last test acts as a one-county cache: if the loaded districts already belong to
            // the selected county, e.g. the same county picked again, no request is made.
            // LocationDistricts must be non-null here, which InitLocationCountries ensures.
            if (string.IsNullOrEmpty(SelectedCountryName) ||
                string.IsNullOrEmpty(SelectedCityName) ||
                string.IsNullOrEmpty(SelectedCountyName) ||
                LocationDistricts.Any(x => x.CountyName == SelectedCountyName))
            {
                return;
            }

            var districts = await Location.Districts(SelectedCountryName, SelectedCityName, SelectedCountyName);
            LocationDistricts = districts.Result.ToList();
        }

        public async Task InitLocationCountries()
        {
            // Resetting every narrower list first clears cities, counties or districts of an
            // earlier country from the pickers and gives LocationDistricts a non-null value.
            LocationDistricts = new List<LocationDistrict>(0);
            LocationCities = new List<string>(0);
            LocationCountyList = new List<LocationCounty>(0);

            var countries = await Location.Countries();
            LocationCountries = countries.Result.Select(x => x.Name).ToList();
        }

        /// <summary>
        /// Fills the not-included list for the current selection and leaves out any county or
        /// district that already appears among AllIncludingLocations for the catchment type, matched
        /// with its city (and county). For example, with counties A, B and C and an area already
        /// holding B, the list shows A and C.
        /// </summary>
        public void InitLocations()
        {
            // There is nothing to compare against until the model and its all-locations list
            // exist.
            if (this.SelectedLocationsModel?.AllIncludingLocations is null)
            {
                return;
            }
            
            if (CatchmentArea.CatchmentType == CatchmentType.County.ToString())
            {
                // A county is hidden when any loaded location has the same county and city name.
                // Each generated row carries this area's Id, so it can be saved once moved right.
                SelectedLocationsModel.NotIncludingLocations = new ObservableCollection<CatchmentAreaLocation>(LocationCountyList.Where(x =>
                        SelectedLocationsModel.AllIncludingLocations.All(y => y.CountyName != x.Name || y.CityName != x.CityName))
                    .Select(x => new CatchmentAreaLocation
                    {
                        CatchmentAreaId = CatchmentArea.Id,
                        CountryName = x.CountryName,
                        CityName = x.CityName,
                        CountyName = x.Name,
                        Population = x.Population
                    })
                    .ToList());
            }
            else
            {
                // A district is hidden only when district, county and city all match; for
                // instance, a district of the same name under another county stays listed.
                SelectedLocationsModel.NotIncludingLocations = new ObservableCollection<CatchmentAreaLocation>(LocationDistricts.Where(x =>
                        SelectedLocationsModel.AllIncludingLocations.All(y => y.DistrictName != x.Name || y.CountyName != x.CountyName || y.CityName != x.CityName))
                    .Select(x => new CatchmentAreaLocation
                    {
                        CatchmentAreaId = CatchmentArea.Id,
                        CountryName = x.CountryName,
                        CityName = x.CityName,
                        CountyName = x.CountyName,
                        DistrictName = x.Name,
                        Population = x.Population
                    })
                    .ToList());
            }
        }

        /// <summary>
        /// Always throws NotSupportedException; saving goes through OnUpdate.
        /// </summary>
        public Task<ObservableCatchmentArea> OnSave()
        {
            throw new System.NotSupportedException();
        }

        public async Task<bool> OnUpdate()
        {
            // With no change since load or the last save, no request is sent and the result is
            // true.
            if (SelectedLocationsModel != null && SelectedLocationsModel.IsCollectionChanged)
            {
                // The whole included list is sent for the area, not just the items that were
                // moved.
                var response = await ApolloServiceProxy.CatchmentAreaLocation.Create(CatchmentArea.Id, SelectedLocationsModel.IncludingLocations);
                if (!response.IsSuccessStatusCode)
                {
                    // The flag stays set after a failure, so the next OnUpdate sends the list
                    // again.
                    return false;
                }
                
                // Cleared only after success, and then the area's own change tracking is reset.
                this.SelectedLocationsModel.IsCollectionChanged = false;
                CatchmentArea.AcceptChanges();
            }

            return true;
        }
    }
}
