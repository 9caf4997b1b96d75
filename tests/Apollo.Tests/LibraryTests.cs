using System;
using System.Linq;
using System.Threading.Tasks;
using LocalizationService;
using OmegaHelper;
using RavenClientProxy;
using SharpRaven;
using Xunit;

namespace Apollo.Tests
{
    public class GlobalizationTests
    {
        /// <summary>
        /// Cancel maps to "Abort" in en-US so that an English fallback can be told apart from the
        /// key coming back as it is. tr-TR has only Save.
        /// </summary>
        private const string Fallback = @"[
            {""cultureCode"":""en-US"",""name"":""Save"",""value"":""Save""},
            {""cultureCode"":""en-US"",""name"":""Cancel"",""value"":""Abort""},
            {""cultureCode"":""tr-TR"",""name"":""Save"",""value"":""Kaydet""}]";

        [Fact]
        public async Task UnreachableServiceLoadsTheFallbackAndMissesFallBackToEnglish()
        {
            // The translation service cannot be reached from here, so the given JSON is the source.
            await Globalization.InitializeAsync(Fallback);

            // The key is padded with spaces and still finds the tr-TR entry, so lookup must
            // tolerate surrounding whitespace.
            Assert.Equal("Kaydet", " Save ".Translate("tr-TR"));
            // tr-TR has no Cancel, so the en-US value comes back rather than the key.
            Assert.Equal("Abort", "Cancel".Translate("tr-TR"));
            // A key that no culture has comes back unchanged.
            Assert.Equal("Unknown", "Unknown".Translate("tr-TR"));
            // de-DE has no entries at all, so the en-US value is returned.
            Assert.Equal("Save", "Save".Translate("de-DE"));
        }
    }

    public class SentryTests
    {
        private static (string Dsn, SharpRaven.Data.SentryEvent Event)[] SentFor(Exception exception)
        {
            // Sent is shared by every capture in the run. It is locked while read and filtered by
            // the exception instance, so other tests' events are never counted here.
            lock (RavenClient.Sent)
                return RavenClient.Sent.Where(s => s.Event.Exception == exception).ToArray();
        }

        [Fact]
        public void ExceptionsAreRoutedBySourceAndSource905IsDropped()
        {
            var service = new Exception("service") { Source = "Service" };
            var unknown = new Exception("unknown") { Source = "SomewhereElse" };
            var dropped = new Exception("dropped") { Source = "905" };

            service.CaptureException(null, "M1");
            unknown.CaptureExceptionAsync(new() { { "Key", "Value" } }, "M2");
            dropped.CaptureException(null, "M3");

            var sent = Assert.Single(SentFor(service));
            // Source "Service" goes to the DSN containing API_HANDLED, and the passed mall code
            // arrives as the MALLCODE tag.
            Assert.Contains("API_HANDLED", sent.Dsn);
            Assert.Equal("M1", sent.Event.Tags["MALLCODE"]);
            var fallback = Assert.Single(SentFor(unknown));
            // Any other source goes to the API_UNHANDLED DSN.
            Assert.Contains("API_UNHANDLED", fallback.Dsn);
            // The extra pairs passed to the capture end up in the exception's Data.
            Assert.Equal("Value", unknown.Data["Key"]);
            // Source "905" produces no event at all.
            Assert.Empty(SentFor(dropped));
        }
    }

    public class OmegaEncoderTests
    {
        [Fact]
        public void EncodeAndEncryptAreUndoneByDecodeAndDecrypt()
        {
            // Any key works as long as the same one is used both ways. The values cover zero, a
            // negative and int.MaxValue.
            var key = new byte[] { 0x12, 0xA4, 0x5C, 0xF0 };
            foreach (var value in new[] { 0, 1, 123456789, -42, int.MaxValue })
            {
                Assert.Equal(value, OmegaEncoder.Decode(OmegaEncoder.Encode(value, key), key));
            }

            foreach (var value in new[] { 0L, 987654321012L, -7L })
            {
                // Even 0 changes under Encrypt, so no value passes through as it is.
                Assert.NotEqual(value, OmegaEncoder.Encrypt(value));
                Assert.Equal(value, OmegaEncoder.Decrypt(OmegaEncoder.Encrypt(value)));
            }
        }
    }

    public class DictionariesTests
    {
        [Fact]
        public void EverySmsTriggerTypeThePickerOffersHasItsPlaceholders()
        {
            var placeholders = Models.Dictionaries.Instance.SmsTriggerPlaceholders;

            // Every entry the picker lists must have its int value as a key in
            // SmsTriggerPlaceholders. The entry's key is the failure message.
            Assert.All(Models.Dictionaries.Instance.SmsTriggerType, x => Assert.True(placeholders.ContainsKey((int)x.Value), x.Key));
        }
    }
}
