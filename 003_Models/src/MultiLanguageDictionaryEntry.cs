/*
 * Pairs a key with any value and translates the key on every read of Name, using
 * Globalization.Translate and the calling thread's current culture.
 */
using System.Globalization;
using System.Threading;
using LocalizationService;

namespace Models
{
    public class MultiLanguageDictionaryEntry
    {
        public MultiLanguageDictionaryEntry(string key, object value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Uses the one string as both key and value.
        /// </summary>
        public MultiLanguageDictionaryEntry(string item)
        {
            Key = item;
            Value = item;
        }

        public CultureInfo CultureInfo => Thread.CurrentThread.CurrentCulture;

        public string Key { get; }

        /// <summary>
        /// A null, empty or whitespace key gives null without calling Translate.
        /// </summary>
        public string Name => !string.IsNullOrWhiteSpace(Key) ? Globalization.Translate(Key, CultureInfo) : null;

        public object Value { get; private set; }
    }
}
