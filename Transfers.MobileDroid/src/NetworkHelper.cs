/*
 * Answers whether the device has internet access and whether any of its active connections is
 * Wi-Fi.
 */
using System.Linq;
using Xamarin.Essentials;

namespace Transfers.MobileDroid
{
    public static class NetworkHelper
    {
        public static bool isConnected()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        public static bool isWiFi()
        {
            return Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi);
        }
    }
}
