// Stand-in for Xamarin.Essentials (device implementation): the network state of the stand-in device.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public enum ConnectionProfile
    {
        Unknown = 0,
        Bluetooth = 1,
        Cellular = 2,
        Ethernet = 3,
        WiFi = 4
    }

    public static class Connectivity
    {
        /// <summary>
        /// Online by default; the setter (not in the real API) lets a host or test take the device offline.
        /// </summary>
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;

        /// <summary>
        /// WiFi while connected in any way, none when offline.
        /// </summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles
        {
            get
            {
                if (NetworkAccess == NetworkAccess.None || NetworkAccess == NetworkAccess.Unknown)
                {
                    return new ConnectionProfile[0];
                }
                return new[] { ConnectionProfile.WiFi };
            }
        }
    }
}
