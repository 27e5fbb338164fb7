/*
 * Launches a custom camera activity to take one photo and exposes the outcome as a Task. GetPhoto
 * checks that a camera exists and replaces the pending TaskCompletionSource. If any camera or
 * storage permission is missing, it asks for the permissions first; otherwise it launches the
 * activity at once. The host must forward its OnRequestPermissionsResult and OnActivityResult
 * calls here, because only those complete the task. The task ends either with a CameraResult read
 * from the result intent's extras or with one of the exceptions declared below.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.AppCompat.App;
using Xamarin.Essentials;

namespace Transfers.MobileDroid.Helpers
{
    public class CustomCameraManager
    {
        /// <summary>
        /// Request codes that tie Android's permission and activity callbacks back to this manager;
        /// both callbacks ignore any other code.
        /// </summary>
        public const int CameraPermissionRequestCode = 110;
        public const int CameraResultRequestCode = 112;
        readonly Activity _activity;
        /// <summary>
        /// Completed once per GetPhoto call by one of the two callbacks; because they use TrySet
        /// calls, a second completion attempt is simply ignored.
        /// </summary>
        TaskCompletionSource<CameraResult> _tcs;
        CameraRequest _request;
        /// <summary>
        /// Static, set just before the camera activity is started and cleared when its result comes
        /// back, so it holds a request only while a capture is in progress.
        /// </summary>
        internal static CameraRequest CurrentRequest { get; set; }

        public CustomCameraManager(Activity activity)
        {
            _activity = activity;
            _tcs = new TaskCompletionSource<CameraResult>();
        }

        public Task<CameraResult> GetPhoto(CameraRequest request,
            AppCompatDialogFragment frag)
        {
            if (!IsCameraAvailable)
                throw new CameraNotAvailableException();

            // A fresh source for each call, so an earlier completed or abandoned task does not
            // affect this one.
            _tcs = new TaskCompletionSource<CameraResult>();
            _request = request;

            // When permissions are requested the camera is not started here;
            // OnRequestPermissionsResult starts it later if all of them are granted.
            if (!RequestingPermissions())
                StartCamera(frag);

            return _tcs.Task;
        }

        void StartCamera(AppCompatDialogFragment fromFragment)
        {
            CurrentRequest = _request;

            var intent = new Intent(_activity, typeof(CustomCameraActivity));

            // Launching through the fragment routes the result to the fragment's OnActivityResult,
            // which must pass it on here for the task to complete.
            if (fromFragment != null)
                fromFragment.StartActivityForResult(intent, CameraResultRequestCode);
            else
                _activity.StartActivityForResult(intent, CameraResultRequestCode);
        }

        bool RequestingPermissions()
        {
            var permissionsNeeded = GetPermissionsNeeded();

            if (!permissionsNeeded.Any())
                return false;

            ActivityCompat.RequestPermissions(_activity, permissionsNeeded.ToArray(), CameraPermissionRequestCode);
            return true;
        }

        /// <summary>
        /// Lazily yields each permission in the fixed list that is not granted right now, so every
        /// enumeration re-checks the current state.
        /// </summary>
        System.Collections.Generic.IEnumerable<string> GetPermissionsNeeded()
        {
            var permissions = new[]
            {
                Manifest.Permission.Camera,
                Manifest.Permission.WriteExternalStorage,
                Manifest.Permission.ReadExternalStorage
            };
            foreach (var permission in permissions)
                if (!IsPermissionGranted(permission))
                    yield return permission;
        }

        static bool IsCameraAvailable
        {
            get
            {
                var context = Android.App.Application.Context;
                var packageManager = context.PackageManager;

                var hasCamera = packageManager.HasSystemFeature(PackageManager.FeatureCamera);

                // Also counts a device with only a front camera as having a camera.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Gingerbread)
                    hasCamera |= packageManager.HasSystemFeature(PackageManager.FeatureCameraFront);

                return hasCamera;
            }
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == CameraPermissionRequestCode)
            {
                // Re-checks which permissions are still missing and looks each one up in the
                // callback arrays; if all were granted, nothing is missing and the camera starts.
                // Example: permissions {Camera, WriteExternalStorage} with results {Granted,
                // Denied} leaves WriteExternalStorage missing; its result at index 1 is Denied, so
                // the task fails.
                if (GetPermissionsNeeded().Any(x => !grantResults.IsPermissionGranted(permissions, x)))
                {
                    _tcs.TrySetException(new PermissionNotGrantedException());
                    return;
                }

                // Launched from the activity, not a fragment, so the result comes back through the
                // activity's OnActivityResult.
                StartCamera(null);
            }
        }

        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != CameraResultRequestCode)
                return;

            // Cleared before any outcome is set, whether cancelled, failed or successful.
            CurrentRequest = null;

            if (!resultCode.Equals(Result.Ok))
            {
                _tcs.TrySetException(new CameraCancelledException());
                return;
            }
            // An ErrorType extra above zero marks a failure reported by the camera activity; zero
            // or an absent extra counts as success.
            if (data.Extras.GetInt("ErrorType") > 0)
            {
                CameraErrorType errorType = (CameraErrorType)data.Extras.GetInt("ErrorType");
                string errorMessage = data.Extras.GetString("Message");
                string errorStack = data.Extras.GetString("StackTrace");
                _tcs.TrySetException(new CameraException(errorType, errorMessage, errorStack));
            }
            else
                _tcs.TrySetResult(new CameraResult
                {
                    FrontCameraUsed = data.Extras.GetBoolean("FrontCameraUsed"),
                    FilePath = data.Extras.GetString("FilePath")
                });
        }

        bool IsPermissionGranted(string permission)
        {
            return ContextCompat.CheckSelfPermission(_activity, permission) == Permission.Granted;
        }
    }

    public static class DisplayExtensions
    {
        public static int DpToPixels(this int dp, Android.Content.Context context)
        {
            // Scales by the display density and truncates: 10 dp at density 2.0 gives 20 pixels,
            // and 3 dp at density 1.5 gives 4.5, cut to 4.
            return (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, dp, context.Resources.DisplayMetrics);
        }
    }

    public class CameraNotAvailableException : Exception
    {
        public CameraNotAvailableException() : base() { }
    }
    public class PermissionNotGrantedException : Exception
    {
        public PermissionNotGrantedException() : base() { }
    }
    public class CameraCancelledException : Exception
    {
        public CameraCancelledException() : base() { }
    }
    public class CameraException : Exception
    {
        readonly string _customStackTrace;

        /// <summary>
        /// Reports the stack trace text passed in from the camera activity instead of this
        /// exception's own; it is null when none was supplied.
        /// </summary>
        public override string StackTrace => _customStackTrace;

        public CameraErrorType ErrorType { get; }

        public CameraException(CameraErrorType errorType, string message, string stackTrace = null)
            : base(message)
        {
            ErrorType = errorType;
            _customStackTrace = stackTrace;
        }
    }

    public static class PermissionExtensions
    {
        public static bool IsPermissionGranted(this Permission[] grantResults, string[] permissions, string permission)
        {
            // A permission absent from the array gives index -1 and counts as not granted, and so
            // does an empty grantResults array.
            int index = permissions.ToList().IndexOf(permission);
            return index > -1 && grantResults.Length > 0 && grantResults[index] == Permission.Granted;
        }
    }
}
