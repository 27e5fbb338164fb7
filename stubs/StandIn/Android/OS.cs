// Stand-in for Mono.Android's Android.OS, Android.Util and Android.Manifest.
using System;
using System.Collections.Generic;

namespace Android
{
    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Gingerbread = 9, R = 30 }

    public class Build
    {
        public static string Manufacturer => "StandIn";
        public static string Model => "Host " + Environment.OSVersion.Platform;

        public class VERSION
        {
            /// <summary>
            /// These are fixed values: every run reports API level 30 and Android 11 whatever the
            /// host is, and Build gives a StandIn manufacturer.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
            public static string Release => "11";
        }
    }

    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values;
        public Bundle() { values = new Dictionary<string, object>(); }
        internal Bundle(IDictionary<string, object> values) { this.values = new Dictionary<string, object>(values); }

        public int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public bool GetBoolean(string key) => values.TryGetValue(key, out var v) && v is bool b && b;
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1 }

    public class AndroidRuntimeException : Java.Lang.RuntimeException
    {
        public AndroidRuntimeException(string name) : base(name) { }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// A fixed density of 3, so one dip is always 3 pixels in ApplyDimension, unlike Android,
        /// which takes density from the screen.
        /// </summary>
        public float Density { get; set; } = 3f;
    }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Dip ? value * metrics.Density : value;
    }

    public sealed class Log
    {
        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine($"E/{tag}: {msg}");
            return 0;
        }
    }
}
