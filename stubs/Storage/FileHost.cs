// Stand-in for the catalogue's file host: serves a folder over HTTP on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Storage
{
    public static class FileHost
    {
        static HttpListener listener;

        public static void Start(string dir, int port)
        {
            if (listener != null)
                return;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            HttpListener l = listener;
            new Thread(() => Serve(l, dir)) { IsBackground = true }.Start();
        }

        public static void Stop()
        {
            if (listener == null)
                return;
            listener.Close();
            listener = null;
        }

        static void Serve(HttpListener l, string dir)
        {
            while (l.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                HttpListenerResponse response = context.Response;
                string path = Path.Combine(dir, Path.GetFileName(Uri.UnescapeDataString(context.Request.Url.AbsolutePath)));
                try
                {
                    if (context.Request.HttpMethod == "GET" && File.Exists(path))
                    {
                        byte[] bytes = File.ReadAllBytes(path);
                        response.ContentType = ContentType(path);
                        response.ContentLength64 = bytes.Length;
                        response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    else
                        response.StatusCode = 404;
                    response.Close();
                }
                catch (Exception)
                {
                    response.Abort();
                }
            }
        }

        static string ContentType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".jgw": case ".json": return "application/json";
                default: return "application/octet-stream";
            }
        }
    }
}
