// Stand-in for Mono.Android's Android.Content, Android.Content.PM and Android.Content.Res.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using StandIn;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public virtual Context ApplicationContext => Application.Context;
        public virtual PackageManager PackageManager { get; } = new PackageManager();
        public virtual Resources Resources { get; } = new Resources();

        /// <summary>
        /// Always gives a folder, created under the device's data folder, where Android gives null
        /// while shared storage is unavailable.
        /// </summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var folder = Path.Combine(Device.DataFolder, "external", "files", type ?? "");
            Directory.CreateDirectory(folder);
            return new Java.IO.File(folder);
        }
    }

    public class Intent : Java.Lang.Object
    {
        internal Type component;
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(Context packageContext, Type type) { component = type; }

        public Bundle Extras => extras.Count == 0 ? null : new Bundle(extras);
        public Intent PutExtra(string name, bool value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value as string : null;
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    public enum ScreenOrientation { Landscape = 0, Portrait = 1 }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureCamera = "android.hardware.camera";
        public const string FeatureCameraFront = "android.hardware.camera.front";
        public const string FeatureCameraFlash = "android.hardware.camera.flash";

        public virtual bool HasSystemFeature(string featureName) => Device.Features.Contains(featureName);
    }
}

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

    public class Configuration : Java.Lang.Object
    {
        /// <summary>
        /// Worked out from the screen size on every read, so a square screen counts as portrait.
        /// Android's Configuration instead holds the values from when it was made.
        /// </summary>
        public Orientation Orientation => Device.ScreenHeight >= Device.ScreenWidth ? Orientation.Portrait : Orientation.Landscape;
    }

    public class Resources : Java.Lang.Object
    {
        public virtual Configuration Configuration { get; } = new Configuration();
        public virtual Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}
