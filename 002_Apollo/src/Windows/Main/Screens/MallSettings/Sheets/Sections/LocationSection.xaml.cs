/*
 * Code-behind for a settings section that lets the user drill down a four-level location
 * hierarchy: country, then city, then county, then district. RefreshData loads the country list.
 * Clicking a row's button loads the next level through the Location service, switches the tab and
 * reveals that level's header button. Each Init*Data method replaces its collection on the shared
 * LocationSectionPageModel with a name-sorted list and empties every deeper level. Add,
 * context-menu and delete actions are forwarded to commands on that same model.
 */
using Apollo.Observables;
using ApolloServiceProxy;
using LocalizationService;
using Models;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for LocationSection.xaml
    /// </summary>
    public partial class LocationSection : UserControl
    {
        /// <summary>
        /// MallSettingsModel taken from DataContext; _model is its LocationSectionPageModel, which
        /// holds the per-level collections, the current selections and the commands that every
        /// handler uses.
        /// </summary>
        MallSettingsModel _parentModel;
        LocationSectionPageModel _model;

        public LocationSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// async void, so callers cannot await the reload. DataContext must already be a
        /// MallSettingsModel or the cast throws. Resets the tab label to the translated "Country"
        /// and then reloads countries.
        /// </summary>
        public async void RefreshData()
        {
            _parentModel = (MallSettingsModel) DataContext;
            _model = _parentModel.LocationSectionPageModel;

            _model.SelectedTabName = Globalization.Translate("Country");

            await InitData();
        }

        /// <summary>
        /// The clicked button's DataContext is the country row. Cities are loaded before the tab
        /// switches, so the City tab opens with its list already filled, and the City button is
        /// only revealed once that load finishes.
        /// </summary>
        private async void OpenCity(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            _model = _parentModel.LocationSectionPageModel;

            var country = (ObservableLocationCountry)((Button)sender).DataContext;
            _model.SelectedCountry = country;

            await InitCityData(country.Name);

            TabView.SelectedTab = TabCity;
            CityButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Counties are requested by both the city's CountryName and its own Name, because a city
        /// name alone does not identify the parent.
        /// </summary>
        private async void OpenCounty(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            _model = _parentModel.LocationSectionPageModel;


            var city = (ObservableLocationCity)((Button)sender).DataContext;
            _model.SelectedCity = city;

            await InitCountyData(city.CountryName, city.Name);
            _model.SelectedTabName = Globalization.Translate("County");
            TabView.SelectedTab = TabCounty;

            CountyButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Districts need all three ancestor names, which are taken from the county row itself.
        /// </summary>
        private async void OpenDistrict(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            _model = _parentModel.LocationSectionPageModel;

            var county = (ObservableLocationCounty)((Button)sender).DataContext;
            _model.SelectedCounty = county;

            await InitDistrictData(county.CountryName, county.CityName, county.Name);
            _model.SelectedTabName = Globalization.Translate("District");
            TabView.SelectedTab = TabDistrict;

            DistrictButton.Visibility = Visibility.Visible;
        }

        public async Task InitData()
        {
            // Empties the country list right away, so the view shows nothing while the request is
            // pending.
            _model.LocationCountry = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationCountry>();

            var result = await Location.Countries();
            if (result.IsSuccessStatusCode)
            {
                var resultList = result.Result.ToList();
                // Wraps each result in an observable row and sorts it alphabetically by Name.
                _model.LocationCountry = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationCountry>(resultList.Select(x => new ObservableLocationCountry(x)).OrderBy(u => u.Name).ToList());
                // Clears the city, county and district lists and hides their header buttons,
                // because any earlier drill-down no longer matches the fresh country list.
                _model.LocationCity = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationCity>();
                _model.LocationCounty = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationCounty>();
                _model.LocationDistrict = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationDistrict>();

                CityButton.Visibility = Visibility.Hidden;
                CountyButton.Visibility = Visibility.Hidden;
                DistrictButton.Visibility = Visibility.Hidden;
            }
            else
            {
                // On a failed request the model keeps the empty collection that was set before the
                // call.
                var resultList = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationCountry>();
            }
        }

        public async Task InitCityData(string countryName)
        {
            // Empties the city list before the request, so a failed load leaves no cities from a
            // previously selected country.
            _model.LocationCity = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationCity>();

            var result = await Location.Cities(countryName);
            if (result.IsSuccessStatusCode)
            {
                var resultList = result.Result.ToList();
                _model.LocationCity = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationCity>(resultList.Select(x => new ObservableLocationCity(x)).OrderBy(c => c.Name).ToList());
                // Clears the county and district lists, because they belonged to the previously
                // selected city.
                _model.LocationCounty = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationCounty>();
                _model.LocationDistrict = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationDistrict>();
            }
            else
            {
                var resultList = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationCity>();
            }
        }

        public async Task InitCountyData(string countryName, string cityName)
        {
            // Same pattern as the city load: clear first, fill on success, then empty the district
            // list.
            _model.LocationCounty = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationCounty>();

            var result = await Location.Counties(countryName, cityName);
            if (result.IsSuccessStatusCode)
            {
                var resultList = result.Result.ToList();
                _model.LocationCounty = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationCounty>(resultList.Select(x => new ObservableLocationCounty(x)).OrderBy(c => c.Name).ToList());
                _model.LocationDistrict = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationDistrict>();
            }
            else
            {
                var resultList = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationCounty>();
            }
        }



        public async Task InitDistrictData(string countryName, string cityName, string countyName)
        {
            // The deepest level, so nothing below it needs clearing.
            _model.LocationDistrict = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationDistrict>();

            var result = await Location.Districts(countryName, cityName, countyName);
            if (result.IsSuccessStatusCode)
            {
                var resultList = result.Result.ToList();
                _model.LocationDistrict = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationDistrict>(resultList.Select(x => new ObservableLocationDistrict(x)).OrderBy(c => c.Name).ToList());
            }
            else
            {
                var resultList = new System.Collections.ObjectModel.ObservableCollection<ObservableLocationDistrict>();
            }
        }

        /// <summary>
        /// These Add handlers run the model's modal commands with a null parameter. They use
        /// whatever _model was last read from DataContext, so RefreshData or one of the other
        /// handlers must have run first.
        /// </summary>
        private void AddCountry_Click(object sender, RoutedEventArgs e)
        {
            _model.OpenCountryModalCommand.Execute(null);
        }

        private void AddCity_OnClick(object sender, RoutedEventArgs e)
        {
            _model.OpenCityModalCommand.Execute(null);
        }

        private void AddCounty_OnClick(object sender, RoutedEventArgs e)
        {
            _model.OpenCountyModalCommand.Execute(null);
        }

        private void AddDistrict_OnClick(object sender, RoutedEventArgs e)
        {
            _model.OpenDistrictModalCommand.Execute(null);
        }

        /// <summary>
        /// Passes the clicked element itself as the command parameter, so the command can tell
        /// which row opened the context menu.
        /// </summary>
        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _model.OpenLocationContextMenuItemsCommand.Execute(sender);
        }

        /// <summary>
        /// Unlike the other delete handlers, this one sends the country's Name to the delete
        /// command rather than the row object. It still records the row as SelectedCountry first.
        /// </summary>
        private void MenuIDeleteItem_Click(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            _model = _parentModel.LocationSectionPageModel;

            var country = (ObservableLocationCountry)((MenuItem)sender).DataContext;
            _model.SelectedCountry = country;
            _model.LocationCountryDeleteCommand.Execute(country.Name);
        }

        private void MenuIDeleteCityItem_Click(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            _model = _parentModel.LocationSectionPageModel;

            var city = (ObservableLocationCity)((MenuItem)sender).DataContext;
            _model.SelectedCity = city;
            _model.LocationCityDeleteCommand.Execute(city);
        }

        private void MenuIDeleteCountyItem_Click(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            _model = _parentModel.LocationSectionPageModel;

            var county = (ObservableLocationCounty)((MenuItem)sender).DataContext;
            _model.SelectedCounty = county;
            _model.LocationCountyDeleteCommand.Execute(county);
        }

        private void MenuIDeleteDistrictItem_Click(object sender, RoutedEventArgs e)
        {
            _parentModel = (MallSettingsModel)DataContext;
            _model = _parentModel.LocationSectionPageModel;

            var district = (ObservableLocationDistrict)((MenuItem)sender).DataContext;
            _model.SelectedDistrict = district;
            _model.LocationDistrictDeleteCommand.Execute(district);
        }
    }
}
