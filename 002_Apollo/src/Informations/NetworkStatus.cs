using System.Net.NetworkInformation;

namespace Apollo.Informations
{
    /// <summary>
    /// Whether any network connection is up, and an event when that changes.
    /// </summary>
    public static class NetworkStatus
    {
        static NetworkStatus()
        {
            NetworkChange.NetworkAvailabilityChanged += (s, e) =>
                AvailabilityChanged?.Invoke(null, new NetworkStatusChangedArgs(e.IsAvailable));
        }

        public static bool IsAvailable => NetworkInterface.GetIsNetworkAvailable();

        public static event NetworkStatusChangedHandler AvailabilityChanged;
    }
}
