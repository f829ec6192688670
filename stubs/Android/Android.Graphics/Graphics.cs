// Stand-in for Android.Graphics (Color, Bitmap, BitmapFactory, Canvas, Paint, Path, RectF, Drawables) of Mono.Android,
// drawing for real with SkiaSharp.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Runtime;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
        /// <summary>A color from its packed ARGB int.</summary>
        public Color(int argb) : this((argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF, (argb >> 24) & 0xFF) { }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }
        public static Color Black => new Color(0, 0, 0, 255);
        public static Color Transparent => new Color(0, 0, 0, 0);
        internal SKColor ToSK() => new SKColor(R, G, B, A);
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public struct RectF
    {
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left, Top, Right, Bottom;
    }

    [Register("android/graphics/Bitmap", DoNotGenerateAcw = true)]
    public sealed class Bitmap : Java.Lang.Object
    {
        internal readonly SKBitmap Sk;
        Bitmap(SKBitmap sk) { Sk = sk; }

        public int Width => Sk.Width;
        public int Height => Sk.Height;

        public sealed class Config : Java.Lang.Object
        {
            Config() { }
            public static Config Argb8888 { get; } = new Config();
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            internal readonly SKEncodedImageFormat Format;
            CompressFormat(SKEncodedImageFormat format) { Format = format; }
            public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
            public static CompressFormat Png { get; } = new CompressFormat(SKEncodedImageFormat.Png);
        }

        public Config GetConfig() => Config.Argb8888;

        public void Recycle() => Sk.Dispose();

        public static Bitmap CreateBitmap(int width, int height, Config config) =>
            new Bitmap(new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul));

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.Sk.Resize(new SKImageInfo(dstWidth, dstHeight, SKColorType.Rgba8888, SKAlphaType.Premul),
                filter ? SKFilterQuality.Medium : SKFilterQuality.None));

        internal static Bitmap Decode(byte[] data) => SKBitmap.Decode(data) is SKBitmap b ? new Bitmap(b) : null;

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var image = SKImage.FromBitmap(Sk);
            using var data = image.Encode(format.Format, quality);
            if (data == null) return false;
            data.SaveTo(stream);
            return true;
        }
    }

    public static class BitmapFactory
    {
        public static Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length) =>
            Task.Run(() => Bitmap.Decode(new ReadOnlySpan<byte>(data, offset, length).ToArray()));

        /// <summary>The app's drawable resources are not in this host: like a failed decode, null.</summary>
        public static Bitmap DecodeResource(Content.Res.Resources res, int id) => null;
    }

    [Register("android/graphics/Paint", DoNotGenerateAcw = true)]
    public sealed class Paint : Java.Lang.Object
    {
        internal readonly SKPaint Sk = new SKPaint();
        public bool AntiAlias { get => Sk.IsAntialias; set => Sk.IsAntialias = value; }
        public Color Color { get => new Color(Sk.Color.Red, Sk.Color.Green, Sk.Color.Blue, Sk.Color.Alpha); set => Sk.Color = value.ToSK(); }
        public float StrokeWidth { get => Sk.StrokeWidth; set => Sk.StrokeWidth = value; }
        public void SetStyle(Style style) => Sk.Style = style.Sk;

        public sealed class Style : Java.Lang.Object
        {
            internal readonly SKPaintStyle Sk;
            Style(SKPaintStyle sk) { Sk = sk; }
            public static Style Fill { get; } = new Style(SKPaintStyle.Fill);
            public static Style Stroke { get; } = new Style(SKPaintStyle.Stroke);
        }

        protected override void Dispose(bool disposing) { if (disposing) Sk.Dispose(); }
    }

    [Register("android/graphics/Path", DoNotGenerateAcw = true)]
    public sealed class Path : Java.Lang.Object
    {
        internal readonly SKPath Sk = new SKPath();
        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) =>
            Sk.AddRoundRect(new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom), rx, ry, dir.Sk);

        public sealed class Direction : Java.Lang.Object
        {
            internal readonly SKPathDirection Sk;
            Direction(SKPathDirection sk) { Sk = sk; }
            public static Direction Cw { get; } = new Direction(SKPathDirection.Clockwise);
            public static Direction Ccw { get; } = new Direction(SKPathDirection.CounterClockwise);
        }
    }

    [Register("android/graphics/Canvas", DoNotGenerateAcw = true)]
    public sealed class Canvas : Java.Lang.Object
    {
        readonly SKCanvas sk;
        readonly Bitmap bitmap;
        public Canvas(Bitmap bitmap) { this.bitmap = bitmap; sk = new SKCanvas(bitmap.Sk); }
        public int Width => bitmap.Width;
        public int Height => bitmap.Height;
        public void DrawColor(Color color) => sk.Clear(color.ToSK());
        public void DrawBitmap(Bitmap b, float left, float top, Paint paint) => sk.DrawBitmap(b.Sk, left, top, paint?.Sk);
        public void DrawPath(Path path, Paint paint) => sk.DrawPath(path.Sk, paint.Sk);
        public void Translate(float dx, float dy) => sk.Translate(dx, dy);
    }
}

namespace Android.Graphics.Drawables
{
    [Register("android/graphics/drawable/Drawable", DoNotGenerateAcw = true)]
    public abstract class Drawable : Java.Lang.Object { }

    [Register("android/graphics/drawable/GradientDrawable", DoNotGenerateAcw = true)]
    public class GradientDrawable : Drawable
    {
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public void SetStroke(int width, Color color) { StrokeWidth = width; StrokeColor = color; }
    }
}
