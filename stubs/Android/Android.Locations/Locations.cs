// Stand-in for Android.Locations (LocationManager, ILocationListener, Location, Geocoder, Address) of Mono.Android.
// Positions come from the phone stand-in: LocationManager.Shared.Report(location) stores the last known fix of its
// provider and tells the listeners of that provider (and the passive ones). Reverse geocoding answers through the
// plain hook Geocoder.Resolver; with none set, Geocoder.IsPresent is false, as on a phone without the service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    [Register("android/location/LocationListener", DoNotGenerateAcw = true)]
    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    [Register("android/location/Location", DoNotGenerateAcw = true)]
    public class Location : Java.Lang.Object
    {
        float speed, speedAccuracy;
        public Location(string provider) { Provider = provider; Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        public long Time { get; set; }
        public bool IsFromMockProvider { get; set; }
        public bool HasSpeed { get; private set; }
        public bool HasSpeedAccuracy { get; private set; }
        public float Speed { get => speed; set { speed = value; HasSpeed = true; } }
        public float SpeedAccuracyMetersPerSecond { get => speedAccuracy; set { speedAccuracy = value; HasSpeedAccuracy = true; } }

        /// <summary>Great-circle distance in meters (mean Earth radius).</summary>
        public float DistanceTo(Location dest)
        {
            const double r = 6371008.8;
            double rad(double d) => d * Math.PI / 180;
            double dLat = rad(dest.Latitude - Latitude), dLon = rad(dest.Longitude - Longitude);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                       Math.Cos(rad(Latitude)) * Math.Cos(rad(dest.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return (float)(2 * r * Math.Asin(Math.Min(1, Math.Sqrt(a))));
        }
    }

    [Register("android/location/LocationManager", DoNotGenerateAcw = true)]
    public sealed class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";

        public static LocationManager Shared { get; } = new LocationManager();

        readonly object gate = new object();
        readonly List<(string Provider, ILocationListener Listener)> listeners = new List<(string, ILocationListener)>();
        readonly Dictionary<string, Location> last = new Dictionary<string, Location>();
        readonly Dictionary<string, bool> enabled = new Dictionary<string, bool> { [GpsProvider] = true, [NetworkProvider] = true, [PassiveProvider] = true };

        /// <summary>The phone's location switch.</summary>
        public bool IsLocationEnabled { get; set; } = true;
        public IList<string> AllProviders => new List<string> { PassiveProvider, GpsProvider, NetworkProvider };

        public bool IsProviderEnabled(string provider)
        {
            lock (gate) return IsLocationEnabled && enabled.TryGetValue(provider, out var on) && on;
        }

        public Location GetLastKnownLocation(string provider)
        {
            lock (gate) return last.TryGetValue(provider, out var l) ? l : null;
        }

        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            if (!AllProviders.Contains(provider)) throw new Java.Lang.Exception("provider doesn't exist: " + provider);
            lock (gate) listeners.Add((provider, listener));
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (gate) listeners.RemoveAll(l => l.Listener == listener);
        }

        /// <summary>The phone reports a fix from a provider (gps or network).</summary>
        public void Report(Location location)
        {
            List<ILocationListener> to;
            lock (gate) {
                if (!IsProviderEnabled(location.Provider)) return;
                last[location.Provider] = location;
                to = listeners.Where(l => l.Provider == location.Provider || l.Provider == PassiveProvider).Select(l => l.Listener).ToList();
            }
            foreach (var l in to) AndroidHost.Post(() => l.OnLocationChanged(location));
        }

        /// <summary>The phone turns a provider on or off; its listeners are told.</summary>
        public void SetProviderEnabled(string provider, bool on)
        {
            List<ILocationListener> to;
            lock (gate) {
                enabled[provider] = on;
                to = listeners.Where(l => l.Provider == provider).Select(l => l.Listener).ToList();
            }
            foreach (var l in to) AndroidHost.Post(() => { if (on) l.OnProviderEnabled(provider); else l.OnProviderDisabled(provider); });
        }
    }

    [Register("android/location/Address", DoNotGenerateAcw = true)]
    public sealed class Address : Java.Lang.Object
    {
        public string AdminArea { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string Locality { get; set; }
        public string PostalCode { get; set; }
    }

    [Register("android/location/Geocoder", DoNotGenerateAcw = true)]
    public sealed class Geocoder : Java.Lang.Object
    {
        /// <summary>The phone's reverse geocoder: (latitude, longitude, max results) -> addresses.</summary>
        public static Func<double, double, int, IList<Address>> Resolver { get; set; }

        public Geocoder(Context context) { }
        public Geocoder(Context context, Java.Util.Locale locale) { }
        public static bool IsPresent => Resolver != null;

        public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults)
        {
            var resolver = Resolver ?? throw new Java.IO.IOException("Service not Available");
            return Task.Run(() => resolver(latitude, longitude, maxResults));
        }
    }
}
