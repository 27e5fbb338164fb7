/*
 * Drives CustomCameraManager on the simulated device through CallerActivity, which owns the
 * manager and forwards Android's callbacks to it. GetPhoto starts a request and hands back the
 * unfinished task; tests then tap buttons on the camera screen and inspect the task, the camera
 * parameters, the saved file decoded with SkiaSharp, and the text written to Shown. Each test
 * starts from the fresh device that HostTest sets up. Failed requests come back as faulted tasks,
 * so tests read the exception inside the task's AggregateException.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using SkiaSharp;
using StandIn;
using Transfers.MobileDroid;
using Transfers.MobileDroid.Activities;
using Transfers.MobileDroid.Activities.Transfer;
using Transfers.MobileDroid.Helpers;
using Xunit;

namespace Transfers.Tests
{
    /// <summary>
    /// Plays the screen that asks CustomCameraManager for a photo and forwards the results to it.
    /// </summary>
    public class CallerActivity : AppCompatActivity
    {
        /// <summary>
        /// Set in OnCreate, so it exists only after the device has created the activity.
        /// </summary>
        public CustomCameraManager Manager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Manager = new CustomCameraManager(this);
        }

        /// <summary>
        /// The manager sees permission answers and the camera screen's result only through these
        /// two overrides.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) =>
            Manager.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data) =>
            Manager.OnActivityResult(requestCode, resultCode, data);
    }

    public class CameraTests : HostTest
    {
        /// <summary>
        /// The task is returned unawaited so a test can act on the camera screen first; photo is
        /// read after Device.Run returns, so the call must have run by then.
        /// </summary>
        static Task<CameraResult> GetPhoto(CameraRequest request)
        {
            var caller = (CallerActivity)Device.Launch(typeof(CallerActivity));
            Task<CameraResult> photo = null;
            Device.Run(() => photo = caller.Manager.GetPhoto(request, null));
            return photo;
        }

        /// <summary>
        /// Requires the camera screen to be on top, presses its shutter, and expects the task to be
        /// done at once, using the task's exception as the failure message; the caller disposes the
        /// bitmap.
        /// </summary>
        static SKBitmap TakePhoto(CameraRequest request, out CameraResult result)
        {
            var photo = GetPhoto(request);
            Assert.IsType<CustomCameraActivity>(Device.Current);
            Device.Tap("shootButton");
            Assert.True(photo.IsCompletedSuccessfully, photo.Exception?.ToString());
            result = photo.Result;
            return SKBitmap.Decode(result.FilePath);
        }

        /// <summary>
        /// Samples at fractions of the size: on a 562-wide photo, x = 0.75 gives column 421.
        /// </summary>
        static bool IsRed(SKBitmap bitmap, float x, float y)
        {
            var pixel = bitmap.GetPixel((int)(bitmap.Width * x), (int)(bitmap.Height * y));
            return pixel.Red > 200 && pixel.Green < 60;
        }

        [Fact]
        public void TakesAPortraitPhotoWithTheBackCamera()
        {
            var request = new CameraRequest { ImageNamePrefix = "car", MaxWidthOrHeight = 1000, CompressionQuality = 80 };

            using var photo = TakePhoto(request, out var result);

            Assert.Contains(Android.Manifest.Permission.WriteExternalStorage, Device.Granted);
            Assert.IsType<CallerActivity>(Device.Current);
            Assert.False(result.FrontCameraUsed);
            var folder = Path.Combine(Device.DataFolder, "external", "files", "CameraPics");
            Assert.Equal(folder, Path.GetDirectoryName(result.FilePath));
            Assert.Matches("^car-[0-9a-f-]{36}\\.jpg$", Path.GetFileName(result.FilePath));
            // The 1920x1080 picture, capped at 1000 and turned a quarter clockwise for the sensor at 90.
            Assert.Equal(562, photo.Width);
            // The scale 1000/1920 ≈ 0.521 gives 1000 by 562.5, so 562 wide after the quarter turn;
            // the height may round down to 999.
            Assert.InRange(photo.Height, 999, 1000);
            // Red at the top right but not the top left tells which way the picture was turned.
            Assert.True(IsRed(photo, 0.75f, 0.25f));
            Assert.False(IsRed(photo, 0.25f, 0.25f));
            // Camera 0 is released once the photo is taken.
            Assert.False(Device.Cameras[0].Open);
        }

        [Fact]
        public void FrontCameraPhotoIsTurnedAndMirrored()
        {
            using var photo = TakePhoto(new CameraRequest { UseFrontCamera = true }, out var result);

            Assert.True(result.FrontCameraUsed);
            // The front camera's 1280x720 picture, nearest to the 16:9 preview, turned by 270 and mirrored.
            Assert.Equal((720, 1280), (photo.Width, photo.Height));
            // Mirroring swaps left and right, so this pair tells a mirrored picture from one that
            // was only turned.
            Assert.True(IsRed(photo, 0.75f, 0.75f));
            Assert.False(IsRed(photo, 0.25f, 0.75f));
        }

        [Fact]
        public void CameraScreenAppliesTheRequest()
        {
            var request = new CameraRequest
            {
                InitialMessage = "Point at the plate",
                Overlay = new Overlay(Resource.Drawable.rsz_wifi, 10, 20, 30, 40),
                ReqWidth = 1280,
                ReqHeight = 720,
                ColorEffects = new[] { "sepia", "mono", "negative" }
            };

            // The task is left pending; only the state of the camera screen is checked.
            GetPhoto(request);

            Assert.Equal("Identyfier detection", Device.Find<TextView>("lblTitle").Text);
            Assert.Equal(new[] { "Point at the plate" }, Device.Toasts);
            var overlay = Device.Find<ImageView>("imgOverlay");
            Assert.Equal(Android.Views.ViewStates.Visible, overlay.Visibility);
            var margins = (FrameLayout.LayoutParams)overlay.LayoutParameters;
            // Each margin is three times the overlay's value: 10 becomes 30, 40 becomes 120.
            Assert.Equal((30, 60, 90, 120), (margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin));
            var parameters = Device.Cameras[0].Parameters;
            Assert.Equal((1280, 720), (parameters.PreviewSize.Width, parameters.PreviewSize.Height));
            Assert.Equal((1280, 720), (parameters.PictureSize.Width, parameters.PictureSize.Height));
            Assert.Equal("continuous-picture", parameters.FocusMode);
            // Of the three requested effects, only mono ends up applied.
            Assert.Equal("mono", parameters.ColorEffect);
        }

        [Fact]
        public void FlashlightButtonSwitchesTheTorch()
        {
            GetPhoto(new CameraRequest());

            Device.Tap("btnFlashlight");
            // After a tap, the button names the next action, so LIGHT OFF means the torch is on.
            Assert.Equal("LIGHT OFF", Device.Find<Button>("btnFlashlight").Text);
            Assert.Equal("torch", Device.Cameras[0].Parameters.FlashMode);

            Device.Tap("btnFlashlight");
            Assert.Equal("LIGHT ON", Device.Find<Button>("btnFlashlight").Text);
            Assert.Equal("off", Device.Cameras[0].Parameters.FlashMode);

            // Without the flash feature, a tap shows an error dialog instead of switching the
            // torch.
            Device.Features.Remove(PackageManager.FeatureCameraFlash);
            Device.Tap("btnFlashlight");
            Assert.Contains("dialog: Error! / Your device doesn't support flash light [OK]", Shown.ToString());
        }

        [Fact]
        public void ManualButtonOpensTheScannedIdentifierScreen()
        {
            GetPhoto(new CameraRequest { CameraManualButtonMode = CameraManualButtonMode.VehicleAudit });

            Device.Tap("manualButton");

            var screen = Assert.IsType<ScannedIdentyfierActivity>(Device.Current);
            // The manual mode reaches the next screen as the string extra manualType.
            Assert.Equal("VehicleAudit", screen.Intent.GetStringExtra("manualType"));
            Assert.Contains("finished: CustomCameraActivity", Shown.ToString());
            Assert.False(Device.Cameras[0].Open);
        }

        [Fact]
        public void LeavingTheCameraScreenReleasesTheCameraUntilItComesBack()
        {
            var photo = GetPhoto(new CameraRequest { UseFrontCamera = true });

            // Covering the camera screen with another activity must release the front camera,
            // index 1.
            Device.Launch(typeof(CallerActivity));
            Assert.False(Device.Cameras[1].Open);
            Device.Back();
            Assert.IsType<CustomCameraActivity>(Device.Current);
            var parameters = Device.Cameras[1].Parameters;
            // On return the camera is opened again with the same 1280x720 picture size.
            Assert.Equal((1280, 720), (parameters.PictureSize.Width, parameters.PictureSize.Height));

            Device.Launch(typeof(CallerActivity));
            // The test now holds camera 1, so the camera screen cannot reopen it and the pending
            // task fails.
            Android.Hardware.Camera.Open(1);
            Device.Back();
            var error = Assert.IsType<CameraException>(photo.Exception.InnerException);
            Assert.Equal(CameraErrorType.CameraOpenError, error.ErrorType);
        }

        [Fact]
        public void FailuresEndThePhotoTask()
        {
            // A refused camera permission fails the task before any camera screen opens.
            Device.Refused.Add(Android.Manifest.Permission.Camera);
            Assert.IsType<PermissionNotGrantedException>(GetPhoto(new CameraRequest()).Exception.InnerException);

            Device.Reset();
            var photo = GetPhoto(new CameraRequest());
            // The back button cancels the request and leaves on the main menu.
            Device.Tap("btnback2");
            Assert.IsType<MainMenuActivity>(Device.Current);
            Assert.IsType<CameraCancelledException>(photo.Exception.InnerException);

            Device.Reset();
            // Camera 0 is held here, so the manager cannot open it.
            Android.Hardware.Camera.Open(0);
            var error = Assert.IsType<CameraException>(GetPhoto(new CameraRequest()).Exception.InnerException);
            Assert.Equal(CameraErrorType.CameraOpenError, error.ErrorType);

            Device.Reset();
            Device.Features.Clear();
            // Wait would wrap a task's fault in AggregateException, and Assert.Throws needs the
            // exact type, so this passes only if GetPhoto itself throws.
            Assert.Throws<CameraNotAvailableException>(() => GetPhoto(new CameraRequest()).Wait());
        }

        [Theory]
        [InlineData(new[] { Permission.Denied, Permission.Granted }, "b", true)]
        [InlineData(new[] { Permission.Denied, Permission.Granted }, "a", false)]
        [InlineData(new[] { Permission.Granted, Permission.Granted }, "c", false)]
        [InlineData(new Permission[0], "a", false)]
        public void PermissionIsGrantedOnlyWhenItsOwnResultSaysSo(Permission[] results, string permission, bool granted)
        {
            // Only the result at the permission's own index counts: b is at index 1, which is
            // Granted. A permission that is absent gives false even when every result is Granted,
            // and so does an empty result array.
            Assert.Equal(granted, results.IsPermissionGranted(new[] { "a", "b" }, permission));
        }
    }
}
