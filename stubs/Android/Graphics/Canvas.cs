// Stand-in for Android.Graphics Canvas, Paint, Path, Rect, RectF, Typeface and PorterDuff (Mono.Android): drawing handed to SkiaSharp.
using System;
using Android.Content.Res;
using SkiaSharp;

namespace Android.Graphics
{
    public class Canvas : IDisposable
    {
        readonly SKCanvas sk;

        public Canvas(Bitmap bitmap)
        {
            // This stub accepts an immutable bitmap, unlike Android, which throws
            // IllegalStateException.
            sk = new SKCanvas(bitmap.Sk);
        }

        public void DrawColor(Color color, PorterDuff.Mode mode)
        {
            sk.DrawColor(new SKColor(color.R, color.G, color.B, color.A), (SKBlendMode)mode);
        }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
            sk.DrawRect(new SKRect(left, top, right, bottom), paint.Sk);
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
            sk.DrawText(text, x, y, (SKTextAlign)paint.TextAlign, paint.Font, paint.Sk);
        }

        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
        {
            Draw(bitmap, src == null ? new SKRect(0, 0, bitmap.Width, bitmap.Height) : new SKRect(src.Left, src.Top, src.Right, src.Bottom), new SKRect(dst.Left, dst.Top, dst.Right, dst.Bottom), paint);
        }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            Draw(bitmap, new SKRect(0, 0, bitmap.Width, bitmap.Height), SKRect.Create(left, top, bitmap.Width, bitmap.Height), paint);
        }

        // Bitmap filtering is on unless the paint turns it off, as on current Android.
        void Draw(Bitmap bitmap, SKRect src, SKRect dst, Paint paint)
        {
            using (SKPixmap pixels = bitmap.Sk.PeekPixels())
            using (SKImage image = SKImage.FromPixels(pixels))
            {
                sk.DrawImage(image, src, dst, new SKSamplingOptions(paint == null || paint.FilterBitmap ? SKFilterMode.Linear : SKFilterMode.Nearest), paint?.Sk);
            }
        }

        public bool ClipPath(Path path)
        {
            sk.ClipPath(path.Sk, SKClipOperation.Intersect, true);
            return !sk.IsClipEmpty;
        }

        public int Save()
        {
            return sk.Save();
        }

        public void Restore()
        {
            // Calling Restore more times than Save is ignored here by Skia. Android throws
            // IllegalStateException on that underflow.
            sk.Restore();
        }

        public void Translate(float dx, float dy)
        {
            sk.Translate(dx, dy);
        }

        public void Scale(float sx, float sy)
        {
            sk.Scale(sx, sy);
        }

        public void Dispose()
        {
            sk.Dispose();
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2
    }

    public class Paint : Java.Lang.Object
    {
        public enum Style { Fill, Stroke, FillAndStroke }

        public enum Align { Left, Center, Right }

        internal readonly SKPaint Sk = new SKPaint();
        internal readonly SKFont Font = new SKFont();
        Color color;

        public Paint() : this(PaintFlags.FilterBitmap)
        {
        }

        public Paint(PaintFlags flags)
        {
            AntiAlias = flags.HasFlag(PaintFlags.AntiAlias);
            FilterBitmap = flags.HasFlag(PaintFlags.FilterBitmap);
        }

        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                Sk.Color = new SKColor(value.R, value.G, value.B, value.A);
            }
        }

        public float StrokeWidth
        {
            get { return Sk.StrokeWidth; }
            set { Sk.StrokeWidth = value; }
        }

        public float TextSize
        {
            get { return Font.Size; }
            set { Font.Size = value; }
        }

        public Align TextAlign { get; set; }

        public bool AntiAlias
        {
            get { return Sk.IsAntialias; }
            set { Sk.IsAntialias = value; }
        }

        public bool FilterBitmap { get; set; }

        public void SetStyle(Style style)
        {
            Sk.Style = (SKPaintStyle)style;
        }

        public Typeface SetTypeface(Typeface typeface)
        {
            Font.Typeface = typeface?.Sk;
            return typeface;
        }
    }

    public class Path : Java.Lang.Object
    {
        internal readonly SKPath Sk = new SKPath();

        public void MoveTo(float x, float y)
        {
            Sk.MoveTo(x, y);
        }

        public void LineTo(float x, float y)
        {
            Sk.LineTo(x, y);
        }

        public void CubicTo(float x1, float y1, float x2, float y2, float x3, float y3)
        {
            Sk.CubicTo(x1, y1, x2, y2, x3, y3);
        }

        public void Close()
        {
            Sk.Close();
        }

        // Bounds of the control points, as Android gives them whatever exact says.
        public void ComputeBounds(RectF bounds, bool exact)
        {
            SKRect r = Sk.Bounds;
            bounds.Left = r.Left;
            bounds.Top = r.Top;
            bounds.Right = r.Right;
            bounds.Bottom = r.Bottom;
        }
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Width()
        {
            return Right - Left;
        }

        public int Height()
        {
            return Bottom - Top;
        }
    }

    public class RectF : Java.Lang.Object
    {
        public float Left, Top, Right, Bottom;

        public RectF()
        {
        }

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Width()
        {
            return Right - Left;
        }

        public float Height()
        {
            return Bottom - Top;
        }
    }

    public class Typeface : Java.Lang.Object
    {
        internal SKTypeface Sk;

        public static Typeface Default { get; } = new Typeface { Sk = SKTypeface.Default };

        // The font assets are placeholders: an unreadable file gives the default face.
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            SKTypeface sk = null;
            try
            {
                sk = SKTypeface.FromFile(mgr.PathOf(path));
            }
            catch (Exception)
            {
            }
            // A missing asset also gives the default face in this stub, unlike Android, which
            // throws.
            return new Typeface { Sk = sk ?? SKTypeface.Default };
        }
    }

    public class PorterDuff
    {
        // Same order as SKBlendMode.
        public enum Mode { Clear, Src, Dst, SrcOver, DstOver, SrcIn, DstIn, SrcOut, DstOut }
    }
}
