/*
 * Immutable record for one translated string, bound from the JSON fields cultureCode, name and
 * value through the marked constructor; Globalization groups these by culture and keys them by
 * name.
 */
using Newtonsoft.Json;

namespace LocalizationService {
    public struct LocalizationEntry {
        [JsonProperty("cultureCode")]
        public string CultureCode {
            get;
        }

        [JsonProperty("name")]
        public string Name {
            get;
        }

        [JsonProperty("value")]
        public string Value {
            get;
        }

        [JsonConstructor]
        public LocalizationEntry(string cultureCode, string name, string value) {
            CultureCode = cultureCode;
            Name = name;
            Value = value;
        }
    }
}
