/*
 * Removes from a string every character that is invalid in file names or paths, matching them all
 * with one regex character class.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace Apollo.Helpers
{
    public static class InvalidCharacterHelper
    {
        public static string Replace(string value)
        {
            var invalid = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());

            var replace = new Regex("[" + Regex.Escape(invalid) + "]");

            return replace.Replace(value, string.Empty);

        }
    }
}
