// Stand-in for Xamarin.AndroidX.AppCompat and Xamarin.AndroidX.Core: permissions come from StandIn.Device.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using StandIn;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity { }

    // No fragment is attached to an activity on the host.
    public class AppCompatDialogFragment : Java.Lang.Object
    {
        public virtual void StartActivityForResult(Intent intent, int requestCode) =>
            throw new InvalidOperationException("Fragment is not attached to an activity");
    }
}

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Device.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace AndroidX.Core.App
{
    public class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        // True once the user has refused the permission.
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) =>
            Device.deniedBefore.Contains(permission);

        // The user answers after the current work, as a system dialog would.
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            Device.Post(() =>
            {
                var results = permissions.Select(p => Device.Answer(p) ? Permission.Granted : Permission.Denied).ToArray();
                Device.Show("permissions asked: " + string.Join(", ", permissions.Select((p, i) => p + " " + results[i])));
                activity.OnRequestPermissionsResult(requestCode, permissions, results);
            });
    }
}
