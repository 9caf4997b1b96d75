/*
 * MallDetailsSection snaps an AutoCompleteBox's text to a matching list item when the box loses
 * focus. MallDetailsModel wraps an ObservableMall and keeps the country, city and county name
 * lists in step with the mall's selections. A CountryName change reloads cities and clears the
 * city and county, and a CityName change reloads counties and clears the county. The model also
 * loads email providers and exposes a table of whole-hour offsets.
 */
using Apollo.NavigationBases;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ApolloServiceProxy;
using Models;
using LocalizationService;
using System.Globalization;
using Apollo.Observables;

namespace Apollo.Windows.Main.Screens.MallSettings.Sheets.Sections
{
    /// <summary>
    /// Interaction logic for MallDetailsSection.xaml
    /// </summary>
    public partial class MallDetailsSection : Sheet
    {
        public MallDetailsSection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Empty text clears the selection. Otherwise the first item that starts with the typed
        /// text, ignoring case in the current culture, is selected and its full name replaces the
        /// text; for example "ank" becomes "Ankara". When nothing matches, or ItemsSource is not a
        /// List&lt;string&gt;, both the selection and the text become null.
        /// </summary>
        private void OnAutoComplateLostFocus(object sender, RoutedEventArgs e)
        {
            var box = (AutoCompleteBox)sender;
            var boxItems = box.ItemsSource as List<string>;
            if (string.IsNullOrEmpty(box.Text))
            {
                box.SelectedItem = null;
            }
            else
            {
                var newItem = boxItems?.FirstOrDefault(x => x.StartsWith(box.Text, true, CultureInfo.CurrentCulture));

                box.SelectedItem = newItem;
                box.Text = newItem;
            }
        }
    }

    public class MallDetailsModel : Models.Observable
    {
        private IList<string> _locationCities;

        private IList<string> _locationCounties;

        private IList<string> _locationCountries;

        private Dictionary<string, int> _timezoneOffsets;

        public Dictionary<string, int> TimezoneOffsets
        {
            // Builds a new dictionary on every read, with 26 entries from "-11" through "0" to
            // "+14". Only positive keys get an explicit "+" sign.
            get
            {
                _timezoneOffsets = new Dictionary<string, int>();
                for (int i = -11; i <= 14; i++)
                {
                    if (i > 0)
                        _timezoneOffsets.Add($"+{i}", i);
                    else
                        _timezoneOffsets.Add($"{i}", i);
                }
                return _timezoneOffsets;
            }
            set
            {
                _timezoneOffsets = value;
                OnPropertyChanged("TimezoneOffsets");
            }
        }

        private Observables.ObservableMall _mall;

        public MallDetailsModel(ObservableMall mall)
        {
            Mall = mall;

            // Clearing CityName inside this handler raises another CityName change, which
            // re-enters the switch. That call to InitLocationCounties returns early because the
            // city is now empty.
            Mall.PropertyChanged += (s, e) =>
            {
                // While the mall is reverting, restored values must not trigger list reloads or
                // wipe the dependent city and county fields.
                if (Mall.IsReverting)
                    return;

                switch (e.PropertyName)
                {
                    case "CountryName":
                        {
                            InitLocationCities();
                            _mall.CityName = null;
                            _mall.CountyName = null;
                            break;
                        }
                    case "CityName":
                        {
                            InitLocationCounties();
                            _mall.CountyName = null;
                            break;
                        }
                }
            };

            // These loaders are async void and are not awaited, so the lists fill in whatever
            // order their requests complete.
            InitLocationCountries();
            InitLocationCities();
            InitLocationCounties();
            InitEmailProviders();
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

        public IList<string> LocationCountries
        {
            get => _locationCountries;
            set
            {
                _locationCountries = value;
                OnPropertyChanged("LocationCountries");
            }
        }

        /// <summary>
        /// Init Locaton cities
        /// </summary>
        public async void InitLocationCities()
        {
            // Clears counties first. If no country is set, the method returns and leaves
            // LocationCities as it was.
            LocationCounties = new List<string>();

            if (string.IsNullOrEmpty(_mall.CountryName))
                return;
            var citiesRes = await Location.Cities(_mall.CountryName);

            // A null Result sets LocationCities to null rather than to an empty list.
            LocationCities = citiesRes.Result?.Select(x => x.Name).ToList();
        }

        /// <summary>
        /// Init Locaton counties
        /// </summary>
        public async void InitLocationCounties()
        {
            // Counties are looked up by country and city together, so both must be non-empty.
            if (string.IsNullOrEmpty(_mall.CountryName) || string.IsNullOrEmpty(_mall.CityName))
                return;
            var countiesRes = await Location.Counties(_mall.CountryName, _mall.CityName);

            LocationCounties = countiesRes.Result?.Select(x => x.Name).ToList();
        }

        /// <summary>
        /// Init Locaton countries
        /// </summary>
        public async void InitLocationCountries()
        {
            // Empties the dependent lists before the country request is sent.
            LocationCities = new List<string>();
            LocationCounties = new List<string>();

            var result = await Location.Countries();

            LocationCountries = result.Result?.Select(x => x.Name).ToList();
        }

        private List<Models.EmailProvider> _emailProviders;


        public List<Models.EmailProvider> EmailProviders
        {
            get => _emailProviders;
            set
            {
                _emailProviders = value;
                OnPropertyChanged("EmailProviders");
            }
        }

        /// <summary>
        /// Fills EmailProviders from the service; a null Result leaves the property null.
        /// </summary>
        private async void InitEmailProviders()
        {
            var listResult = await ApolloServiceProxy.EmailProvider.GetList();
            EmailProviders = listResult.Result?.ToList();
        }

        public ObservableMall Mall
        {
            get => _mall;
            set
            {
                _mall = value;
                OnPropertyChanged("Mall");
            }
        }
    }
}
