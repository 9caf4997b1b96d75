using System.IO;
using System.Linq;
using System.Reflection;

namespace Apollo.Properties
{
    /// <summary>
    /// Resources shipped inside the program.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The fallback translation list (Localization.json): a JSON array of entries with
        /// cultureCode, name and value, used when the translation service cannot be reached.
        /// </summary>
        internal static string _localization
        {
            get
            {
                var assembly = Assembly.GetExecutingAssembly();
                var name = assembly.GetManifestResourceNames().Single(x => x.EndsWith("Localization.json"));
                using var reader = new StreamReader(assembly.GetManifestResourceStream(name));
                return reader.ReadToEnd();
            }
        }
    }
}
