/*
 * Builds a dialing entry from a prefix and an ISO region code, deriving a plus form, a flag image
 * path and an English country name in the constructor.
 */
using System.Globalization;

namespace Models
{
    public class CountryCode
    {
        public string PrefixWithPlus { get; set; }
        public string Prefix { get; set; }
        public string Iso { get; set; }
        public string CountryName { get; set; }
        public string Flag { get; set; }

        public CountryCode(string prefix, string iso)
        {
            this.PrefixWithPlus = "+" + prefix;
            this.Prefix = prefix;
            this.Iso = iso;
            // The code is lower-cased for the file name, so iso "US" gives a path ending in
            // "/Flags/us.png"; a null iso throws here, before the try.
            this.Flag = "/Apollo;component/Images/Flags/" + iso.ToLower() + ".png";

            try
            {
                // RegionInfo throws on codes it does not know, so the name falls back to the code
                // itself; "US" gives "United States".
                this.CountryName = new RegionInfo(iso).EnglishName;
            }
            catch
            {
                this.CountryName = iso;
            }
        }
    }
}
