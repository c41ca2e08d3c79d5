// Stand-in for the phone's screen and hands: the device's commands (see the README), run on the UI thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static partial class DeviceHost
    {
        /// <summary>Runs one command line; false once the user quits.</summary>
        public static bool Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            string rest = line.Trim().Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "screen":
                    Run(() => PrintTree(Activity.Window.DecorView, 0));
                    break;
                case "tap":
                    Run(() => Tap(Find(rest)));
                    break;
                case "item":
                    Run(() => Tap(Grid().GetChildAt(int.Parse(rest))));
                    break;
                case "hold":
                    Run(() => Grid().PerformItemLongClick(int.Parse(rest)));
                    break;
                case "drag":
                    float[] d = words.Skip(1).Select(Number).ToArray();
                    Gesture(new[] { d[0] }, new[] { d[1] }, new[] { d[2] }, new[] { d[3] });
                    break;
                case "pinch":
                    float x = Number(words[1]), y = Number(words[2]), factor = Number(words[3]);
                    Gesture(new[] { x - 100, x + 100 }, new[] { y, y }, new[] { x - 100 * factor, x + 100 * factor }, new[] { y, y });
                    break;
                case "back":
                    Run(() => Activity.OnBackPressed());
                    break;
                case "pause":
                    Run(() => Activity.PerformPause());
                    break;
                case "resume":
                    Run(() => Activity.PerformResume());
                    break;
                case "net":
                    NetworkOn = rest == "on";
                    break;
                case "push":
                    string[] message = rest.Split('|');
                    Type service = AppAssembly.GetTypes().First(t => t.IsSubclassOf(typeof(Firebase.Messaging.FirebaseMessagingService)));
                    Run(() => ((Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(service)).OnMessageReceived(rest.Length == 0 ? new Firebase.Messaging.RemoteMessage(null, null) : new Firebase.Messaging.RemoteMessage(message[0], message.Length > 1 ? message[1] : "")));
                    break;
                case "wait":
                    Thread.Sleep((int)(Number(rest) * 1000));
                    Pump();
                    break;
                case "quit":
                    Run(() => Activity.PerformPause());
                    return false;
                default:
                    Print("unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        static IEnumerable<View> Tree(View view)
        {
            yield return view;
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    foreach (View child in Tree(group.GetChildAt(i)))
                    {
                        yield return child;
                    }
                }
            }
        }

        static void PrintTree(View view, int depth)
        {
            if (depth > 0)
            {
                Print(new string(' ', 2 * (depth - 1)) + view.Describe());
            }
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    PrintTree(group.GetChildAt(i), depth + 1);
                }
            }
        }

        /// <summary>The topmost view showing TEXT, else the N-th (from 0) view of type TYPE.</summary>
        static View Find(string target)
        {
            List<View> views = Tree(Activity.Window.DecorView).ToList();
            View byText = views.LastOrDefault(v => v is TextView t && t.Text?.Trim() == target);
            if (byText != null)
            {
                return byText;
            }
            string[] words = target.Split(' ');
            int n = words.Length > 1 ? int.Parse(words[1]) : 0;
            return views.Where(v => v.GetType().Name == words[0]).ElementAtOrDefault(n) ?? throw new ArgumentException("no view: " + target);
        }

        static AbsListView Grid()
        {
            return Tree(Activity.Window.DecorView).OfType<AbsListView>().Last();
        }

        static void Tap(View view)
        {
            view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, new float[] { 1 }, new float[] { 1 }));
            view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, new float[] { 1 }, new float[] { 1 }));
        }

        /// <summary>Fingers move in steps from the start points to the end points on the game's touch view.</summary>
        static void Gesture(float[] x1, float[] y1, float[] x2, float[] y2)
        {
            View target = null;
            Run(() => target = Find("GameTouchView"));
            int fingers = x1.Length;
            float[] X(float t) => x1.Select((x, i) => x + (x2[i] - x) * t).ToArray();
            float[] Y(float t) => y1.Select((y, i) => y + (y2[i] - y) * t).ToArray();
            void Send(MotionEventActions action, float t) => Run(() => target.DispatchTouchEvent(new MotionEvent(action, X(t), Y(t))));
            Run(() => target.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, new[] { x1[0] }, new[] { y1[0] })));
            if (fingers > 1)
            {
                Send(MotionEventActions.PointerDown | (MotionEventActions)(1 << 8), 0);
            }
            for (int step = 1; step <= 10; step++)
            {
                Send(MotionEventActions.Move, step / 10f);
            }
            if (fingers > 1)
            {
                Send(MotionEventActions.PointerUp | (MotionEventActions)(1 << 8), 1);
            }
            Run(() => target.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, new[] { x2[0] }, new[] { y2[0] })));
        }
    }
}
