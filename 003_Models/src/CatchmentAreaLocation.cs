namespace Models
{
    /// <summary>
    /// A county or district counted in a catchment area, named down from its country.
    /// </summary>
    public class CatchmentAreaLocation
    {
        public int CatchmentAreaId { get; set; }

        public string CountryName { get; set; }

        public string CityName { get; set; }

        public string CountyName { get; set; }

        public string DistrictName { get; set; }

        public int? Population { get; set; }
    }
}
