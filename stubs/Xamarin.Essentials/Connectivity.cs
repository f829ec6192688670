// Stand-in for Xamarin.Essentials.Connectivity. This machine has no radio to watch: the host switches the network
// with the two settable statics NetworkAccess (Internet = on, None = off) and ConnectionProfiles (WiFi, Cellular...).
// Setting either to a new value raises ConnectivityChanged, as the phone does when the network comes or goes.
using System;
using System.Collections.Generic;
using System.Linq;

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

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess networkAccess = NetworkAccess.Internet;
        static ConnectionProfile[] connectionProfiles = { ConnectionProfile.WiFi };

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public static NetworkAccess NetworkAccess
        {
            get => networkAccess;
            set
            {
                if (networkAccess == value)
                    return;
                networkAccess = value;
                OnChanged();
            }
        }

        public static IEnumerable<ConnectionProfile> ConnectionProfiles
        {
            get => connectionProfiles;
            set
            {
                var profiles = (value ?? Enumerable.Empty<ConnectionProfile>()).ToArray();
                if (profiles.SequenceEqual(connectionProfiles))
                    return;
                connectionProfiles = profiles;
                OnChanged();
            }
        }

        static void OnChanged()
        {
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(networkAccess, connectionProfiles));
        }
    }
}
