using Microsoft.Win32;

namespace Apollo.Helpers
{
    /// <summary>
    /// Settings kept in the current user's registry, under Software\QUANODOR.Apollo. Sub keys
    /// are given from that program key on, e.g. "QUANODOR.Apollo\Proxy".
    /// </summary>
    public static class RegistryHelper
    {
        private const string ProgramKey = "QUANODOR.Apollo";

        public static string DataCenter
        {
            get => ReadValue(ProgramKey, nameof(DataCenter));
            set => WriteValue(ProgramKey, nameof(DataCenter), value);
        }

        public static string MallCode
        {
            get => ReadValue(ProgramKey, nameof(MallCode));
            set => WriteValue(ProgramKey, nameof(MallCode), value);
        }

        public static string Culture
        {
            get => ReadValue(ProgramKey, nameof(Culture));
            set => WriteValue(ProgramKey, nameof(Culture), value);
        }

        /// <summary>
        /// Kept like the card printer: the Name value of its own sub key.
        /// </summary>
        public static string DefaultCouponPrinter
        {
            get => ReadValue(ProgramKey + @"\DefaultCouponPrinter", "Name");
            set => WriteValue(ProgramKey + @"\DefaultCouponPrinter", "Name", value);
        }

        /// <summary>
        /// The system proxy as set in Windows' Internet settings, usually "host:port".
        /// </summary>
        public static string WindowsProxy
        {
            get
            {
                using var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings");
                return key?.GetValue("ProxyServer")?.ToString();
            }
        }

        /// <summary>
        /// Null when the key or the value is missing.
        /// </summary>
        public static string ReadValue(string subKey, string name)
        {
            using var key = Registry.CurrentUser.OpenSubKey(@"Software\" + subKey);
            return key?.GetValue(name)?.ToString();
        }

        /// <summary>
        /// Creates the key when missing; a null value deletes the value, so it reads back as null.
        /// </summary>
        public static void WriteValue(string subKey, string name, string value)
        {
            using var key = Registry.CurrentUser.CreateSubKey(@"Software\" + subKey);
            if (value == null) key.DeleteValue(name, false);
            else key.SetValue(name, value);
        }
    }
}
