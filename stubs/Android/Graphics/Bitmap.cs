// Stand-in for Android.Graphics Bitmap, BitmapFactory and BitmapRegionDecoder (Mono.Android): pixels held and decoded by SkiaSharp.
using System;
using System.IO;
using Android.Content.Res;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object, IDisposable
    {
        public enum Config { Argb8888 }

        public enum CompressFormat { Png, Jpeg }

        internal SKBitmap Sk;
        internal string ResourceName;

        internal Bitmap(SKBitmap sk, bool mutable)
        {
            Sk = sk;
            Width = sk.Width;
            Height = sk.Height;
            IsMutable = mutable;
        }

        public int Width { get; }
        public int Height { get; }
        public bool IsMutable { get; }

        public void Recycle()
        {
            Sk?.Dispose();
            Sk = null;
        }

        public void Dispose()
        {
            Recycle();
        }

        public Bitmap Copy(Config config, bool isMutable)
        {
            return new Bitmap(Sk.Copy(SKColorType.Rgba8888), isMutable);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (SKData data = Sk.Encode(format == CompressFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, quality))
            {
                data.SaveTo(stream);
            }
            // This stub always returns true. Android returns false when the bitmap cannot be
            // compressed.
            return true;
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            SKBitmap sk = new SKBitmap(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul));
            sk.Erase(SKColors.Transparent);
            return new Bitmap(sk, true);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            return new Bitmap(Scale(src.Sk, dstWidth, dstHeight, filter), src.IsMutable);
        }

        internal static SKBitmap Scale(SKBitmap sk, int width, int height, bool filter)
        {
            return sk.Resize(sk.Info.WithSize(width, height), new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest));
        }
    }

    public static class BitmapFactory
    {
        public class Options
        {
            public bool InJustDecodeBounds;
            public int InSampleSize;
            public int OutWidth;
            public int OutHeight;
        }

        public static Bitmap DecodeResource(Resources res, int id)
        {
            string path = res.DrawablePath(id);
            Bitmap b = path == null ? null : DecodeFile(path);
            if (b != null)
            {
                b.ResourceName = Resources.NameOf(id);
            }
            return b;
        }

        public static Bitmap DecodeFile(string pathName, Options opts = null)
        {
            try
            {
                using (FileStream s = System.IO.File.OpenRead(pathName))
                {
                    return Decode(s, opts);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            return Decode(stream, null);
        }

        // Android bitmaps are RGBA, premultiplied; EXIF orientation is not applied.
        static Bitmap Decode(Stream s, Options opts)
        {
            using (SKCodec codec = SKCodec.Create(s))
            {
                if (codec == null)
                {
                    return null;
                }
                SKImageInfo info = codec.Info;
                if (opts != null)
                {
                    opts.OutWidth = info.Width;
                    opts.OutHeight = info.Height;
                    if (opts.InJustDecodeBounds)
                    {
                        return null;
                    }
                }
                info = info.WithColorType(SKColorType.Rgba8888).WithAlphaType(info.AlphaType == SKAlphaType.Opaque ? SKAlphaType.Opaque : SKAlphaType.Premul);
                SKBitmap sk = SKBitmap.Decode(codec, info);
                if (sk == null)
                {
                    return null;
                }
                Bitmap b = Sampled(sk, opts);
                if (opts != null)
                {
                    opts.OutWidth = b.Width;
                    opts.OutHeight = b.Height;
                }
                return b;
            }
        }

        internal static Bitmap Sampled(SKBitmap sk, Options opts)
        {
            // InSampleSize is used exactly as given. For example, 3 on a 300-pixel-wide image
            // gives 100 here, but Android rounds it down to a power of two (2) and gives 150. The
            // stub also decodes at full size first and then scales with filtering.
            int n = opts == null ? 1 : opts.InSampleSize;
            if (n > 1)
            {
                SKBitmap small = Bitmap.Scale(sk, Math.Max(1, sk.Width / n), Math.Max(1, sk.Height / n), true);
                sk.Dispose();
                sk = small;
            }
            return new Bitmap(sk, false);
        }
    }

    public class BitmapRegionDecoder : Java.Lang.Object
    {
        Bitmap whole;

        public static BitmapRegionDecoder NewInstance(string pathName, bool isShareable)
        {
            // Here the whole image is decoded once, up front, and isShareable is ignored.
            // Android's region decoder decodes only the regions asked for.
            return new BitmapRegionDecoder { whole = BitmapFactory.DecodeFile(pathName) ?? throw new IOException("Cannot decode " + pathName) };
        }

        public Bitmap DecodeRegion(Rect rect, BitmapFactory.Options options)
        {
            SKBitmap sub = new SKBitmap();
            whole.Sk.ExtractSubset(sub, new SKRectI(rect.Left, rect.Top, rect.Right, rect.Bottom));
            return BitmapFactory.Sampled(sub, options);
        }

        public void Recycle()
        {
            whole.Recycle();
        }
    }
}
