/*
 * Applies the culture named by State.CurrentCultureInfo to the current thread's formatting and UI
 * culture and to LocalizationService. It always returns true.
 */
using System.Threading;
using System.Globalization;
using System;

namespace Apollo.Helpers
{
    public static class AppCultureHelper
    {
        public static bool Set()
        {
            CultureInfo cultureInfo;
            // Any exception while reading the state or building the culture, such as an unknown
            // name, leads to the en-US fallback.
            try
            {
                cultureInfo = new CultureInfo(State.CurrentCultureInfo.Name);
            }
            catch (Exception)
            {
                cultureInfo = new CultureInfo("en-US"); //  Culture par défaut
            }

            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            LocalizationService.Globalization.CurrentCulture = cultureInfo.Name;
            return true;
        }
    }
}
