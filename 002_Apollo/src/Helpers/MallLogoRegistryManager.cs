using Microsoft.Win32;

namespace Apollo.Helpers
{
    /// <summary>
    /// Keeps the current mall's logo in the registry as raw image bytes, so the login window can
    /// show it before anyone signs in.
    /// </summary>
    public static class MallLogoRegistryManager
    {
        private const string SubKey = @"Software\QUANODOR.Apollo";
        private const string ValueName = "MallLogo";

        /// <summary>
        /// Null when no logo has been stored.
        /// </summary>
        public static byte[] GetRegistryBytes()
        {
            using var key = Registry.CurrentUser.OpenSubKey(SubKey);
            return key?.GetValue(ValueName) as byte[];
        }

        /// <summary>
        /// Downloads the visual and stores its bytes. A mall without a logo, or a logo that could
        /// not be read, leaves no stored logo.
        /// </summary>
        public static async void SetRegistryBytes(int? visualId)
        {
            var bytes = visualId.HasValue ? (await ApolloServiceProxy.Content.GetBytes(visualId.Value)).Result : null;
            using var key = Registry.CurrentUser.CreateSubKey(SubKey);
            if (bytes == null) key.DeleteValue(ValueName, false);
            else key.SetValue(ValueName, bytes, RegistryValueKind.Binary);
        }
    }
}
