using Apollo.Windows.Main;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Apollo
{
    public static class Extensions
    {
        /// <summary>
        /// Normalises text for loose matching. Null or empty input gives an empty string. Otherwise
        /// the text is lowercased, Turkish letters are mapped to ASCII, and spaces, hyphens,
        /// quotes, underscores and question marks are removed. For example, "Çarşı Mağaza" becomes
        /// "carsimagaza".
        /// </summary>
        public static string ComparableSituation(this string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }

            return source.ToLower().ReplaceTurkishChar().Replace(" ", "").Replace("-", "").Replace("\"", "").Replace("'", "").Replace("_", "").Replace("?", "");
        }

        /// <summary>
        /// Maps the twelve Turkish-specific letters to their ASCII counterparts, so the string
        /// length never changes. A null string throws.
        /// </summary>
        public static string ReplaceTurkishChar(this string str)
        {
            return str.Replace('İ', 'I')
                .Replace('ı', 'i')
                .Replace('Ğ', 'G')
                .Replace('ğ', 'g')
                .Replace('Ü', 'U')
                .Replace('ü', 'u')
                .Replace('Ş', 'S')
                .Replace('ş', 's')
                .Replace('Ö', 'O')
                .Replace('ö', 'o')
                .Replace('Ç', 'C')
                .Replace('ç', 'c');
        }

        public static T GetChild<T>(this Decorator parent) where T : class
        {
            return parent.Child as T;
        }

        /// <summary>
        /// Throws if the panel has no children, and returns null if the first child is not a T.
        /// </summary>
        public static T GetFirstChild<T>(this Panel parent) where T : class
        {
            return parent.Children[0] as T;
        }

        /// <summary>
        /// Walks the tree depth-first and lazily. A match is yielded before its own descendants,
        /// which are still searched. A null root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    var child = VisualTreeHelper.GetChild(depObj, i);
                    if (child is T t)
                    {
                        yield return t;
                    }

                    foreach (var childOfChild in child.FindVisualChildren<T>())
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Skips any item whose key appears in other. Because set.Add fails for keys already seen,
        /// repeated keys in source also keep only their first item. The set persists across
        /// enumerations, so a second pass over the result yields nothing already yielded. With null
        /// other, source is returned unchanged, duplicates included.
        /// </summary>
        public static IEnumerable<TSource> ExceptBy<TSource, TKey>(this IEnumerable<TSource> source, IEnumerable<TSource> other, Func<TSource, TKey> keySelector)
        {
            if (other != null)
            {
                var set = new HashSet<TKey>(other.Select(keySelector));
                return source.Where(item => set.Add(keySelector(item)));
            }

            return source;
        }

        /// <summary>
        /// Returns the element's top-left corner in screen coordinates. The element must be
        /// connected to a presentation source, or PointToScreen throws.
        /// </summary>
        public static Point GetPosition(this Visual element)
        {
            return element.PointToScreen(new Point());
        }

        public static T HideLoading<T>(this T element) where T : UIElement
        {
            UserControlPropertyExtensions.SetIsLoading(element, false);
            return element;
        }

        /// <summary>
        /// Hidden still reserves layout space, unlike Collapsed.
        /// </summary>
        public static void SetAllChildrenToInvisible(this Panel panel)
        {
            foreach (UIElement child in panel.Children)
            {
                child.Visibility = Visibility.Hidden;
            }
        }

        public static void SetAllChildZIndicesToZero(this Panel panel)
        {
            foreach (UIElement child in panel.Children)
            {
                Panel.SetZIndex(child, 0);
            }
        }

        /// <summary>
        /// Centres the cursor on the element, truncating to whole pixels. An element at (100,200)
        /// sized 80×30 puts the cursor at (140,215).
        /// </summary>
        public static void SetMousePositionToElements(this Control element)
        {
            var point = element.GetPosition();
            var x = (int)(point.X + element.ActualWidth / 2);
            var y = (int)(point.Y + element.ActualHeight / 2);
            NativeMethods.SetCursorPos(x, y);
        }

        public static T ShowLoading<T>(this T element) where T : UIElement
        {
            UserControlPropertyExtensions.SetIsLoading(element, true);
            return element;
        }

        public static Selectable<T> ToSelectable<T>(this T obj)
        {
            return new Selectable<T>(obj);
        }

        /// <summary>
        /// A null string, a non-integer or a value outside the long range gives false. Surrounding
        /// whitespace and a leading sign are accepted.
        /// </summary>
        public static bool IsNumeric(this string text)
        {
            return long.TryParse(text, out _);
        }

        /// <summary>
        /// Any '-' anywhere rejects the text, while "+5" and "0" pass. A null string throws at
        /// Contains.
        /// </summary>
        public static bool IsPossitiveNumeric(this string text)
        {
            if (text.Contains("-"))
            {
                return false;
            }

            return long.TryParse(text, out _);
        }

        /// <summary>
        /// Edit distance, where "kitten" to "sitting" gives 3. If either argument is null or empty,
        /// the result is 0.
        /// </summary>
        public static int LevenshteinCompute(this string s, string t)
        {
            if (string.IsNullOrEmpty(s) || string.IsNullOrEmpty(t))
            {
                return 0;
            }

            var n = s.Length;
            var m = t.Length;
            var d = new int[n + 1, m + 1];

            if (n == 0)
            {
                return m;
            }

            if (m == 0)
            {
                return n;
            }

            // Row and column zero hold the cost of reaching an empty prefix.
            for (var i = 0; i <= n; d[i, 0] = i++)
            {
            }

            for (var j = 0; j <= m; d[0, j] = j++)
            {
            }

            for (var i = 1; i <= n; i++)
            {
                for (var j = 1; j <= m; j++)
                {
                    var cost = t[j - 1] == s[i - 1] ? 0 : 1;

                    // The three candidates are deletion, insertion and substitution, each of which
                    // costs one; a matching character costs nothing.
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
                }
            }

            return d[n, m];
        }
    }
}
