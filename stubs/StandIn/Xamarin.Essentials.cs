// Stand-in for Xamarin.Essentials (the served package is a reference build only): connectivity, location and
// permission answers come from StandIn.Device; preferences live in the device's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using StandIn;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }
    public enum ConnectionProfile { Unknown = 0, Bluetooth = 1, Cellular = 2, Ethernet = 3, WiFi = 4 }
    public enum GeolocationAccuracy { Default = 0, Lowest = 1, Low = 2, Medium = 3, High = 4, Best = 5 }

    public static class Platform
    {
        /// <summary>
        /// This stub does nothing here, whereas Xamarin.Essentials keeps the activity for later
        /// calls.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => Device.Access;
        public static IEnumerable<ConnectionProfile> ConnectionProfiles => Device.Profiles.ToArray();
    }

    public static class Preferences
    {
        static readonly object gate = new object();
        static string FilePath => Path.Combine(Device.DataFolder, "preferences.json");

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static string Get(string key, string defaultValue)
        {
            lock (gate) return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (gate)
            {
                var all = Load();
                // This stub stores a null value as null, whereas Xamarin.Essentials removes the
                // key.
                all[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
            }
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { DesiredAccuracy = accuracy; Timeout = timeout; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.Run(() =>
        {
            // This stub only records the request's accuracy and timeout, whereas
            // Xamarin.Essentials uses them to get the fix.
            Device.LastLocationRequest = request;
            if (!Device.LocationSupported)
                throw new FeatureNotSupportedException();
            if (!Device.Granted.Contains(Android.Manifest.Permission.AccessFineLocation) && !Device.Answer(Android.Manifest.Permission.AccessFineLocation))
                throw new PermissionException("LocationWhenInUse permission was not granted: Denied");
            cancelToken.ThrowIfCancellationRequested();
            return Device.Fix ?? throw new FeatureNotEnabledException("Location services are not enabled on device.");
        }, cancelToken);
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message) { }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }
}
