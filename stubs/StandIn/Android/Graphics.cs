// Stand-in for Mono.Android's Android.Graphics: Bitmap, BitmapFactory and Matrix hand their work to SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public enum Format { Unknown = 0, Rgba8888 = 1 }
    public enum ImageFormatType { Jpeg = 256 }

    public sealed class Matrix : Java.Lang.Object
    {
        internal SKMatrix sk = SKMatrix.Identity;

        public bool PostRotate(float degrees) { sk = sk.PostConcat(SKMatrix.CreateRotationDegrees(degrees)); return true; }
        public bool PostScale(float sx, float sy) { sk = sk.PostConcat(SKMatrix.CreateScale(sx, sy)); return true; }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal SKBitmap sk;
        internal Bitmap(SKBitmap sk) { this.sk = sk; }

        public int Width => sk.Width;
        public int Height => sk.Height;

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.sk.Resize(new SKImageInfo(dstWidth, dstHeight), new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest)));

        // Draws the source area through the matrix into a bitmap as large as the area's mapped bounds.
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var bounds = m.sk.MapRect(SKRect.Create(width, height));
            var result = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height));
            using (var canvas = new SKCanvas(result))
            using (var image = SKImage.FromBitmap(source.sk))
            {
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(m.sk);
                canvas.DrawImage(image, SKRect.Create(x, y, width, height), SKRect.Create(width, height),
                    new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest));
            }
            return new Bitmap(result);
        }

        /// <summary>
        /// Always writes JPEG and ignores the format argument, unlike Android, which can also write
        /// PNG and WebP.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var image = SKImage.FromBitmap(sk);
            using var data = image.Encode(SKEncodedImageFormat.Jpeg, quality);
            data.SaveTo(stream);
            return true;
        }

        public void Recycle() => sk.Dispose();

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static CompressFormat Jpeg { get; } = new CompressFormat();
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            using var codec = SKCodec.Create(new SKMemoryStream(data.AsSpan(offset, length).ToArray()));
            if (codec == null)
                return null;
            // InSampleSize is used as given: 3 on a 1200-pixel-wide image gives 400 here, while
            // Android rounds it down to 2 and gives 600.
            int sample = Math.Max(1, opts?.InSampleSize ?? 1);
            int width = codec.Info.Width / sample, height = codec.Info.Height / sample;
            // With InJustDecodeBounds set, Android reports the unscaled size, but this stub
            // reports the size after sampling.
            if (opts != null)
                (opts.OutWidth, opts.OutHeight) = (width, height);
            if (opts?.InJustDecodeBounds == true)
                return null;
            var full = SKBitmap.Decode(codec);
            if (sample == 1)
                return new Bitmap(full);
            using (full)
                return new Bitmap(full.Resize(new SKImageInfo(width, height), new SKSamplingOptions(SKFilterMode.Linear)));
        }
    }
}
