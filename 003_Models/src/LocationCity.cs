/*
 * City record placed within a country by name; Population is nullable and marked ReadOnly.
 */
#nullable disable

#pragma warning disable IDE1006

namespace Models;

public class LocationCity
{
    public string CountryName { get; set; }

    public string Name { get; set; }

    [ReadOnly]
    public int? Population { get; set; }
}
