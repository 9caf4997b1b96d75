/*
 * Loads culture-keyed translation tables once and answers string lookups against them through
 * extension methods. The parameterless InitializeAsync fetches a JSON list of entries over HTTP,
 * first through a proxy with the default network credentials and then directly. It caches a copy
 * in per-assembly isolated storage and falls back to that cache when both requests fail. The
 * string overload falls back further to caller-supplied JSON. Entries are grouped into the shared
 * _lookup table that Translate reads, and IsInitialized stops later calls from reloading.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json;

using RavenClientProxy;

namespace LocalizationService {
    public static class Globalization {
        private static string TranslationServiceAddress {
            get {
                return "https://translation-host.example/translation/apollo";
            }
        }

        /// <summary>
        /// Culture name used by the single-argument Translate; it is read on every call, so
        /// changing it affects later lookups at once.
        /// </summary>
        public static string CurrentCulture { get; set; } = "en-US";

        /// <summary>
        /// Culture code to (key to translated value); null until one of the InitializeAsync
        /// overloads succeeds.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> _lookup;

        private static bool IsInitialized {
            get; set;
        }

        public static async Task InitializeAsync(string jsonString) {
            try {
                await InitializeAsync();
            } catch(Exception) {
                // Any failure of the service-and-cache path, including the InvalidDataException
                // raised on an empty result, lands here, and the caller's JSON is used instead.
                var result = DeserializeFromString<IList<LocalizationEntry>>(jsonString);

                if(result == null || result.Any() == false) {
                    throw new InvalidDataException();
                }

                // Same grouping as the parameterless overload; ToDictionary throws on a duplicate
                // name within one culture or on a null key, so such input fails the whole
                // initialization.
                _lookup =
                    result.GroupBy(d =>
                        d.CultureCode).ToDictionary(g =>
                            g.Key, g =>
                                g.ToDictionary(
                                    e =>
                                    e.Name, e =>
                                        e.Value));

                IsInitialized = true;
            }
        }

        public static async Task InitializeAsync() {
            // Once set, later calls return without contacting the service; a failed load leaves it
            // false, so the next call tries again.
            if(IsInitialized == true) {
                return;
            }

            // Network errors do not surface here because LoadFromServiceAsync falls back to the
            // cached copy; an empty list means both sources gave nothing.
            var result = await LoadFromServiceAsync();
            if(result == null || result.Any() == false) {
                throw new InvalidDataException();
            }

            _lookup =
                result.GroupBy(d =>
                    d.CultureCode).ToDictionary(g =>
                        g.Key, g =>
                            g.ToDictionary(
                                e =>
                                e.Name, e =>
                                    e.Value));

            IsInitialized = true;
        }

        public static string Translate(this string text) {
            return text.Translate(CurrentCulture);
        }

        public static string Translate(this string text, CultureInfo cultureInfo) {
            return text.Translate(cultureInfo.Name);
        }

        /// <summary>
        /// Trims first, so keys are matched without surrounding whitespace and an untranslated
        /// result comes back trimmed; a null text throws on Trim.
        /// </summary>
        public static string Translate(this string text, string culture) {
            text = text.Trim();

            // A missing table is only reported, not fatal: the lookup below then returns the
            // trimmed text unchanged.
            if(IsInitialized == false) {
                Sentry.CaptureException(new Exception("Translation dictionary not loaded !!!"),
                    new Dictionary<string, object> {
                        {"TranslationText", text},
                        {"TranslationCulture", culture}
                    }, "Globalization");
            }

            // An unknown culture returns the text directly, without trying the en-US fallback.
            if(_lookup == null || _lookup.TryGetValue(culture, out var dict) == false) {
                return text;
            }

            while(true) {
                // Translation dictionary contains language and key
                // Return language/key value
                if(dict.TryGetValue(text, out var result)) {
                    return result;
                }

                // If we are already at code neutral, or the translation is not found,
                // return untranslated text
                if(culture == "en-US") {
                    return text;
                }

                // Reached the language neutral section and have not found a translation.
                // Set this culture as default, so we don't try a search on the next iteration
                culture = "en-US";
                // Example: "de-DE" lacks the key, so culture becomes "en-US" and dict is replaced;
                // the next pass returns the en-US value or, failing that, the text at the en-US
                // check.
                if(_lookup.TryGetValue(culture, out dict) == false) {
                    return text;
                }
            }
        }

        /// <summary>
        /// Task.Yield returns control to the caller before the synchronous Json.NET read runs;
        /// disposing the readers also closes the passed stream.
        /// </summary>
        private static async Task<T> DeserializeFromStreamAsync<T>(Stream stream) {
            await Task.Yield();
            var serializer = new JsonSerializer();
            using(var sr = new StreamReader(stream))
            using(var jsonTextReader = new JsonTextReader(sr)) {
                return serializer.Deserialize<T>(jsonTextReader);
            }
        }

        private static T DeserializeFromString<T>(string jsonString) {
            return JsonConvert.DeserializeObject<T>(jsonString);
        }

        private static async Task<IList<LocalizationEntry>> LoadFromServiceAsync() {
            IList<LocalizationEntry> result;
            try {
                try{
                    // First attempt goes through a proxy with the current user's network
                    // credentials; any failure here, including a body that does not parse, leads
                    // to one retry with a plain HttpClient.
                    var handler = new HttpClientHandler() {UseProxy = true, Proxy = new WebProxy() {UseDefaultCredentials = true, Credentials = CredentialCache.DefaultNetworkCredentials}};
                    using (var client = new HttpClient(handler)) {
                        result = await DeserializeFromStreamAsync<IList<LocalizationEntry>>(await client.GetStreamAsync(TranslationServiceAddress));
                    }
                }
                catch (Exception) {
                    using (var client = new HttpClient()) {
                        result = await DeserializeFromStreamAsync<IList<LocalizationEntry>>(await client.GetStreamAsync(TranslationServiceAddress));
                    }
                }

                // Only a successful download refreshes the cache.
                WriteLocalStorage(result);
                return result;
            } catch(Exception e) {
                try {
                    Sentry.CaptureException(e, null, "Globalization");
                } finally {
                    // In finally so the cache is still read if reporting throws; that exception
                    // then propagates instead of the return.
                    result = await LoadFromIsoStore();
                }
                return result;
            }
        }

        private static void WriteLocalStorage(IList<LocalizationEntry> result) {
            // Processes whose application domain is named "Service" neither write nor read the
            // cache.
            if(AppDomain.CurrentDomain.FriendlyName.Equals("Service", StringComparison.OrdinalIgnoreCase)) {
                return;
            }

            try {
                using(var isoStore = IsolatedStorageFile.GetUserStoreForAssembly()) {
                    // FileMode.Create replaces any earlier cache with the whole serialized list on
                    // one line.
                    using(var writer = new StreamWriter(new IsolatedStorageFileStream("melverio-translates.txt", FileMode.Create, isoStore))) {
                        writer.WriteLine(JsonConvert.SerializeObject(result));
                    }
                }
            } catch(IOException) {
            } catch(Exception e) {
                Sentry.CaptureException(e, null, "Globalization");
            }
        }

        private static async Task<IList<LocalizationEntry>> LoadFromIsoStore() {
            // Same "Service" check as WriteLocalStorage; the empty list makes InitializeAsync
            // throw InvalidDataException.
            if(AppDomain.CurrentDomain.FriendlyName.Equals("Service", StringComparison.OrdinalIgnoreCase)) {
                return new List<LocalizationEntry>();
            }

            try {
                using(var isoStore = IsolatedStorageFile.GetUserStoreForAssembly()) {
                    // FileMode.Open throws when no cache was ever written; that is caught and
                    // reported below.
                    var fs = new IsolatedStorageFileStream("melverio-translates.txt",
                        FileMode.Open,
                        isoStore);
                    using(var sr = new StreamReader(fs)) {
                        return await DeserializeFromStreamAsync<IList<LocalizationEntry>>(sr.BaseStream);
                    }
                }
            } catch(Exception e) {
                Sentry.CaptureException(e, null, "Globalization");
            }

            // Reached after any read failure; callers treat the empty list as no data.
            return new List<LocalizationEntry>();
        }
    }
}
