// Stand-in for the phone: launches the app's launcher activity on a 1920x1080 landscape screen and reads the user's
// touches and the phone's events as commands, one a line (see the README).
using System;
using Android.App;

namespace Device
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            DeviceHost.Launch(typeof(JigsawPuzzlesPro.MainActivity).Assembly, args.Length > 0 ? args[0] : "./device-data");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (!DeviceHost.Execute(line))
                {
                    return;
                }
            }
            DeviceHost.Execute("quit");
        }
    }
}
