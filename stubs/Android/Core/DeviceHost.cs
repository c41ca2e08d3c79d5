// Stand-in for the phone itself: the UI thread's message queue, the screen, the data folder, the network switch
// and what the phone shows outside the app. The device program and the tests launch the app through it.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Android.App
{
    public static partial class DeviceHost
    {
        public const int ScreenWidth = 1920;
        public const int ScreenHeight = 1080;
        public const float Xdpi = 320;

        public static string DataDir { get; private set; }
        public static Assembly AppAssembly { get; private set; }
        public static Activity Activity { get; private set; }
        public static bool NetworkOn = true;
        public static Action<string> Output = Console.WriteLine;

        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread uiThread;
        static int pending;

        public static bool IsUiThread => Thread.CurrentThread == uiThread;

        public static void Print(string line)
        {
            Output(line);
        }

        public static void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            queue.Add(action);
        }

        /// <summary>Runs the action on the UI thread, then lets the queue drain.</summary>
        public static void Run(Action action)
        {
            Post(action);
            Pump();
        }

        /// <summary>Waits until the UI queue is empty and idle.</summary>
        public static void Pump()
        {
            while (Volatile.Read(ref pending) > 0 && !IsUiThread)
            {
                Thread.Sleep(5);
            }
        }

        /// <summary>Pumps the queue until the condition holds (read on the UI thread) or the time runs out.</summary>
        public static bool WaitUntil(Func<bool> condition, int timeoutMs)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (true)
            {
                bool result = false;
                Run(() => result = condition());
                if (result || DateTime.UtcNow > end)
                {
                    return result;
                }
                Thread.Sleep(20);
            }
        }

        /// <summary>Starts the activity marked as main launcher, with its data under dataDir: OnCreate, then OnResume.</summary>
        public static Activity Launch(Assembly app, string dataDir)
        {
            AppAssembly = app;
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Path.Combine(DataDir, "files"));
            if (uiThread == null)
            {
                uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
                uiThread.Start();
            }
            Type launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Run(() =>
            {
                Activity = (Activity)Activator.CreateInstance(launcher);
                Activity.PerformCreate();
                Activity.PerformResume();
            });
            return Activity;
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Uncaught on the UI thread: " + e);
                }
                Interlocked.Decrement(ref pending);
            }
        }

        class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                DeviceHost.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsUiThread)
                {
                    d(state);
                }
                else
                {
                    DeviceHost.Run(() => d(state));
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
