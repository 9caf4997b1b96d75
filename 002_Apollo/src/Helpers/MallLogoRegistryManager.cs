namespace Apollo.Helpers
{
    /// <summary>
    /// Keeps the current mall's logo in the registry as raw image bytes, so the login window can
    /// show it before anyone signs in.
    /// </summary>
    public static class MallLogoRegistryManager
    {
        /// <summary>
        /// Null when no logo has been stored.
        /// </summary>
        public static byte[] GetRegistryBytes() => RegistryHelper.MallLogo;

        /// <summary>
        /// Downloads the visual and stores its bytes. A mall without a logo, or a logo that could
        /// not be read, leaves no stored logo.
        /// </summary>
        public static async void SetRegistryBytes(int? visualId)
        {
            var bytes = visualId.HasValue ? (await ApolloServiceProxy.Content.GetBytes(visualId.Value)).Result : null;
            RegistryHelper.MallLogo = bytes;
        }
    }
}
