/*
 * County record placed by country and city names rather than ids; its nullable Population is
 * marked ReadOnly.
 */
#nullable disable

#pragma warning disable IDE1006

namespace Models;

public class LocationCounty
{
    public string CityName { get; set; }

    public string CountryName { get; set; }

    public string Name { get; set; }

    [ReadOnly]
    public int? Population { get; set; }
}
