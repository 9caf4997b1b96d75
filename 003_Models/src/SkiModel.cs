/*
 * Response shape with a success flag, an error code, a data object holding net price and currency
 * as strings, and an object-typed error message.
 */
#nullable disable

#pragma warning disable IDE1006

namespace Models;

public class Data
{
    public string netPrice { get; set; }

    public string currency { get; set; }
}

public class SkiData
{
    public Data data { get; set; }

    public bool isSuccess { get; set; }

    public int errorTypeCode { get; set; }

    public object errorMessage { get; set; }
}
