/*
 * Country record holding only a name, which the city, county and district records repeat as
 * CountryName.
 */
#nullable disable


#pragma warning disable IDE1006

namespace Models;

public class LocationCountry
{
    public string Name { get; set; }
}
