// Stand-in for Xamarin.Android's Android.Graphics (+ Drawables): bitmaps, decoding, drawing and
// matrices. The pixel work is SkiaSharp's.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content.Res;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color GreenYellow { get { return new Color(173, 255, 47); } }

        internal SKColor ToSk() { return new SKColor(R, G, B, A); }
    }

    public class RectF
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left, Top, Right, Bottom;

        internal SKRect ToSk() { return new SKRect(Left, Top, Right, Bottom); }
    }

    /// <summary>A 3x3 affine matrix in Android's row-major value order.</summary>
    public class Matrix
    {
        public const int MscaleX = 0, MtransX = 2, MscaleY = 4, MtransY = 5;
        private SKMatrix m = SKMatrix.Identity;

        public void Reset() { m = SKMatrix.Identity; }
        public void Set(Matrix other) { m = other.m; }
        public void SetScale(float sx, float sy) { m = SKMatrix.CreateScale(sx, sy); }
        public void PostScale(float sx, float sy, float px, float py) { m = m.PostConcat(SKMatrix.CreateScale(sx, sy, px, py)); }
        public void PostScale(float sx, float sy) { m = m.PostConcat(SKMatrix.CreateScale(sx, sy)); }
        public void PostTranslate(float dx, float dy) { m = m.PostConcat(SKMatrix.CreateTranslation(dx, dy)); }

        public bool Invert(Matrix inverse)
        {
            if (!m.TryInvert(out var result)) return false;
            inverse.m = result;
            return true;
        }

        public void MapPoints(float[] pts)
        {
            for (int i = 0; i + 1 < pts.Length; i += 2)
            {
                var p = m.MapPoint(pts[i], pts[i + 1]);
                pts[i] = p.X;
                pts[i + 1] = p.Y;
            }
        }

        public void GetValues(float[] values)
        {
            m.GetValues(values);
        }
    }

    public class Bitmap : IDisposable
    {
        internal SKBitmap Sk;

        internal Bitmap(SKBitmap bitmap)
        {
            Sk = bitmap;
        }

        public sealed class Config
        {
            public static readonly Config Argb8888 = new Config();
            public static readonly Config Rgb565 = new Config();
        }

        public sealed class CompressFormat
        {
            public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);
            public static readonly CompressFormat Png = new CompressFormat(SKEncodedImageFormat.Png);
            internal readonly SKEncodedImageFormat Format;
            private CompressFormat(SKEncodedImageFormat format) { Format = format; }
        }

        public int Width { get { return Sk.Width; } }
        public int Height { get { return Sk.Height; } }
        public bool IsRecycled { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            var bitmap = new SKBitmap(width, height);
            bitmap.Erase(SKColors.Transparent);
            return new Bitmap(bitmap);
        }

        /// <summary>
        /// Always reports Argb8888 whatever config the bitmap was made with, unlike Android, which
        /// returns the bitmap's own config.
        /// </summary>
        public Config GetConfig() { return Config.Argb8888; }

        public Bitmap Copy(Config config, bool isMutable)
        {
            // The config and isMutable arguments are ignored; every copy is a full-colour
            // SkiaSharp copy.
            return new Bitmap(Sk.Copy());
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var image = SKImage.FromBitmap(Sk))
            using (var data = image.Encode(format.Format, quality))
                data.SaveTo(stream);
            return true;
        }

        public void Recycle()
        {
            // Only sets the flag: the pixels stay, and Width, Height and Compress keep working,
            // while Android throws IllegalStateException from most calls on a recycled bitmap.
            // Only DrawFrame in Device checks the flag.
            IsRecycled = true;
        }

        /// <summary>
        /// Releases nothing; the SkiaSharp bitmap is left to the garbage collector.
        /// </summary>
        public void Dispose() { }
    }

    public static class BitmapFactory
    {
        public class Options
        {
            public bool InScaled = true;
            public bool InJustDecodeBounds;
            public int InSampleSize;
            public int OutWidth;
            public int OutHeight;
        }

        /// <summary>Drawable art is mdpi: scaled by the density unless InScaled is false.</summary>
        public static Bitmap DecodeResource(Resources res, int id, Options opts = null)
        {
            float scale = opts == null || opts.InScaled ? res.DisplayMetrics.Density : 1f;
            return Decode(File.ReadAllBytes(Android.Device.ResourceFile(id)), opts, scale);
        }

        /// <summary>Completes later, as on the host: the caller's continuation runs as a message of its own.</summary>
        public static async Task<Bitmap> DecodeResourceAsync(Resources res, int id, Options opts)
        {
            await Task.Yield();
            return DecodeResource(res, id, opts);
        }

        public static async Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length, Options opts)
        {
            await Task.Yield();
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            return Decode(bytes, opts, 1f);
        }

        private static Bitmap Decode(byte[] bytes, Options opts, float scale)
        {
            // Any sample size is used as given (3 divides by 3), whereas Android rounds it down to
            // a power of two.
            int sample = Math.Max(1, opts?.InSampleSize ?? 1);
            using (var codec = SKCodec.Create(new MemoryStream(bytes)))
            {
                int width = codec.Info.Width / sample, height = codec.Info.Height / sample;
                if (opts != null)
                {
                    opts.OutWidth = width;
                    opts.OutHeight = height;
                    if (opts.InJustDecodeBounds) return null;
                }
                var full = SKBitmap.Decode(codec);
                int w = (int)(width * scale + 0.5f), h = (int)(height * scale + 0.5f);
                if (w == full.Width && h == full.Height) return new Bitmap(full);
                var resized = full.Resize(new SKImageInfo(w, h), SKFilterQuality.Medium);
                if (opts != null && !opts.InJustDecodeBounds)
                {
                    opts.OutWidth = w;
                    opts.OutHeight = h;
                }
                return new Bitmap(resized);
            }
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
    }

    public class PathEffect
    {
        internal SKPathEffect Sk;
    }

    public class DashPathEffect : PathEffect
    {
        public DashPathEffect(float[] intervals, float phase)
        {
            Sk = SKPathEffect.CreateDash(intervals, phase);
        }
    }

    public class Typeface
    {
        internal SKTypeface Sk;

        /// <summary>The asset must exist; a file SkiaSharp can't read as a font draws with the default one.</summary>
        public static Typeface CreateFromAsset(AssetManager assets, string path)
        {
            return new Typeface { Sk = SKTypeface.FromFile(assets.PathOf(path)) ?? SKTypeface.Default };
        }
    }

    public class Paint
    {
        internal readonly SKPaint Sk = new SKPaint();
        internal SKFont Font = new SKFont();

        public Paint() { }

        public Paint(PaintFlags flags)
        {
            Sk.IsAntialias = flags.HasFlag(PaintFlags.AntiAlias);
        }

        public sealed class Style
        {
            public static readonly Style Stroke = new Style(SKPaintStyle.Stroke);
            public static readonly Style Fill = new Style(SKPaintStyle.Fill);
            internal readonly SKPaintStyle Sk;
            private Style(SKPaintStyle style) { Sk = style; }
        }

        public sealed class Cap
        {
            public static readonly Cap Round = new Cap(SKStrokeCap.Round);
            internal readonly SKStrokeCap Sk;
            private Cap(SKStrokeCap cap) { Sk = cap; }
        }

        public Color Color
        {
            get { return new Color(Sk.Color.Red, Sk.Color.Green, Sk.Color.Blue, Sk.Color.Alpha); }
            set { Sk.Color = value.ToSk(); }
        }

        public int Alpha { get { return Sk.Color.Alpha; } set { Sk.Color = Sk.Color.WithAlpha((byte)value); } }
        public float StrokeWidth { get { return Sk.StrokeWidth; } set { Sk.StrokeWidth = value; } }
        public Cap StrokeCap { set { Sk.StrokeCap = value.Sk; } }
        public float TextSize { get { return Font.Size; } set { Font.Size = value; } }
        public bool AntiAlias { get { return Sk.IsAntialias; } set { Sk.IsAntialias = value; } }

        public void SetStyle(Style style) { Sk.Style = style.Sk; }
        public void SetPathEffect(PathEffect effect) { Sk.PathEffect = effect.Sk; }
        public void SetTypeface(Typeface typeface) { Font.Typeface = typeface.Sk; }
    }

    public class Canvas
    {
        private readonly SKCanvas sk;

        public Canvas(Bitmap bitmap)
        {
            sk = new SKCanvas(bitmap.Sk);
        }

        public void DrawRect(RectF rect, Paint paint) { sk.DrawRect(rect.ToSk(), paint.Sk); sk.Flush(); }
        public void DrawOval(RectF rect, Paint paint) { sk.DrawOval(rect.ToSk(), paint.Sk); sk.Flush(); }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { sk.DrawBitmap(bitmap.Sk, left, top, paint?.Sk); sk.Flush(); }
        public void DrawText(string text, float x, float y, Paint paint) { sk.DrawText(text, x, y, paint.Font, paint.Sk); sk.Flush(); }
    }
}

namespace Android.Graphics.Drawables
{
    public interface ICallback
    {
    }

    public class Drawable : IDisposable
    {
        public virtual int IntrinsicWidth { get { return -1; } }
        public virtual int IntrinsicHeight { get { return -1; } }
        public ICallback Callback { get; set; }
        public void Dispose() { }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; private set; }
        public override int IntrinsicWidth { get { return Bitmap.Width; } }
        public override int IntrinsicHeight { get { return Bitmap.Height; } }
    }
}
