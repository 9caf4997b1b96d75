/*
 * Holds a fixed table of named color palettes and copies chosen shades from it into the
 * application-wide WPF resource dictionary, so that anything looking up the shared color and brush
 * keys picks up the current theme. A caller picks a primary hue and an accent hue by name, and
 * ChangeResources pulls a fixed set of shades from each and writes them under well-known resource
 * keys. SetRegistryColors is the start-up path: it reads both hue names from the registry, falls
 * back to defaults when they are absent, and then applies them. The two Get methods reduce every
 * palette to one representative shade, which suits a hue chooser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Apollo.Helpers;

namespace Apollo
{
    /// <summary>
    /// Keeps no state beyond its read-only palette table, so separate instances behave the same;
    /// every effect on the running application goes through Application.Current.Resources, which
    /// all instances share.
    /// </summary>
    internal sealed class ColorManager
    {

        #region Private Functions

        

        /// <summary>
        /// Outer keys are lowercase hue names with no separators, 16 in all, and lookups use the
        /// default case-sensitive string comparer, so "Red" or "deep-orange" will not match. Each
        /// inner palette holds the same 14 shade keys: ten numeric tints from "50" (lightest) to
        /// "900" (darkest), and four "a" shades, "a100", "a200", "a400" and "a700". ChangeResources
        /// and the two Get methods index the shades "100", "500" to "900", "a200" and "a700"
        /// directly with no existence check, so any hue added here needs at least those keys or
        /// those calls throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, Color>> _colorDictionary = new Dictionary<string, Dictionary<string, Color>>
        {
            {
                "red", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(255, 235, 238) },
                    { "100", Color.FromRgb(255, 205, 210) },
                    { "200", Color.FromRgb(239, 154, 154) },
                    { "300", Color.FromRgb(229, 115, 115) },
                    { "400", Color.FromRgb(239, 83, 80) },
                    { "500", Color.FromRgb(244, 67, 54) },
                    { "600", Color.FromRgb(229, 57, 53) },
                    { "700", Color.FromRgb(211, 47, 47) },
                    { "800", Color.FromRgb(198, 40, 40) },
                    { "900", Color.FromRgb(183, 28, 28) },
                    { "a100", Color.FromRgb(255, 138, 128) },
                    { "a200", Color.FromRgb(255, 82, 82) },
                    { "a400", Color.FromRgb(255, 23, 68) },
                    { "a700", Color.FromRgb(213, 0, 0) }
                }
            },
            {
                "pink", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(252, 228, 236) },
                    { "100", Color.FromRgb(248, 187, 208) },
                    { "200", Color.FromRgb(244, 143, 177) },
                    { "300", Color.FromRgb(240, 98, 146) },
                    { "400", Color.FromRgb(236, 64, 122) },
                    { "500", Color.FromRgb(233, 30, 99) },
                    { "600", Color.FromRgb(216, 27, 96) },
                    { "700", Color.FromRgb(194, 24, 91) },
                    { "800", Color.FromRgb(173, 20, 87) },
                    { "900", Color.FromRgb(136, 14, 79) },
                    { "a100", Color.FromRgb(255, 128, 171) },
                    { "a200", Color.FromRgb(255, 64, 129) },
                    { "a400", Color.FromRgb(245, 0, 87) },
                    { "a700", Color.FromRgb(197, 17, 98) }
                }
            },
            {
                "purple", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(243, 229, 245) },
                    { "100", Color.FromRgb(225, 190, 231) },
                    { "200", Color.FromRgb(206, 147, 216) },
                    { "300", Color.FromRgb(186, 104, 200) },
                    { "400", Color.FromRgb(171, 71, 188) },
                    { "500", Color.FromRgb(156, 39, 176) },
                    { "600", Color.FromRgb(142, 36, 170) },
                    { "700", Color.FromRgb(123, 31, 162) },
                    { "800", Color.FromRgb(106, 27, 154) },
                    { "900", Color.FromRgb(74, 20, 140) },
                    { "a100", Color.FromRgb(234, 128, 252) },
                    { "a200", Color.FromRgb(224, 64, 251) },
                    { "a400", Color.FromRgb(213, 0, 249) },
                    { "a700", Color.FromRgb(170, 0, 255) }
                }
            },
            {
                "deeppurple", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(237, 231, 246) },
                    { "100", Color.FromRgb(209, 196, 233) },
                    { "200", Color.FromRgb(179, 157, 219) },
                    { "300", Color.FromRgb(149, 117, 205) },
                    { "400", Color.FromRgb(126, 87, 194) },
                    { "500", Color.FromRgb(103, 58, 183) },
                    { "600", Color.FromRgb(94, 53, 177) },
                    { "700", Color.FromRgb(81, 45, 168) },
                    { "800", Color.FromRgb(69, 39, 160) },
                    { "900", Color.FromRgb(49, 27, 146) },
                    { "a100", Color.FromRgb(179, 136, 255) },
                    { "a200", Color.FromRgb(124, 77, 255) },
                    { "a400", Color.FromRgb(101, 31, 255) },
                    { "a700", Color.FromRgb(98, 0, 234) }
                }
            },
            {
                "indigo", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(232, 234, 246) },
                    { "100", Color.FromRgb(197, 202, 233) },
                    { "200", Color.FromRgb(159, 168, 218) },
                    { "300", Color.FromRgb(121, 134, 203) },
                    { "400", Color.FromRgb(92, 107, 192) },
                    { "500", Color.FromRgb(63, 81, 181) },
                    { "600", Color.FromRgb(57, 73, 171) },
                    { "700", Color.FromRgb(48, 63, 159) },
                    { "800", Color.FromRgb(40, 53, 147) },
                    { "900", Color.FromRgb(26, 35, 126) },
                    { "a100", Color.FromRgb(140, 158, 255) },
                    { "a200", Color.FromRgb(83, 109, 254) },
                    { "a400", Color.FromRgb(61, 90, 254) },
                    { "a700", Color.FromRgb(48, 79, 254) }
                }
            },
            {
                "blue", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(227, 242, 253) },
                    { "100", Color.FromRgb(187, 222, 251) },
                    { "200", Color.FromRgb(144, 202, 249) },
                    { "300", Color.FromRgb(100, 181, 246) },
                    { "400", Color.FromRgb(66, 165, 245) },
                    { "500", Color.FromRgb(33, 150, 243) },
                    { "600", Color.FromRgb(30, 136, 229) },
                    { "700", Color.FromRgb(25, 118, 210) },
                    { "800", Color.FromRgb(21, 101, 192) },
                    { "900", Color.FromRgb(13, 71, 161) },
                    { "a100", Color.FromRgb(130, 177, 255) },
                    { "a200", Color.FromRgb(68, 138, 255) },
                    { "a400", Color.FromRgb(41, 121, 255) },
                    { "a700", Color.FromRgb(41, 98, 255) }
                }
            },
            {
                "lightblue", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(225, 245, 254) },
                    { "100", Color.FromRgb(179, 229, 252) },
                    { "200", Color.FromRgb(129, 212, 250) },
                    { "300", Color.FromRgb(79, 195, 247) },
                    { "400", Color.FromRgb(41, 182, 246) },
                    { "500", Color.FromRgb(3, 169, 244) },
                    { "600", Color.FromRgb(3, 155, 229) },
                    { "700", Color.FromRgb(2, 136, 209) },
                    { "800", Color.FromRgb(2, 119, 189) },
                    { "900", Color.FromRgb(1, 87, 155) },
                    { "a100", Color.FromRgb(128, 216, 255) },
                    { "a200", Color.FromRgb(64, 196, 255) },
                    { "a400", Color.FromRgb(0, 176, 255) },
                    { "a700", Color.FromRgb(0, 145, 234) }
                }
            },
            {
                "cyan", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(224, 247, 250) },
                    { "100", Color.FromRgb(178, 235, 242) },
                    { "200", Color.FromRgb(128, 222, 234) },
                    { "300", Color.FromRgb(77, 208, 225) },
                    { "400", Color.FromRgb(38, 198, 218) },
                    { "500", Color.FromRgb(0, 188, 212) },
                    { "600", Color.FromRgb(0, 172, 193) },
                    { "700", Color.FromRgb(0, 151, 167) },
                    { "800", Color.FromRgb(0, 131, 143) },
                    { "900", Color.FromRgb(0, 96, 100) },
                    { "a100", Color.FromRgb(132, 255, 255) },
                    { "a200", Color.FromRgb(24, 255, 255) },
                    { "a400", Color.FromRgb(0, 229, 255) },
                    { "a700", Color.FromRgb(0, 184, 212) }
                }
            },
            {
                "teal", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(224, 242, 241) },
                    { "100", Color.FromRgb(178, 223, 219) },
                    { "200", Color.FromRgb(128, 203, 196) },
                    { "300", Color.FromRgb(77, 182, 172) },
                    { "400", Color.FromRgb(38, 166, 154) },
                    { "500", Color.FromRgb(0, 150, 136) },
                    { "600", Color.FromRgb(0, 137, 123) },
                    { "700", Color.FromRgb(0, 121, 107) },
                    { "800", Color.FromRgb(0, 105, 92) },
                    { "900", Color.FromRgb(0, 77, 64) },
                    { "a100", Color.FromRgb(167, 255, 235) },
                    { "a200", Color.FromRgb(100, 255, 218) },
                    { "a400", Color.FromRgb(29, 233, 182) },
                    { "a700", Color.FromRgb(0, 191, 165) }
                }
            },
            {
                "green", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(232, 245, 233) },
                    { "100", Color.FromRgb(200, 230, 201) },
                    { "200", Color.FromRgb(165, 214, 167) },
                    { "300", Color.FromRgb(129, 199, 132) },
                    { "400", Color.FromRgb(102, 187, 106) },
                    { "500", Color.FromRgb(76, 175, 80) },
                    { "600", Color.FromRgb(67, 160, 71) },
                    { "700", Color.FromRgb(56, 142, 60) },
                    { "800", Color.FromRgb(46, 125, 50) },
                    { "900", Color.FromRgb(27, 94, 32) },
                    { "a100", Color.FromRgb(185, 246, 202) },
                    { "a200", Color.FromRgb(105, 240, 174) },
                    { "a400", Color.FromRgb(0, 230, 118) },
                    { "a700", Color.FromRgb(0, 200, 83) }
                }
            },
            {
                "lightgreen", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(241, 248, 233) },
                    { "100", Color.FromRgb(220, 237, 200) },
                    { "200", Color.FromRgb(197, 225, 165) },
                    { "300", Color.FromRgb(174, 213, 129) },
                    { "400", Color.FromRgb(156, 204, 101) },
                    { "500", Color.FromRgb(139, 195, 74) },
                    { "600", Color.FromRgb(124, 179, 66) },
                    { "700", Color.FromRgb(104, 159, 56) },
                    { "800", Color.FromRgb(85, 139, 47) },
                    { "900", Color.FromRgb(51, 105, 30) },
                    { "a100", Color.FromRgb(204, 255, 144) },
                    { "a200", Color.FromRgb(178, 255, 89) },
                    { "a400", Color.FromRgb(118, 255, 3) },
                    { "a700", Color.FromRgb(100, 221, 23) }
                }
            },
            {
                "lime", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(249, 251, 231) },
                    { "100", Color.FromRgb(240, 244, 195) },
                    { "200", Color.FromRgb(230, 238, 156) },
                    { "300", Color.FromRgb(220, 231, 117) },
                    { "400", Color.FromRgb(212, 225, 87) },
                    { "500", Color.FromRgb(205, 220, 57) },
                    { "600", Color.FromRgb(192, 202, 51) },
                    { "700", Color.FromRgb(175, 180, 43) },
                    { "800", Color.FromRgb(158, 157, 36) },
                    { "900", Color.FromRgb(130, 119, 23) },
                    { "a100", Color.FromRgb(244, 255, 129) },
                    { "a200", Color.FromRgb(238, 255, 65) },
                    { "a400", Color.FromRgb(198, 255, 0) },
                    { "a700", Color.FromRgb(174, 234, 0) }
                }
            },
            {
                "yellow", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(255, 253, 231) },
                    { "100", Color.FromRgb(255, 249, 196) },
                    { "200", Color.FromRgb(255, 245, 157) },
                    { "300", Color.FromRgb(255, 241, 118) },
                    { "400", Color.FromRgb(255, 238, 88) },
                    { "500", Color.FromRgb(255, 235, 59) },
                    { "600", Color.FromRgb(253, 216, 53) },
                    { "700", Color.FromRgb(251, 192, 45) },
                    { "800", Color.FromRgb(249, 168, 37) },
                    { "900", Color.FromRgb(245, 127, 23) },
                    { "a100", Color.FromRgb(255, 255, 141) },
                    { "a200", Color.FromRgb(255, 255, 0) },
                    { "a400", Color.FromRgb(255, 234, 0) },
                    { "a700", Color.FromRgb(255, 214, 0) }
                }
            },
            {
                "amber", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(255, 248, 225) },
                    { "100", Color.FromRgb(255, 236, 179) },
                    { "200", Color.FromRgb(255, 224, 130) },
                    { "300", Color.FromRgb(255, 213, 79) },
                    { "400", Color.FromRgb(255, 202, 40) },
                    { "500", Color.FromRgb(255, 193, 7) },
                    { "600", Color.FromRgb(255, 179, 0) },
                    { "700", Color.FromRgb(255, 160, 0) },
                    { "800", Color.FromRgb(255, 143, 0) },
                    { "900", Color.FromRgb(255, 111, 0) },
                    { "a100", Color.FromRgb(255, 229, 127) },
                    { "a200", Color.FromRgb(255, 215, 64) },
                    { "a400", Color.FromRgb(255, 196, 0) },
                    { "a700", Color.FromRgb(255, 171, 0) }
                }
            },
            {
                "orange", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(255, 243, 224) },
                    { "100", Color.FromRgb(255, 224, 178) },
                    { "200", Color.FromRgb(255, 204, 128) },
                    { "300", Color.FromRgb(255, 183, 77) },
                    { "400", Color.FromRgb(255, 167, 38) },
                    { "500", Color.FromRgb(255, 152, 0) },
                    { "600", Color.FromRgb(251, 140, 0) },
                    { "700", Color.FromRgb(245, 124, 0) },
                    { "800", Color.FromRgb(239, 108, 0) },
                    { "900", Color.FromRgb(230, 81, 0) },
                    { "a100", Color.FromRgb(255, 209, 128) },
                    { "a200", Color.FromRgb(255, 171, 64) },
                    { "a400", Color.FromRgb(255, 145, 0) },
                    { "a700", Color.FromRgb(255, 109, 0) }
                }
            },
            {
                "deeporange", new Dictionary<string, Color>
                {
                    { "50", Color.FromRgb(251, 233, 231) },
                    { "100", Color.FromRgb(255, 204, 188) },
                    { "200", Color.FromRgb(255, 171, 145) },
                    { "300", Color.FromRgb(255, 138, 101) },
                    { "400", Color.FromRgb(255, 112, 67) },
                    { "500", Color.FromRgb(255, 87, 34) },
                    { "600", Color.FromRgb(244, 81, 30) },
                    { "700", Color.FromRgb(230, 74, 25) },
                    { "800", Color.FromRgb(216, 67, 21) },
                    { "900", Color.FromRgb(191, 54, 12) },
                    { "a100", Color.FromRgb(255, 158, 128) },
                    { "a200", Color.FromRgb(255, 110, 64) },
                    { "a400", Color.FromRgb(255, 61, 0) },
                    { "a700", Color.FromRgb(221, 44, 0) }
                }
            }
        };

        #endregion

        /// <summary>
        /// Both names must be outer keys of the palette table; the same hue may be passed for both.
        /// The primary hue supplies the dark-to-mid shades and a light tint, and the accent hue
        /// supplies a strong shade and a lighter one.
        /// </summary>
        public void ChangeResources(string primary, string accent)
        {
            // Both names are checked before any resource is written. A bad accent name therefore
            // leaves the previous theme fully in place, not half replaced. A null name makes
            // TryGetValue throw ArgumentNullException, not this exception.
            if (!_colorDictionary.TryGetValue(primary, out var primaryColors))
                throw new Exception("Primary color not found (" + primary + ")");

            // Reached only once the primary name has matched, so the message names only the accent
            // argument that failed.
            if (!_colorDictionary.TryGetValue(accent, out var accentColors))
                throw new Exception("Accent color not found (" + accent + ")");

            // Indexer assignment on the resource dictionary adds the key or replaces an existing
            // value. Elements that resolve these keys dynamically update on the next lookup, while
            // statically resolved references keep the value they already read. For example,
            // ChangeResources("indigo", "pink") sets PrimaryColor-500 to (63, 81, 181) and
            // AccentColor to (197, 17, 98).
            Application.Current.Resources["PrimaryColor-900"] = primaryColors["900"];
            Application.Current.Resources["PrimaryColor-700"] = primaryColors["700"];
            Application.Current.Resources["PrimaryColor-600"] = primaryColors["600"];
            Application.Current.Resources["PrimaryColor-500"] = primaryColors["500"];
            // The "100" tint is exposed only as a Color; no matching brush key is written for it
            // here.
            Application.Current.Resources["LightPrimaryColor"] = primaryColors["100"];
            // Accent keys use the "a" shades, not the numeric ones. With accent "pink",
            // AccentColor becomes a700 (197, 17, 98) and LightAccentColor becomes a200 (255, 64,
            // 129). Only a700 also gets a brush below.
            Application.Current.Resources["AccentColor"] = accentColors["a700"];
            Application.Current.Resources["LightAccentColor"] = accentColors["a200"];
            // Brushes are built as new objects from the same Color values written above, so each
            // Color key and its brush key always carry the same shade after a call. Each call
            // replaces the brush objects instead of recoloring the old ones.
            Application.Current.Resources["PrimaryBrush-900"] = new SolidColorBrush(primaryColors["900"]);
            Application.Current.Resources["PrimaryBrush-700"] = new SolidColorBrush(primaryColors["700"]);
            Application.Current.Resources["PrimaryBrush-600"] = new SolidColorBrush(primaryColors["600"]);
            Application.Current.Resources["PrimaryBrush-500"] = new SolidColorBrush(primaryColors["500"]);
            Application.Current.Resources["AccentBrush"] = new SolidColorBrush(accentColors["a700"]);
        }

        /// <summary>
        /// Builds a new dictionary on every call, one entry per hue, so callers may change the
        /// result without touching the palette table; Color is a struct, so the values are copies.
        /// Each hue is represented by its "500" shade, the same shade ChangeResources writes as
        /// PrimaryColor-500.
        /// </summary>
        public Dictionary<string, Color> GetPrimaryColorDictionary()
        {
            // For example, the "teal" entry maps to (0, 150, 136). The keys are the same names
            // that ChangeResources accepts, so a key picked from this result can be passed
            // straight back in as the primary argument.
            return _colorDictionary.ToDictionary(c => c.Key, c => c.Value["500"]);
        }

        /// <summary>
        /// Mirrors GetPrimaryColorDictionary but represents each hue by its "a700" shade, the shade
        /// that ChangeResources writes as AccentColor and AccentBrush.
        /// </summary>
        public Dictionary<string, Color> GetAccentColorDictionary()
        {
            // For example, the "amber" entry maps to (255, 171, 0). As with the primary version,
            // every hue is included, so any hue can serve as an accent.
            return _colorDictionary.ToDictionary(c => c.Key, c => c.Value["a700"]);
        }

        /// <summary>
        /// Applies the saved theme. Both registry reads happen before anything is written, and all
        /// validation and writing is left to ChangeResources, so an unknown stored name throws from
        /// there and leaves the current resources untouched.
        /// </summary>
        public void SetRegistryColors()
        {
            // The null-coalescing fallback covers only a null result from ReadValue; a stored name
            // that is not a table key, including one that differs only in case, is passed on as it
            // is and makes ChangeResources throw.
            string primaryColor = RegistryHelper.ReadValue(@"QUANODOR.Apollo\ThemeColors", "PrimaryColor") ?? "deeporange";

            // The value stored under "SecondaryColor" becomes the accent argument. Its fallback,
            // "amber", is a key in the palette table, so when neither value is stored the pair
            // applied is "deeporange" primary with "amber" accent.
            string secondaryColor = RegistryHelper.ReadValue(@"QUANODOR.Apollo\ThemeColors", "SecondaryColor") ?? "amber";

            // A fresh instance builds its own copy of the palette table with the same contents.
            // Because the resources it writes are application-wide, the outcome matches calling
            // ChangeResources on this instance.
            ColorManager cm = new ColorManager();

            // Any exception from ChangeResources is not caught here and reaches the caller of
            // SetRegistryColors.
            cm.ChangeResources(primaryColor, secondaryColor);
        }
    }
}
