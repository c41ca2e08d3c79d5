// Runs the catalogue host stand-in until it is stopped (Ctrl+C or a signal).
using System;
using System.IO;
using System.Threading;

namespace Storage
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            string dir = Path.Combine(AppContext.BaseDirectory, "files");
            FileHost.Start(dir, port);
            Console.WriteLine("serving " + dir + " on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
