// Stand-in for Square.Picasso (the Picasso image loader): fetches and decodes on a worker, delivers on the UI thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Square.Picasso
{
    public class Picasso
    {
        static readonly Picasso instance = new Picasso();
        internal static readonly HttpClient Http = new HttpClient();

        // Requests not yet delivered; a request left out of this list is cancelled.
        internal readonly List<RequestCreator> Live = new List<RequestCreator>();
        internal readonly HashSet<object> Paused = new HashSet<object>();

        public static Picasso With(Context context)
        {
            return instance;
        }

        public RequestCreator Load(string path)
        {
            return new RequestCreator(this, path);
        }

        public RequestCreator Load(Java.IO.File file)
        {
            return new RequestCreator(this, file?.AbsolutePath);
        }

        public void CancelTag(object tag)
        {
            lock (Live)
            {
                Live.RemoveAll(r => Equals(r.TagValue, tag));
            }
        }

        public void PauseTag(object tag)
        {
            lock (Live)
            {
                Paused.Add(tag);
            }
        }

        public void ResumeTag(object tag)
        {
            List<RequestCreator> held;
            lock (Live)
            {
                Paused.Remove(tag);
                held = Live.FindAll(r => r.Held && Equals(r.TagValue, tag));
            }
            foreach (RequestCreator r in held)
            {
                Run(r);
            }
        }

        // A newer request for the same view replaces the older one; a paused tag holds the request.
        internal void Run(RequestCreator r)
        {
            lock (Live)
            {
                Live.RemoveAll(o => o.View == r.View);
                Live.Add(r);
                r.Held = r.TagValue != null && Paused.Contains(r.TagValue);
                if (r.Held)
                {
                    return;
                }
            }
            // Each request is fetched anew; Picasso itself keeps decoded images in a memory cache
            // by default and serves a repeated request from there.
            Task.Run(r.Fetch);
        }
    }

    public class RequestCreator
    {
        readonly Picasso picasso;
        readonly string path;
        int width, height;
        bool centerInside;
        Action onSuccess;
        Action<Exception> onError;
        internal object TagValue;
        internal ImageView View;
        internal bool Held;

        internal RequestCreator(Picasso picasso, string path)
        {
            this.picasso = picasso;
            this.path = path;
        }

        public RequestCreator Tag(object tag)
        {
            TagValue = tag;
            return this;
        }

        // There is no layout pass, so the view's size is unknown and Fit leaves the image as it is.
        public RequestCreator Fit()
        {
            return this;
        }

        public RequestCreator CenterInside()
        {
            centerInside = true;
            return this;
        }

        public RequestCreator Resize(int targetWidth, int targetHeight)
        {
            width = targetWidth;
            height = targetHeight;
            return this;
        }

        public void Into(ImageView target)
        {
            Into(target, null, null);
        }

        public void Into(ImageView target, Action onSuccess, Action<Exception> onError)
        {
            View = target;
            this.onSuccess = onSuccess;
            this.onError = onError;
            picasso.Run(this);
        }

        internal async Task Fetch()
        {
            Bitmap bitmap = null;
            Exception error = null;
            try
            {
                // A null or empty path fails here and reaches onError; Picasso itself throws from
                // Load for an empty path, and for a null path Into only cancels the view's request
                // and sets any placeholder, calling neither callback.
                if (string.IsNullOrEmpty(path))
                {
                    throw new ArgumentException("Path must not be empty.");
                }
                byte[] data;
                if (path.StartsWith("http://") || path.StartsWith("https://"))
                {
                    if (!DeviceHost.NetworkOn)
                    {
                        throw new IOException("No network: " + path);
                    }
                    data = await Picasso.Http.GetByteArrayAsync(path);
                }
                else
                {
                    data = System.IO.File.ReadAllBytes(path.StartsWith("file:") ? new Uri(path).LocalPath : path);
                }
                bitmap = BitmapFactory.DecodeStream(new MemoryStream(data)) ?? throw new IOException("Failed to decode " + path);
                if (width > 0 && height > 0)
                {
                    float s = Math.Min((float)width / bitmap.Width, (float)height / bitmap.Height);
                    Bitmap sized = centerInside ? Bitmap.CreateScaledBitmap(bitmap, Math.Max(1, (int)(bitmap.Width * s)), Math.Max(1, (int)(bitmap.Height * s)), true) : Bitmap.CreateScaledBitmap(bitmap, width, height, true);
                    bitmap.Recycle();
                    bitmap = sized;
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            DeviceHost.Post(() => Deliver(bitmap, error));
        }

        // A request paused while it was fetched is held again and fetched anew on resume.
        void Deliver(Bitmap bitmap, Exception error)
        {
            lock (picasso.Live)
            {
                if (!picasso.Live.Contains(this))
                {
                    return;
                }
                Held = TagValue != null && picasso.Paused.Contains(TagValue);
                if (Held)
                {
                    return;
                }
                picasso.Live.Remove(this);
            }
            if (error == null)
            {
                View.SetImageBitmap(bitmap);
                onSuccess?.Invoke();
            }
            else
            {
                onError?.Invoke(error);
            }
        }
    }
}
