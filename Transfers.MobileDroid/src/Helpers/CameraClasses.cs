/*
 * Runs a full-screen camera screen that takes one photo and returns its file path through the
 * activity result. OnCreate reads the shared CameraRequest from
 * CustomCameraManager.CurrentRequest, opens a camera and caches its supported sizes. The surface
 * callbacks then pick preview and picture sizes, set the camera parameters and start the preview.
 * The shoot button calls TakePicture, and the JPEG callback rotates, mirrors, downscales and
 * writes the image before FinishWithResult releases the camera and returns the path or an error.
 * Each failure path shown records a CameraException and goes through FinishWithResult.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Hardware;
using System.Linq;
using Android.Widget;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using File = Java.IO.File;
using Math = System.Math;
using Camera = Android.Hardware.Camera;
using Size = Android.Hardware.Camera.Size;
using Android.Content;
using Transfers.MobileDroid.Activities.Transfer;
using Transfers.MobileDroid.Activities;

namespace Transfers.MobileDroid.Helpers
{
    /// <summary>
    /// Margins
    /// </summary>
    public class Margins
    {
        /// <summary>
        /// Left margin
        /// </summary>
        public int Left { get; set; }

        /// <summary>
        /// Top margin
        /// </summary>
        public int Top { get; set; }

        /// <summary>
        /// Right margin
        /// </summary>
        public int Right { get; set; }

        /// <summary>
        /// Bottom margin
        /// </summary>
        public int Bottom { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Margins"/> class.
        /// </summary>
        /// <param name="left">camera overlay left margin</param>
        /// <param name="top">camera overlay top margin</param>
        /// <param name="right">camera overlay right margin</param>
        /// <param name="bottom">camera overlay bottom margin</param>
        public Margins(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Margins"/> class.
        /// </summary>
        /// <param name="margin">camera overlay margin</param>
        public Margins(int margin)
        {
            // Single-value form: the same margin goes on all four sides, and OnCreate later
            // converts it from dp to pixels.
            Left = margin;
            Top = margin;
            Right = margin;
            Bottom = margin;
        }
    }

    /// <summary>
    /// Image drawn over the camera preview, given as a drawable resource id. OnCreate shows it only
    /// when Resource is above zero, and applies Margins only when they are not null.
    /// </summary>
    public class Overlay
    {
        public int Resource { get; set; }
        public Margins Margins { get; set; }

        public Overlay(int resource, int marginLeft, int marginTop, int marginRight, int marginBottom)
        {
            this.Resource = resource;
            this.Margins = new Margins(marginLeft, marginTop, marginRight, marginBottom);
        }


        /// <summary>
        /// No margins are given here, so Margins stays null and the overlay keeps the margins set
        /// in its layout.
        /// </summary>
        public Overlay(int resource)
        {
            this.Resource = resource;
        }

        public Overlay(int resource, int margin)
        {
            this.Resource = resource;
            this.Margins = new Margins(margin);
        }
    }

    /// <summary>
    /// Settings for one camera session, read from CustomCameraManager.CurrentRequest. Zero or null
    /// values skip the matching step: orientation lock, required size, resizing, overlay and color
    /// effects.
    /// </summary>
    public class CameraRequest
    {
        /// <summary>
        /// Defaults to full JPEG quality.
        /// </summary>
        private int _compressionQuality = 100;

        public bool UseFrontCamera { get; set; }
        public global::Android.Content.Res.Orientation Orientation { get; set; }
        public string InitialMessage { get; set; }
        public LayoutMode LayoutMode { get; set; }
        /// <summary>
        /// Subfolder of the app's external files directory where GetFilePath writes pictures.
        /// </summary>
        public string PicturesDirectory { get; set; } = "CameraPics";
        public string ImageNamePrefix { get; set; } = "";

        public int CompressionQuality
        {
            get { return _compressionQuality; }
            // Clamps the value to the JPEG quality range 1 to 100, so 0 becomes 1 and 150 becomes
            // 100.
            set { _compressionQuality = Math.Min(100, Math.Max(value, 1)); }
        }

        /// <summary>
        /// Longest side of the saved image in pixels. Values below 1 keep the captured size.
        /// </summary>
        public int MaxWidthOrHeight { get; set; }
        /// <summary>
        /// ReqWidth and ReqHeight replace the surface size for preview size matching, but only when
        /// both are non-zero.
        /// </summary>
        public int ReqWidth { get; set; }
        public int ReqHeight { get; set; }
        public Overlay Overlay { get; set; }
        public int ShootButtonResource { get; set; }
        public CameraManualButtonMode CameraManualButtonMode { get; set; }
        /// <summary>
        /// Wanted color effects, in order of preference. The first one the camera supports is
        /// applied.
        /// </summary>
        public string[] ColorEffects { get; set; }
    }

    /// <summary>
    /// Returned to the caller as intent extras by FinishWithResult.
    /// </summary>
    public class CameraResult
    {
        /// <summary>
        /// Set before the image is written, so the path is also returned when saving fails after
        /// that point.
        /// </summary>
        public string FilePath { get; set; }

        public bool FrontCameraUsed { get; set; }
    }

    /// <summary>
    /// Implements the picture, shutter and surface callbacks itself, so the same instance is passed
    /// to TakePicture and to the surface holder.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme.NoActionBar")]
    public class CustomCameraActivity : AppCompatActivity, Camera.IPictureCallback, Camera.IShutterCallback,
                                        ISurfaceHolderCallback
    {
        /// <summary>
        /// Open camera, or null when it was released or never opened. ReleaseCamera and the surface
        /// callbacks check for null.
        /// </summary>
        private Camera _camera;
        /// <summary>
        /// Index chosen by OpenCamera. The orientation math reads this camera's info.
        /// </summary>
        private int _cameraId;
        private Button _shootButton;
        private Button _manualButton;
        private Button btnFlashlight;
        private SurfaceView _surface;
        /// <summary>
        /// Depth counter: raised on entry to SurfaceChanged and lowered at its end, so a retry from
        /// the StartPreview failure path runs at depth 2.
        /// </summary>
        private int _surfaceChangedCount;
        private bool _surfaceConfiguring;
        private CameraRequest _request;
        private CameraResult _result;
        private Size _previewSize;
        private Size _pictureSize;
        private ProgressBar _shoot_progress;
        /// <summary>
        /// Supported sizes, read once in OnCreate. A preview size that fails to start is removed
        /// from _previewSizes.
        /// </summary>
        private System.Collections.Generic.IList<Size> _previewSizes;
        private System.Collections.Generic.IList<Size> _pictureSizes;

        private const int CenterX = -1;
        private const int CenterY = 0;

        private bool FlashLightOn;

        /// <summary>
        /// Set by the failure paths. When present, FinishWithResult adds its message, error type
        /// and stack trace to the result.
        /// </summary>
        private CameraException _cameraException;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // A window feature must be requested before content is added, so this call comes
            // before SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);

            try
            {
                // The request is a shared static that the caller sets before starting this screen.
                // If it is null, the first property read throws and the catch below finishes with
                // CameraActivityError.
                _request = CustomCameraManager.CurrentRequest;
                _result = new CameraResult();

                // Keeps the display on and hides the status bar while the camera is shown.
                Window.AddFlags(WindowManagerFlags.KeepScreenOn | WindowManagerFlags.Fullscreen);
                // Orientation 0 (undefined) leaves the screen free to rotate. Any other value
                // locks portrait if it is Portrait, and landscape otherwise.
                if (_request.Orientation != 0)
                    RequestedOrientation = _request.Orientation == global::Android.Content.Res.Orientation.Portrait
                        ? Android.Content.PM.ScreenOrientation.Portrait
                        : Android.Content.PM.ScreenOrientation.Landscape;

                SetContentView(Resource.Layout.activityCamera);

                _shootButton = FindViewById<Button>(Resource.Id.shootButton);
                _manualButton = FindViewById<Button>(Resource.Id.manualButton);
                btnFlashlight = FindViewById<Button>(Resource.Id.btnFlashlight);
                _surface = FindViewById<SurfaceView>(Resource.Id.surfaceView);
                // Marks the surface as fed by push buffers; recent Android versions set this
                // automatically.
                _surface.Holder.SetType(SurfaceType.PushBuffers);
                _shoot_progress = FindViewById<ProgressBar>(Resource.Id.shootProgress);
                _shoot_progress.Indeterminate = true;
                _shoot_progress.Visibility = ViewStates.Gone;
                ImageButton btnBack = FindViewById<ImageButton>(Resource.Id.btnback2);

                TextView lblScreenTitle = FindViewById<TextView>(Resource.Id.lblTitle);
                lblScreenTitle.Text = "Identyfier detection";

                btnBack.Click += BtnBack_Click;

                // A missing overlay yields null here, which is not above zero, so nothing is
                // shown.
                if (_request.Overlay?.Resource > 0)
                {
                    ImageView overlay = FindViewById<ImageView>(Resource.Id.imgOverlay);
                    overlay.SetScaleType(ImageView.ScaleType.FitXy);
                    overlay.SetImageResource(_request.Overlay.Resource);
                    overlay.Visibility = ViewStates.Visible;

                    Margins margins = _request.Overlay.Margins;
                    if (margins != null)
                    {
                        // Copies the existing layout params, so the size and gravity from the
                        // layout are kept and only the margins change. The margins are in dp and
                        // are converted to pixels for this device.
                        var lp = new FrameLayout.LayoutParams(overlay.LayoutParameters);
                        lp.SetMargins(margins.Left.DpToPixels(this), margins.Top.DpToPixels(this),
                            margins.Right.DpToPixels(this), margins.Bottom.DpToPixels(this));
                        overlay.LayoutParameters = lp;
                    }
                }

                if (!string.IsNullOrEmpty(_request.InitialMessage))
                    Toast.MakeText(this, _request.InitialMessage, ToastLength.Long).Show();

                // Opening the camera here lets the supported size lists be read before the surface
                // exists. On failure, OpenCamera has already finished the screen.
                if (OpenCamera())
                {
                    var parameters = _camera.GetParameters();
                    _previewSizes = parameters.SupportedPreviewSizes;
                    _pictureSizes = parameters.SupportedPictureSizes;
                }
            }
            catch (Exception exception)
            {
                // Any error during setup ends the screen at once with a CameraActivityError
                // result.
                ApplyExceptionToResult(exception, CameraErrorType.CameraActivityError);
                FinishWithResult();
            }
        }

        /// <summary>
        /// Frees the camera before leaving, so the main menu or another app can open it.
        /// </summary>
        private void BtnBack_Click(object sender, EventArgs e)
        {
            ReleaseCamera();
            StartActivity(typeof(MainMenuActivity));
            this.Finish();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Click handlers are added here and removed in OnPause, so they are attached at most
            // once while the screen is visible. The holder adds the surface callback only once; it
            // stays until OnDestroy, so SurfaceDestroyed releases the camera when the screen leaves.
            _surface.Holder.AddCallback(this);
            _shootButton.Click += ShootButtonOnClick;
            _manualButton.Click += _manualButton_Click;
            btnFlashlight.Click += BtnFlashlight_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _shootButton.Click -= ShootButtonOnClick;
            _manualButton.Click -= _manualButton_Click;
            btnFlashlight.Click -= BtnFlashlight_Click;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Null-conditional because OnCreate may have failed before _surface was assigned.
            _surface?.Holder.RemoveCallback(this);
        }

        /// <summary>
        /// Always reports Result.Ok, so callers tell failure from success by whether the ErrorType
        /// extra is present. The camera is released first so it is free once the screen closes.
        /// </summary>
        private void FinishWithResult()
        {
            ReleaseCamera();

            Intent intent = new Intent();
            intent.PutExtra("FrontCameraUsed", _result.FrontCameraUsed);
            intent.PutExtra("FilePath", _result.FilePath);
            if (_cameraException != null)
            {
                intent.PutExtra("Message", _cameraException.Message);
                intent.PutExtra("ErrorType", (int) _cameraException.ErrorType);
                intent.PutExtra("StackTrace", _cameraException.StackTrace);
            }

            SetResult(Result.Ok, intent);
            Finish();
        }

        private void ApplyExceptionToResult(Exception exception, CameraErrorType errorType)
        {
            // Keeps only the message and stack trace, typed by the step that failed. A later call
            // replaces an earlier error.
            _cameraException = new CameraException(errorType, exception.Message, exception.StackTrace);
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            // The camera is reopened here because SurfaceDestroyed releases it when the screen
            // leaves. If it cannot be opened, OpenCamera has already finished the screen.
            if (_camera == null && !OpenCamera())
                return;
            try
            {
                // Binds the preview to this surface. The preview itself starts in SurfaceChanged,
                // once the sizes are known.
                _camera.SetPreviewDisplay(holder);
            }
            catch (Java.IO.IOException ex)
            {
                ApplyExceptionToResult(ex, CameraErrorType.PreviewIoError);
                FinishWithResult();
            }
        }

        public void SurfaceChanged(ISurfaceHolder holder, global::Android.Graphics.Format format, int width, int height)
        {
            // No camera means the screen has already finished with an error.
            if (_camera == null)
                return;

            _surfaceChangedCount++;

            // The preview is stopped before the preview size and other parameters change.
            _camera.StopPreview();

            bool portrait = IsPortrait;

            // Example: ReqWidth 1280 and ReqHeight 720 make size matching ignore the real surface
            // size. If either is 0, the surface size is used.
            if (_request.ReqWidth != 0 && _request.ReqHeight != 0)
            {
                width = _request.ReqWidth;
                height = _request.ReqHeight;
            }

            // A preview size is only chosen when no configuration is in progress. An exact match
            // with the surface or requested size wins. Otherwise the size with the nearest aspect
            // ratio is used. The size chosen on an earlier call is dropped first.
            if (!_surfaceConfiguring)
            {
                _previewSize = null;
                foreach (var size in _previewSizes)
                {
                    // Later exact matches overwrite earlier ones, so the last matching entry in
                    // the list wins.
                    if (size.Width == width && size.Height == height)
                        _previewSize = size;
                }

                if (_previewSize == null)
                {
                    // The picture size follows the chosen preview size, so the saved photo has the
                    // same shape as the preview.
                    _previewSize = GetBestPreviewSize(portrait, width, height);
                    _pictureSize = GetBestPictureSize(_previewSize);
                }
                else
                {
                    // An exact surface match is used for both the preview size and the picture
                    // size.
                    _pictureSize = _previewSize;
                    _surfaceConfiguring = false;
                }

                if (_surfaceConfiguring && _surfaceChangedCount <= 1)
                    return;
            }

            // Rotates the preview to match the current display rotation.
            _camera.SetDisplayOrientation(GetCompensatedDisplayOrientation());
            var parameters = _camera.GetParameters();

            var supportedFocusModes = parameters.SupportedFocusModes.ToList();
            // Continuous-picture autofocus is set only when the camera lists it as supported,
            // because unsupported values make SetParameters fail.
            if (supportedFocusModes.Contains("continuous-picture"))
                parameters.FocusMode = "continuous-picture";

            if (_request.ColorEffects != null)
            {
                var supportedEffects = parameters.SupportedColorEffects.ToList();
                // Request order is preference order. For example, with mono then sepia requested
                // and only sepia supported, sepia is set.
                string match = _request.ColorEffects.FirstOrDefault(x => supportedEffects.Contains(x));
                if (match != null)
                    parameters.ColorEffect = match;
            }

            // JPEG output is what OnPictureTaken decodes with BitmapFactory.
            parameters.PictureFormat = ImageFormatType.Jpeg;
            parameters.SetPreviewSize(_previewSize.Width, _previewSize.Height);
            parameters.SetPictureSize(_pictureSize.Width, _pictureSize.Height);
            _camera.SetParameters(parameters);
            _surfaceConfiguring = false;

            try
            {
                _camera.StartPreview();
            }
            catch (Java.Lang.Exception ex)
            {
                // Drops the size that failed and retries with the same dimensions, so the next
                // nearest-ratio size is tried. Each retry shrinks the list, so the recursion ends
                // either in success or with an empty list.
                _previewSizes.Remove(_previewSize);
                _previewSize = null;
                if (_previewSizes.Count > 0)
                    SurfaceChanged(null, 0, width, height);
                else
                {
                    // No stack trace is passed here, because no exception is being reported.
                    _cameraException = new CameraException(CameraErrorType.PreviewSizeError,
                        "Gave up starting preview", null);
                    FinishWithResult();
                }
            }

            _surfaceChangedCount--;
        }

        /// <summary>
        /// Releasing here frees the camera whenever the screen leaves, and SurfaceCreated reopens
        /// it on return.
        /// </summary>
        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            ReleaseCamera();
        }

        /// <summary>
        /// Degrees to pass to SetDisplayOrientation. Back camera with sensor 90 and display
        /// rotation 0: (90 - 0 + 360) % 360 = 90. Front camera with sensor 270 and rotation 0: 270,
        /// then (360 - 270) % 360 = 90, because the front preview is mirrored and turns the other
        /// way.
        /// </summary>
        private int GetCompensatedDisplayOrientation()
        {
            var info = new Camera.CameraInfo();
            Camera.GetCameraInfo(_cameraId, info);
            int degrees = GetDisplayRotation();

            int result;
            if (info.Facing == CameraFacing.Front)
            {
                result = (info.Orientation + degrees) % 360;
                result = (360 - result) % 360; // compensate the mirror
            }
            else
                result = (info.Orientation - degrees + 360) % 360;
            return result;
        }

        private int GetDisplayRotation()
        {
            // Maps the display rotation constant to degrees. Unknown values count as 0.
            SurfaceOrientation rotation = WindowManager.DefaultDisplay.Rotation;
            switch (rotation)
            {
                case SurfaceOrientation.Rotation0:
                    return 0;
                case SurfaceOrientation.Rotation90:
                    return 90;
                case SurfaceOrientation.Rotation180:
                    return 180;
                case SurfaceOrientation.Rotation270:
                    return 270;
                default:
                    return 0;
            }
        }

        private Size GetBestPreviewSize(bool portrait, int reqWidth, int reqHeight)
        {
            int width, height;
            // Compares sizes in landscape terms, so a portrait request of 1080 by 1920 becomes
            // 1920 by 1080.
            if (portrait)
            {
                width = reqHeight;
                height = reqWidth;
            }
            else
            {
                width = reqWidth;
                height = reqHeight;
            }

            // The large starting difference lets the first size be accepted, and strict less-than
            // keeps the first of equal matches. Example: a target of 1920/1080 = 1.78 picks
            // 1280x720 (difference 0) over 1440x1080 (1.33, difference 0.44).
            float minDiff = 127f;
            float targetRatio = (float) width / height;
            Size result = null;
            foreach (var size in _previewSizes)
            {
                float supportedRatio = (float) size.Width / size.Height;
                float diff = Math.Abs(targetRatio - supportedRatio);
                if (diff < minDiff)
                {
                    minDiff = diff;
                    result = size;
                }
            }

            return result;
        }

        private Size GetBestPictureSize(Size previewSize)
        {
            // Prefers a picture size equal to the preview size. Otherwise it takes the nearest
            // aspect ratio, with the first entry winning ties.
            Size result  =_pictureSizes.FirstOrDefault(x => x.Width == previewSize.Width && x.Height == previewSize.Height);
            if (result != null)
                return result;

            Size best = null;
            float targetRatio = (float) previewSize.Width / previewSize.Height;
            float minDiff = 127f;

            foreach( Size size in _pictureSizes )
            {
                float supportedRatio = (float)size.Width / size.Height;
                float diff = Math.Abs(targetRatio - supportedRatio);
                if (diff < minDiff)
                {
                    minDiff = diff;
                    best = size;
                }
            }
            return best;
        }

        private bool AdjustSurfaceLayoutSize(Size previewSize, bool portrait, int availableWidth, int availableHeight)
        {
            float previewWidth, previewHeight;
            if (portrait)
            {
                previewWidth = previewSize.Width;
                previewHeight = previewSize.Height;
            }
            else
            {
                previewWidth = previewSize.Height;
                previewHeight = previewSize.Width;
            }

            float scaleX = (availableHeight/previewWidth);
            float scaleY = (availableWidth/previewHeight);
            float scale;
            switch (_request.LayoutMode)
            {
                case LayoutMode.Fit:
                    scale = scaleX < scaleY ? scaleX : scaleY;
                    break;
                default:
                    scale = scaleX < scaleY ? scaleY : scaleX;
                    break;
            }

            var lp = (FrameLayout.LayoutParams) _surface.LayoutParameters;
            int newHeight = (int) (previewWidth*scale);
            int newWidth = (int) (previewHeight*scale);

            var result = false;
            if (newWidth != _surface.Width || newHeight != _surface.Height)
            {
                lp.Height = newHeight;
                lp.Width = newWidth;
                _surface.LayoutParameters = lp;
                result = true;
            }

            return result;
        }

        private bool IsPortrait => Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Portrait;

        /// <summary>
        /// Does nothing when no camera is held, so the back button, FinishWithResult and
        /// SurfaceDestroyed can all call it.
        /// </summary>
        private void ReleaseCamera()
        {
            if (_camera == null)
                return;

            _camera.StopPreview();
            _camera.Release();
            _camera = null;
        }

        private Camera.CameraInfo GetCameraInfo()
        {
            var info = new Camera.CameraInfo();
            Camera.GetCameraInfo(_cameraId, info);
            return info;
        }

        /// <summary>
        /// Scans every camera, and when several face the same way, keeps the last index of each
        /// kind. The front camera is used only when it is requested and present; otherwise the back
        /// camera is used.
        /// </summary>
        private bool OpenCamera()
        {
            Camera.CameraInfo info = new Camera.CameraInfo();
            int frontCamera = -1;
            int backCamera = -1;

            for (int i = 0; i < Camera.NumberOfCameras; i++)
            {
                Camera.GetCameraInfo(i, info);
                if (info.Facing == CameraFacing.Front)
                    frontCamera = i;
                else
                    backCamera = i;
            }

            _cameraId = _request.UseFrontCamera && frontCamera > -1 ? frontCamera : backCamera;

            try
            {
                _camera = Camera.Open(_cameraId);
                // Recorded so the result and the rotation code know whether to mirror the image.
                _result.FrontCameraUsed = _cameraId == frontCamera;

                return true;
            }
            catch (Java.Lang.Exception ex)
            {
                // Java exceptions from Camera.Open report CameraOpenError, and any other exception
                // reports Wtf.
                ApplyExceptionToResult(ex, CameraErrorType.CameraOpenError);
                FinishWithResult();
                return false;
            }
            catch (Exception exception)
            {
                ApplyExceptionToResult(exception, CameraErrorType.Wtf);
                FinishWithResult();
                return false;
            }
        }

        public void OnShutter()
        {
        }

        /// <summary>
        /// TakePicture receives this instance as both the raw and the JPEG callback. The null check
        /// skips calls without image bytes, so only a call that carries data saves the image.
        /// </summary>
        public void OnPictureTaken(byte[] data, Camera camera)
        {
            if (data == null)
                return;

            try
            {
                RotateResizeSave(data);
            }
            catch (Java.IO.FileNotFoundException ex)
            {
                ApplyExceptionToResult(ex, CameraErrorType.StorageError);
            }
            catch (Java.IO.IOException ex)
            {
                ApplyExceptionToResult(ex, CameraErrorType.StorageError);
            }
            catch (Exception exception)
            {
                ApplyExceptionToResult(exception, CameraErrorType.Wtf);
            }
            finally
            {
                // Runs whether saving worked or not, so each capture that carries data ends the
                // screen.
                FinishWithResult();
            }
        }

        private void RotateResizeSave(byte[] data)
        {
            // Rotation in degrees to apply to the saved image, and whether the image must be
            // mirrored.
            var (rotation, frontCamera) = GetDisplayRotationFix();
            BitmapFactory.Options bfo = new BitmapFactory.Options();

            _result.FilePath = GetFilePath();
       

            //No change, just save file
            if (rotation == 0 && !frontCamera && _request.MaxWidthOrHeight < 1)
            {
                // Nothing to rotate, mirror or shrink, so the full image is decoded and re-encoded
                // at the requested quality.
                bfo.InJustDecodeBounds = false;
                var bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length, bfo);
                SaveBitmap(bitmap, _result.FilePath, _request.CompressionQuality);

                return;
            }

            //Get image size
            bfo.InJustDecodeBounds = true;
            // A bounds-only decode fills OutWidth and OutHeight without allocating pixels.
            BitmapFactory.DecodeByteArray(data, 0, data.Length, bfo);

            float ratio = 1;
            // Example: a 4000x3000 capture with MaxWidthOrHeight 1600 gives ratio 0.4 and a target
            // of 1600x1200.
            int originalSize = Math.Max(bfo.OutWidth, bfo.OutHeight);
            if (_request.MaxWidthOrHeight > 0 && originalSize > _request.MaxWidthOrHeight)
                ratio = (float) _request.MaxWidthOrHeight/originalSize;

            var width = (int) (bfo.OutWidth*ratio);
            var height = (int) (bfo.OutHeight*ratio);

            // Subsampling first decodes at a power-of-two fraction to save memory. In the example
            // the sample size is 2, giving 2000x1500, which is then scaled exactly to 1600x1200.
            bfo.InSampleSize = CalculateInSampleSize(bfo, width, height);
            bfo.InJustDecodeBounds = false;
            Bitmap resizedBitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length, bfo);
            if (resizedBitmap == null)
                throw new Exception("Original image was not saved");

            if (width != resizedBitmap.Width || height != resizedBitmap.Height)
                resizedBitmap = Bitmap.CreateScaledBitmap(resizedBitmap, width, height, true);

            if (rotation % 180 == 90)
            {
                var temp = width;
                width = height;
                height = temp;
            }

            if (rotation != 0 || frontCamera) //Should rotate or flip
            {
                // Rotation is applied before the horizontal flip, so the mirror runs along the
                // rotated image's width.
                Matrix matrix = new Matrix();
                matrix.PostRotate(rotation);
                if (frontCamera)
                    matrix.PostScale(-1, 1);
                Bitmap rotatedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width,
                    resizedBitmap.Height, matrix, true);

                SaveBitmap(rotatedBitmap, _result.FilePath, _request.CompressionQuality);

                // SaveBitmap has already recycled the rotated copy, and the source bitmap is
                // released here as well.
                resizedBitmap.Recycle();
                resizedBitmap.Dispose();
                System.GC.Collect();
            }
            else //Just save resized bitmap
                SaveBitmap(resizedBitmap, _result.FilePath, _request.CompressionQuality);
        }

        /// <summary>
        /// Overwrites any file at the path, writes JPEG at the given quality, then recycles the
        /// bitmap, so callers must not use the bitmap afterwards.
        /// </summary>
        private static void SaveBitmap(Bitmap bitmap, string filePath, int quality)
        {
            using (var stream = System.IO.File.Open(filePath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, stream);
                stream.Close();
            }

            bitmap.Recycle();
            bitmap.Dispose();
            System.GC.Collect();
        }

        /// <summary>
        /// Finds the largest power of two at which both decoded sides stay at or above the target.
        /// For 4000x3000 to 1600x1200, the halves 2000 and 1500 pass at sample size 1 but fail at 2
        /// (1000 and 750), so 2 is returned. Returns 1 when the image is not larger than the
        /// target.
        /// </summary>
        private static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = height/2;
                int halfWidth = width/2;

                while (halfHeight/inSampleSize >= reqHeight && halfWidth/inSampleSize >= reqWidth)
                    inSampleSize *= 2;
            }
            return inSampleSize;
        }

        private string GetFilePath()
        {
            // Uses a subfolder of the app's own external files directory, created on first use.
            string directory = System.IO.Path.Combine(Android.App.Application.Context.GetExternalFilesDir("").AbsolutePath, _request.PicturesDirectory);
            if (!System.IO.Directory.Exists(directory))
                System.IO.Directory.CreateDirectory(directory);

            string prefix = "";

            if (!string.IsNullOrEmpty(_request.ImageNamePrefix))
                prefix = _request.ImageNamePrefix + "-";

            // Example: prefix car gives car- followed by a new GUID and .jpg, so each shot is
            // written to a new file.
            string file = prefix + Guid.NewGuid().ToString() + ".jpg";
            return System.IO.Path.Combine(directory, file);
        }

        /// <summary>
        /// Usually the same angle as the preview's display orientation. For the front camera in
        /// portrait it uses the absolute difference between display rotation and sensor orientation
        /// instead; for example, rotation 0 and sensor 270 give 270.
        /// </summary>
        private (int rotation, bool frontCameraFix) GetDisplayRotationFix()
        {
            var info = GetCameraInfo();
            int displayRotation = GetDisplayRotation();
            int cameraOrientation = info.Orientation;
            bool frontCamera = _result.FrontCameraUsed;
            int compensatedDisplayOrientation = GetCompensatedDisplayOrientation();

            bool portrait = IsPortrait;
            var rotation = (!(frontCamera && portrait))
                ? compensatedDisplayOrientation
                : Math.Abs(displayRotation - cameraOrientation);

            return (rotation, frontCamera);
        }

        void ShootButtonOnClick(object sender, EventArgs eventArgs)
        {
            try
            {
                // The buttons are hidden and a spinner is shown, so no second capture starts while
                // one is in progress. The screen finishes after the picture is handled.
                _shootButton.Visibility = ViewStates.Gone;
                _manualButton.Visibility = ViewStates.Gone;
                RunOnUiThread(() => _shoot_progress.Visibility = ViewStates.Visible);
                _camera.TakePicture(this, this, this);
            }
            catch (Java.Lang.Exception ex)
            {
                ApplyExceptionToResult(ex, CameraErrorType.CaptureError);
                FinishWithResult();
            }
        }

        private void _manualButton_Click(object sender, EventArgs e)
        {
            // Releases the camera before the manual entry screen starts. The VehicleAudit case
            // differs only by the manualType extra.
            ReleaseCamera();
            switch (_request.CameraManualButtonMode)
            {
                case CameraManualButtonMode.Transfers:
                    StartActivity(typeof(ScannedIdentyfierActivity));
                    this.Finish();
                    break;

                case CameraManualButtonMode.VehicleAudit:
                    Intent intent = new Intent(this, typeof(ScannedIdentyfierActivity));
                    intent.PutExtra("manualType", "VehicleAudit");
                    this.StartActivity(intent);
                    this.Finish();
                 
                    break;
            }
        }

        private async void BtnFlashlight_Click(object sender, EventArgs e)
        {
            try
            {
                // Checks that the device has a flash before touching the camera parameters.
                var isFlashAvailable = this.ApplicationContext.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureCameraFlash);

                if(isFlashAvailable == false)
                {
                    Android.App.AlertDialog alert = new Android.App.AlertDialog.Builder(this).Create();
                    alert.SetTitle("Error!");
                    alert.SetMessage("Your device doesn't support flash light");
                    alert.SetButton("OK", (s, evt) => { });
                    alert.Show();
                    return;
                }

                var parameters = _camera.GetParameters();

                // FlashLightOn tracks the torch state, and the button label shows the next action.
                if (FlashLightOn)
                {
                    parameters.FlashMode = Camera.Parameters.FlashModeOff;
                    _camera.SetParameters(parameters);
                    FlashLightOn = false;
                    btnFlashlight.Text = "LIGHT ON";
                }
                else
                {
                    parameters.FlashMode = Camera.Parameters.FlashModeTorch;
                    _camera.SetParameters(parameters);
                    FlashLightOn = true;
                    btnFlashlight.Text = "LIGHT OFF";
                }
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException)
            {
            }
            catch (Xamarin.Essentials.PermissionException)
            {
            }
            catch (Exception)
            {
                // Unable to turn on/off flashlight
            }

        }
    }
}
