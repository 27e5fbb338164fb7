using Android.OS;
using Android.Util;
using Newtonsoft.Json;
using Transfers.MobileDroid.Models;
using Xamarin.Essentials;

namespace Transfers.MobileDroid
{
    /// <summary>
    /// The device's description, the values kept in the app's preferences, and the device log.
    /// </summary>
    public static class LocalVars
    {
        public static string GetDeviceInfo()
        {
            return Build.Manufacturer + " " + Build.Model + ", Android " + Build.VERSION.Release;
        }

        public static void AddData(string key, string value)
        {
            Preferences.Set(key, value);
        }

        /// <summary>
        /// The session kept after the last login, or null when none is kept.
        /// </summary>
        public static TokenDto GetUserData()
        {
            var json = Preferences.Get("userData", null);
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<TokenDto>(json);
        }

        public static void LogError(string message, string where)
        {
            Log.Error(where, message);
        }
    }
}
