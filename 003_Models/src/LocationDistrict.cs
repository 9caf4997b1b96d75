/*
 * District record placed by country, city and county names; unlike city and county, its nullable
 * Population carries no ReadOnly attribute.
 */
#nullable disable


#pragma warning disable IDE1006

namespace Models;

public class LocationDistrict
{
    public string CityName { get; set; }

    public string CountryName { get; set; }

    public string CountyName { get; set; }

    public string Name { get; set; }

    public int? Population { get; set; }
}
