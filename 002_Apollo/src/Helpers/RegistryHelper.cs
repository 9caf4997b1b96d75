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
        /// The current mall's logo as raw image bytes; null when none is stored.
        /// </summary>
        public static byte[] MallLogo
        {
            get => ReadRaw(ProgramKey, nameof(MallLogo)) as byte[];
            set => WriteValue(ProgramKey, nameof(MallLogo), value);
        }

        /// <summary>
        /// The card layout values of the card printer's sub key; the defaults apply until Login
        /// saves them.
        /// </summary>
        public static string CardPrinterTopMargin => ReadValue(ProgramKey + @"\DefaultCardPrinter", "TopMargin") ?? "165";
        public static string CardPrinterLeftMargin => ReadValue(ProgramKey + @"\DefaultCardPrinter", "LeftMargin") ?? "40";
        public static string CardPrinterFontSize => ReadValue(ProgramKey + @"\DefaultCardPrinter", "FontSize") ?? "18";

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
        public static string ReadValue(string subKey, string name) => ReadRaw(subKey, name)?.ToString();

        private static object ReadRaw(string subKey, string name)
        {
            using var key = Registry.CurrentUser.OpenSubKey(@"Software\" + subKey);
            return key?.GetValue(name);
        }

        /// <summary>
        /// Creates the key when missing; a null value deletes the value, so it reads back as null.
        /// A byte array is stored as binary.
        /// </summary>
        public static void WriteValue(string subKey, string name, object value)
        {
            using var key = Registry.CurrentUser.CreateSubKey(@"Software\" + subKey);
            if (value == null) key.DeleteValue(name, false);
            else key.SetValue(name, value);
        }
    }
}
