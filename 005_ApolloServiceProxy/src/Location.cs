using System.Collections.Generic;
using System.Threading.Tasks;

namespace ApolloServiceProxy
{
    /// <summary>
    /// The place lists (countries, their cities, counties and districts). Each level is named by
    /// its own name together with the names of the levels above it, all sent as query values.
    /// </summary>
    public static class Location
    {
        public static async Task<ApiResult<IEnumerable<Models.LocationCountry>>> Countries()
        {
            // The country list takes no query values.
            return await HttpBase.Get<IEnumerable<Models.LocationCountry>>("Location/Country");
        }

        public static async Task<ApiResult<IEnumerable<Models.LocationCity>>> Cities(string countryName)
        {
            // Cities are narrowed by the country name alone. The tests seed cities of two
            // countries and expect only the named country's city back.
            return await HttpBase.Get<IEnumerable<Models.LocationCity>>("Location/City/?countryName=" + countryName.ToUrlString());
        }

        public static async Task<ApiResult<IEnumerable<Models.LocationCounty>>> Counties(string countryName, string cityName)
        {
            // A county is asked for under both its country name and its city name.
            return await HttpBase.Get<IEnumerable<Models.LocationCounty>>(
                $"Location/County/?countryName={countryName.ToUrlString()}&cityName={cityName.ToUrlString()}");
        }

        public static async Task<ApiResult<IEnumerable<Models.LocationDistrict>>> Districts(string countryName, string cityName, string countyName)
        {
            return await HttpBase.Get<IEnumerable<Models.LocationDistrict>>(
                $"Location/District/?countryName={countryName.ToUrlString()}&cityName={cityName.ToUrlString()}&countyName={countyName.ToUrlString()}");
        }

        public static async Task<ApiResult<bool>> Create(IEnumerable<Models.LocationCountry> countries)
        {
            // The whole list goes in one request. No body is read back, so the result rests on the
            // status alone.
            var response = await HttpBase.PostRaw("Location/Country", countries);
            // Result is true only for a success status. On failure StatusCode tells the caller
            // which status came back.
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> CreateCity(string countryName, IEnumerable<Models.LocationCity> cities)
        {
            // The country comes from the query value, not from each city's own CountryName.
            var response = await HttpBase.PostRaw("Location/City/?countryName=" + countryName.ToUrlString(), cities);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> CreateCounty(string countryName, string cityName, IEnumerable<Models.LocationCounty> counties)
        {
            var response = await HttpBase.PostRaw(
                $"Location/County/?countryName={countryName.ToUrlString()}&cityName={cityName.ToUrlString()}", counties);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> CreateDistrict(string countryName, string cityName, string countyName, IEnumerable<Models.LocationDistrict> districts)
        {
            var response = await HttpBase.PostRaw(
                $"Location/District/?countryName={countryName.ToUrlString()}&cityName={cityName.ToUrlString()}&countyName={countyName.ToUrlString()}", districts);
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        /// <summary>
        /// The server answers 444 while the place is still in use; that status is passed on as it
        /// is, like every other.
        /// </summary>
        public static async Task<ApiResult<bool>> DeleteCountry(string countryName)
        {
            // The level being deleted is sent as "name", while the levels above keep their own
            // keys.
            var response = await HttpBase.DeleteRaw("Location/Country/?name=" + countryName.ToUrlString());
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> DeleteCity(string countryName, string cityName)
        {
            // The city is sent as "name" and its country as "countryName".
            var response = await HttpBase.DeleteRaw($"Location/City/?countryName={countryName.ToUrlString()}&name={cityName.ToUrlString()}");
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> DeleteCounty(string countryName, string cityName, string countyName)
        {
            var response = await HttpBase.DeleteRaw(
                $"Location/County/?countryName={countryName.ToUrlString()}&cityName={cityName.ToUrlString()}&name={countyName.ToUrlString()}");
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }

        public static async Task<ApiResult<bool>> DeleteDistrict(string countryName, string cityName, string countyName, string districtName)
        {
            var response = await HttpBase.DeleteRaw(
                $"Location/District/?countryName={countryName.ToUrlString()}&cityName={cityName.ToUrlString()}&countyName={countyName.ToUrlString()}&name={districtName.ToUrlString()}");
            // All four names are needed; the district itself goes as "name".
            return new ApiResult<bool>(response.IsSuccessStatusCode, response.StatusCode, response.IsSuccessStatusCode);
        }
    }
}
