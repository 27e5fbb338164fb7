// Stand-in for Mono.Android's Android.Hardware.Camera: the cameras are StandIn.Device.Cameras;
// a picture is a JPEG of the current picture size made with SkiaSharp.
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Views;
using SkiaSharp;
using StandIn;

namespace Android.Hardware
{
    public enum CameraFacing { Back = 0, Front = 1 }

    public class Camera : Java.Lang.Object
    {
        readonly Device.CameraSpec spec;
        Parameters parameters;
        bool previewing;

        Camera(Device.CameraSpec spec)
        {
            this.spec = spec;
            parameters = new Parameters(spec) { FocusMode = spec.FocusModes[0], ColorEffect = "none", FlashMode = Parameters.FlashModeOff };
            parameters.SetPreviewSize(spec.PreviewSizes[0].Width, spec.PreviewSizes[0].Height);
            parameters.SetPictureSize(spec.PictureSizes[0].Width, spec.PictureSizes[0].Height);
        }

        public static int NumberOfCameras => Device.Cameras.Count;

        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo)
        {
            var spec = Device.Cameras[cameraId];
            cameraInfo.Facing = spec.Facing;
            cameraInfo.Orientation = spec.Orientation;
        }

        public static Camera Open(int cameraId)
        {
            if (cameraId < 0 || cameraId >= Device.Cameras.Count || Device.Cameras[cameraId].Open)
                throw new Java.Lang.RuntimeException("Fail to connect to camera service");
            Device.Cameras[cameraId].Open = true;
            return new Camera(Device.Cameras[cameraId]);
        }

        public Parameters GetParameters() => parameters.Copy();

        /// <summary>
        /// Stores any values without checking them against the supported lists, where Android
        /// throws RuntimeException for unsupported ones.
        /// </summary>
        public void SetParameters(Parameters @params)
        {
            parameters = @params.Copy();
            spec.Parameters = parameters;
        }

        /// <summary>
        /// Does nothing, and StartPreview works here without it, while on Android the preview needs
        /// a display or texture set first.
        /// </summary>
        public void SetPreviewDisplay(ISurfaceHolder holder) { }
        /// <summary>
        /// The angle is ignored and nothing is rotated, while Android rotates the preview by it.
        /// </summary>
        public void SetDisplayOrientation(int degrees) { }
        public void StartPreview() => previewing = true;
        public void StopPreview() => previewing = false;

        /// <summary>
        /// After Release this object still answers calls, where Android throws RuntimeException on
        /// a released camera.
        /// </summary>
        public void Release()
        {
            previewing = false;
            spec.Open = false;
        }

        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
        {
            if (!previewing)
                throw new Java.Lang.RuntimeException("takePicture failed");
            previewing = false;
            var size = parameters.PictureSize;
            Device.Post(() =>
            {
                shutter?.OnShutter();
                raw?.OnPictureTaken(null, this);
                jpeg?.OnPictureTaken(Picture(size.Width, size.Height), this);
            });
        }

        // What the sensor sees: white, with the top-left quarter red.
        static byte[] Picture(int width, int height)
        {
            using var bitmap = new SKBitmap(width, height);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.White);
                canvas.DrawRect(0, 0, width / 2f, height / 2f, new SKPaint { Color = SKColors.Red });
            }
            using var image = SKImage.FromBitmap(bitmap);
            return image.Encode(SKEncodedImageFormat.Jpeg, 95).ToArray();
        }

        public interface IPictureCallback
        {
            void OnPictureTaken(byte[] data, Camera camera);
        }

        public interface IShutterCallback
        {
            void OnShutter();
        }

        public class CameraInfo : Java.Lang.Object
        {
            public CameraFacing Facing { get; set; }
            public int Orientation { get; set; }
        }

        public class Size : Java.Lang.Object
        {
            public Size(Camera __self, int w, int h) { Width = w; Height = h; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class Parameters : Java.Lang.Object
        {
            public const string FlashModeOff = "off";
            public const string FlashModeTorch = "torch";
            readonly Device.CameraSpec spec;

            internal Parameters(Device.CameraSpec spec) { this.spec = spec; }
            internal Parameters Copy() => (Parameters)MemberwiseClone();

            public IList<Size> SupportedPreviewSizes => spec.PreviewSizes.Select(s => new Size(null, s.Width, s.Height)).ToList();
            public IList<Size> SupportedPictureSizes => spec.PictureSizes.Select(s => new Size(null, s.Width, s.Height)).ToList();
            public IList<string> SupportedFocusModes => spec.FocusModes.ToList();
            public IList<string> SupportedColorEffects => spec.ColorEffects.ToList();
            public string FocusMode { get; set; }
            public string ColorEffect { get; set; }
            public string FlashMode { get; set; }
            public ImageFormatType PictureFormat { get; set; }
            public Size PreviewSize { get; private set; }
            public Size PictureSize { get; private set; }

            public void SetPreviewSize(int width, int height) => PreviewSize = new Size(null, width, height);
            public void SetPictureSize(int width, int height) => PictureSize = new Size(null, width, height);
        }
    }
}
