/*
 * Holds the member being edited and the option lists for its address fields, and drives a cascade
 * of country, city, county and district lookups. Changing a higher level on the member reloads the
 * next list from the location service and clears the member's lower levels. Each Init method also
 * empties the lists below its own level. InitLocationCountries is the starting point and resets
 * every lower list before loading countries.
 */
using Models;
using System.Collections.Generic;
using System.Linq;

namespace Apollo.Windows.Main.Screens.Information.Sheets.Member.Sections
{
    public class MemberDetailsModel : Observable
    {
        #region Private Fields

        private IList<string> _locationCities;
        private IList<string> _locationCounties;
        private IList<string> _locationCountries;
        private IList<string> _locationDistricts;
        private Observables.ObservableMember _member;
        private IList<NameValue> _occupations;
        private IList<NameValue> _memberTypes;

        #endregion Private Fields

        #region Public Constructors

        public MemberDetailsModel(Observables.ObservableMember member)
        {
            _member = member;
            _member.PropertyChanged += (s, e) =>
            {
                // Skipped while the member is reverting, so restoring old values neither triggers
                // reloads nor wipes the restored lower levels.
                if (_member.IsReverting)
                    return;

                switch (e.PropertyName)
                {
                    // A new country reloads cities and clears city, county and district, since
                    // those belonged to the previous country; InitLocationCities reads CountryName
                    // before its first await, so it sees the new value.
                    case nameof(_member.CountryName):
                        InitLocationCities();
                        _member.CityName = null;
                        _member.CountyName = null;
                        _member.DistrictName = null;
                        break;

                    // A new city reloads counties and clears county and district; with a null
                    // city, InitLocationCounties only empties the district list and returns.
                    case nameof(_member.CityName):
                        InitLocationCounties();
                        _member.CountyName = null;
                        _member.DistrictName = null;
                        break;

                    // A new county reloads districts and clears the district; with an empty
                    // county, InitLocationDistricts returns without touching the list.
                    case nameof(_member.CountyName):
                        InitLocationDistricts();
                        _member.DistrictName = null;
                        break;
                }
            };
        }

        #endregion Public Constructors

        #region Public Properties

        public IList<string> LocationCities
        {
            get => _locationCities;
            set
            {
                _locationCities = value;
                OnPropertyChanged(nameof(LocationCities));
            }
        }

        public IList<string> LocationCounties
        {
            get => _locationCounties;
            set
            {
                _locationCounties = value;
                OnPropertyChanged(nameof(LocationCounties));
            }
        }

        public IList<string> LocationCountries
        {
            get => _locationCountries;
            set
            {
                _locationCountries = value;
                OnPropertyChanged(nameof(LocationCountries));
            }
        }

        public IList<string> LocationDistricts
        {
            get => _locationDistricts;
            set
            {
                _locationDistricts = value;
                OnPropertyChanged(nameof(LocationDistricts));
            }
        }

        public Observables.ObservableMember Member
        {
            get => _member;
            set
            {
                _member = value;
                OnPropertyChanged(nameof(Member));
            }
        }

        public IList<NameValue> Occupations
        {
            get => _occupations;
            set
            {
                _occupations = value;
                OnPropertyChanged(nameof(Occupations));
            }
        }

        public IList<NameValue> MemberTypes
        {
            get => _memberTypes;
            set
            {
                _memberTypes = value;

                OnPropertyChanged(nameof(MemberTypes));
            }
        }

        /// <summary>
        /// Accepts every item for any search text, so the autocomplete never narrows its list by
        /// what was typed.
        /// </summary>
        public System.Windows.Controls.AutoCompleteFilterPredicate<object> CountryCodeFilter => (searchText, obj) => true;
        #endregion Public Properties

        #region Public Methods

        public async void InitLocationCities()
        {
            // Lower lists are emptied before the lookup, so counties and districts from the old
            // country are not offered while cities load.
            LocationCounties = new List<string>();
            LocationDistricts = new List<string>();
            // A blank or whitespace-only country returns here and leaves LocationCities as it was.
            if (string.IsNullOrWhiteSpace(_member.CountryName))
                return;

            var getLocationCitiesResult = await ApolloServiceProxy.Location.Cities(_member.CountryName);
            // A null Result makes the list null rather than empty; the status code is not
            // consulted.
            LocationCities = getLocationCitiesResult.Result?.Select(x => x.Name).ToList();
        }

        public async void InitLocationCounties()
        {
            LocationDistricts = new List<string>();
            // This uses IsNullOrEmpty, so a whitespace-only name still reaches the service, unlike
            // the country check in InitLocationCities.
            if (string.IsNullOrEmpty(_member.CountryName) || string.IsNullOrEmpty(_member.CityName))
                return;

            var getLocationCountiesResult =
                await ApolloServiceProxy.Location.Counties(_member.CountryName, _member.CityName);
            LocationCounties = getLocationCountiesResult.Result?.Select(x => x.Name).ToList();
        }

        public async void InitLocationCountries()
        {
            // All lower lists are reset first, since a new country list replaces any cities,
            // counties and districts shown.
            LocationCities = new List<string>();
            LocationCounties = new List<string>();
            LocationDistricts = new List<string>();

            var getLocationCountriesResult = await ApolloServiceProxy.Location.Countries();
            LocationCountries = getLocationCountriesResult.Result?.Select(x => x.Name).ToList();
        }

        public async void InitLocationDistricts()
        {
            // Returns without touching LocationDistricts unless country, city and county are all
            // set; the city and county loaders empty it beforehand.
            if (string.IsNullOrEmpty(_member.CountryName) ||
                         string.IsNullOrEmpty(_member.CityName) || string.IsNullOrEmpty(_member.CountyName))
                return;

            var getLocationDistrictsResult = await ApolloServiceProxy.Location.Districts(_member.CountryName,
                                _member.CityName, _member.CountyName);

            // A failing status gives an empty list, while a success with a null Result still gives
            // null.
            LocationDistricts = !getLocationDistrictsResult.IsSuccessStatusCode
                ? new List<string>()
                : getLocationDistrictsResult.Result?.Select(x => x.Name).ToList();
        }

        #endregion Public Methods
    }
}
