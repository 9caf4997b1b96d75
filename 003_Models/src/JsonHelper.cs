/*
 * Extension methods that turn any object into JSON text and JSON text back into a typed object,
 * using Newtonsoft.Json defaults or the given formatting or settings.
 */
using Newtonsoft.Json;
using System;

namespace Models
{
    public static class JsonHelper
    {
        public static string ToJson(this object obj)
        {
            // A null object gives an empty string, never the JSON literal null; the two overloads
            // below do the same.
            return obj != null ? JsonConvert.SerializeObject(obj) : String.Empty;
        }

        public static string ToJson(this object obj, Formatting formatting)
        {
            return obj != null ? JsonConvert.SerializeObject(obj, formatting) : String.Empty;
        }

        public static string ToJson(this object obj, JsonSerializerSettings settings)
        {
            return obj != null ? JsonConvert.SerializeObject(obj, settings) : String.Empty;
        }

        public static T ToObject<T>(this string json)
        {
            // Null or empty text returns default(T), such as null or 0; whitespace-only text still
            // goes to the deserializer.
            return !string.IsNullOrEmpty(json) ? JsonConvert.DeserializeObject<T>(json) : default(T);
        }
    }
}
