/*
 * Base for the app's end-to-end tests. A static constructor starts the local catalogue host on
 * port 8765, sets JIGSAW_DATABASE_URL to the catalogue file on that host, and collects each line
 * the device host prints into one shared list. Each test calls Launch or Start, which null the
 * app's static singleton fields by reflection and launch the app on a data folder of its own. The
 * other helpers send text commands to the device and then poll the view tree or the printed lines
 * until a condition holds. Tests run one at a time because that list, the singletons and the host
 * are shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JigsawPuzzlesPro.Tests
{
    /// <summary>
    /// Starts the app the way the device does, on a fresh data folder, with the catalogue served by the storage
    /// stand-in; every test is a new process as far as the app's singletons go.
    /// </summary>
    public abstract class AppTest
    {
        /// <summary>
        /// Static and appended from whatever thread the device host prints on, so every read and
        /// write takes its lock.
        /// </summary>
        protected static readonly List<string> Printed = new List<string>();
        /// <summary>
        /// A new unique folder for each instance, and xUnit makes one instance per test, so no test
        /// sees another test's saved files.
        /// </summary>
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "jigsaw-test-" + Guid.NewGuid().ToString("N"));

        static AppTest()
        {
            // Runs once for all tests, so the host keeps serving between tests, and a test that
            // stops it must start it again itself.
            Storage.FileHost.Start(Path.Combine(AppContext.BaseDirectory, "files"), 8765);
            Environment.SetEnvironmentVariable("JIGSAW_DATABASE_URL", "http://127.0.0.1:8765/jigsawFileNew.jgw");
            DeviceHost.Output = line =>
            {
                lock (Printed)
                {
                    Printed.Add(line);
                }
            };
        }

        protected void Launch(bool network = true)
        {
            if (MainActivity.Rlayout != null)
            {
                // The old screen goes away, and with it the GL thread of a puzzle.
                DeviceHost.Run(() => MainActivity.Rlayout.RemoveAllViews());
            }
            foreach (Type type in typeof(MainActivity).Assembly.GetTypes())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Only a static field whose type is its own declaring type is reset, which is
                    // how the app keeps its singleton instances; readonly and const fields are
                    // left as they are.
                    if (field.FieldType == type && !field.IsInitOnly && !field.IsLiteral)
                    {
                        field.SetValue(null, null);
                    }
                }
            }
            // Set before Launch so that the start-up already sees the chosen network state.
            DeviceHost.NetworkOn = network;
            DeviceHost.Launch(typeof(MainActivity).Assembly, DataDir);
        }

        /// <summary>Launches and waits until the start has shown the menu.</summary>
        protected void Start()
        {
            Launch();
            WaitFor(() => Find<MenuView>() != null);
        }

        protected static T Find<T>() where T : Android.Views.View
        {
            // Searches the whole tree below the root layout in child order and gives the first
            // view of type T, or null when there is none.
            return MainActivity.Rlayout.Children().OfType<T>().FirstOrDefault();
        }

        protected static void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                DeviceHost.Execute(command);
            }
        }

        protected static void WaitFor(Func<bool> condition)
        {
            // Polls for at most 20 seconds, so a condition that never holds fails the test with
            // "timed out" instead of hanging it.
            Assert.True(DeviceHost.WaitUntil(condition, 20000), "timed out");
        }

        /// <summary>The lines printed while the commands ran.</summary>
        protected static List<string> Output(params string[] commands)
        {
            // Counts the lines before the commands run and returns only the ones added after, so
            // earlier output is left out; lines printed by background work after Do returns are
            // not included.
            int start;
            lock (Printed)
            {
                start = Printed.Count;
            }
            Do(commands);
            lock (Printed)
            {
                return Printed.Skip(start).ToList();
            }
        }

        protected static MainView Grid()
        {
            // Unlike Find, First throws when no MainView is in the tree.
            return MainActivity.Rlayout.Children().OfType<MainView>().First();
        }

        /// <summary>Looks at the screen until it shows the text.</summary>
        protected static void WaitForScreen(Func<string, bool> shows)
        {
            // Polls up to 400 times, 50 ms apart, so about 20 seconds; the final assert passes the
            // last screen as its message, so a failure shows what was actually on screen.
            for (int i = 0; i < 400 && !shows(Screen()); i++)
            {
                System.Threading.Thread.Sleep(50);
            }
            Assert.True(shows(Screen()), Screen());
        }

        protected static string Screen()
        {
            // Each call runs the device's screen command and joins the lines it prints into one
            // text to search.
            return string.Join("\n", Output("screen"));
        }
    }

    static class ViewTree
    {
        /// <summary>
        /// Pre-order walk: each child is yielded before its own descendants, and the group itself
        /// is not yielded.
        /// </summary>
        public static IEnumerable<Android.Views.View> Children(this Android.Views.ViewGroup group)
        {
            for (int i = 0; i < group.ChildCount; i++)
            {
                Android.Views.View child = group.GetChildAt(i);
                yield return child;
                if (child is Android.Views.ViewGroup inner)
                {
                    foreach (Android.Views.View grandchild in inner.Children())
                    {
                        yield return grandchild;
                    }
                }
            }
        }
    }
}
