using System.Collections.Generic;
using System.Globalization;
using Apollo.Helpers;
using Apollo.Observables;
using Models;

namespace Apollo
{
    /// <summary>
    /// The signed-in session: token, user, current mall and the malls the user may switch to.
    /// </summary>
    public static class State
    {
        public static string JsonWebToken { get; set; }

        public static UserTokenInfo CurrentUserTokenInfo { get; set; }

        public static ObservableMall CurrentMallInfo { get; set; }

        /// <summary>
        /// Mall code to mall name.
        /// </summary>
        public static Dictionary<string, string> Malls { get; set; }

        /// <summary>
        /// The user's culture once signed in; before that, the culture stored at the last sign-in,
        /// which throws when none is stored.
        /// </summary>
        public static CultureInfo CurrentCultureInfo =>
            CurrentUserTokenInfo != null ? CurrentUserTokenInfo.CultureObject : new CultureInfo(RegistryHelper.Culture);

        /// <summary>
        /// Information users handle gifts only where the mall allows it; other levels always may.
        /// </summary>
        public static bool GiftAuthorized =>
            CurrentUserTokenInfo.Level != UserLevel.InformationUser || CurrentMallInfo.CanInformationUserAuthorizedGifts;

        public static bool GiftImageAuthorization => CurrentMallInfo.CanInformationUserAuthorizedToEditGiftImages;
    }
}
