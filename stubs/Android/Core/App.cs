// Stand-in for Android.App, Android.Content, Android.OS and Android.Runtime (Mono.Android): activities,
// services, intents and the system services the app asks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// Minimal Android runtime types: the internal Perform methods call the protected lifecycle
    /// hooks, contexts map files, assets and resources to folders under the program's base or data
    /// directory, and resource ids are resolved by reflecting over the app's Resource class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public bool HardwareAccelerated { get; set; }
        public bool Immersive { get; set; }
        public string Theme { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
        }
    }

    public class Activity : Android.Content.Context
    {
        public Window Window { get; } = new Window();
        public IWindowManager WindowManager { get; } = new Android.Views.WindowManager();

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        public virtual void OnBackPressed()
        {
        }

        public virtual void OnLowMemory()
        {
        }

        /// <summary>
        /// Each call adds another view to the decor here, where Android replaces the previous
        /// content.
        /// </summary>
        public void SetContentView(View view)
        {
            Window.DecorView.AddView(view);
        }

        public void RunOnUiThread(Action action)
        {
            if (DeviceHost.IsUiThread)
            {
                action();
            }
            else
            {
                DeviceHost.Post(action);
            }
        }

        internal void PerformCreate()
        {
            OnCreate(null);
        }

        internal void PerformResume()
        {
            OnResume();
        }

        internal void PerformPause()
        {
            OnPause();
        }
    }

    public class Service : Android.Content.Context
    {
    }

    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at 512 here; on a device it depends on the hardware.
        /// </summary>
        public int LargeMemoryClass => 512;
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string ConnectivityService = "connectivity";

        public Resources Resources => Resources.Instance;
        public AssetManager Assets => AssetManager.Instance;
        public Context ApplicationContext => this;

        public Java.IO.File FilesDir
        {
            get
            {
                string dir = Path.Combine(Android.App.DeviceHost.DataDir, "files");
                Directory.CreateDirectory(dir);
                return new Java.IO.File(dir);
            }
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            if (name == ActivityService)
            {
                return new Android.App.ActivityManager();
            }
            return name == ConnectivityService ? new Android.Net.ConnectivityManager() : null;
        }

        /// <summary>
        /// Only prints the intent here; nothing is launched.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Android.App.DeviceHost.Print("activity started: " + intent);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        readonly string action;
        readonly Android.Net.Uri data;
        readonly Type component;

        public Intent(string action, Android.Net.Uri uri)
        {
            this.action = action;
            data = uri;
        }

        public Intent(Context context, Type type)
        {
            component = type;
        }

        /// <summary>
        /// Flags are ignored here, unlike Android, which stores them on the intent.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags)
        {
            return this;
        }

        public override string ToString()
        {
            return component != null ? component.Name : action + " " + data;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Landscape = 0,
        Portrait = 1
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        internal static readonly Resources Instance = new Resources();

        static Dictionary<int, (string type, string name)> ids;
        static Dictionary<string, string> strings;

        static Dictionary<int, (string type, string name)> Ids
        {
            get
            {
                if (ids == null)
                {
                    ids = new Dictionary<int, (string, string)>();
                    Type resource = Android.App.DeviceHost.AppAssembly.GetTypes().First(t => t.Name == "Resource" && !t.IsNested);
                    foreach (Type nested in resource.GetNestedTypes())
                    {
                        foreach (FieldInfo constant in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        {
                            ids[(int)constant.GetValue(null)] = (nested.Name, constant.Name);
                        }
                    }
                }
                return ids;
            }
        }

        internal static string NameOf(int id)
        {
            return Ids.TryGetValue(id, out var entry) ? entry.name : null;
        }

        internal string DrawablePath(int id)
        {
            if (!Ids.TryGetValue(id, out var entry) || entry.type != "Drawable")
            {
                return null;
            }
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", entry.name + ".png");
            return File.Exists(path) ? path : null;
        }

        public string GetText(int id)
        {
            if (strings == null)
            {
                strings = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "values", "strings.xml")).Root
                    .Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            }
            if (!Ids.TryGetValue(id, out var entry) || entry.type != "String" || !strings.TryGetValue(entry.name, out string text))
            {
                // Android throws Resources.NotFoundException; this throws
                // InvalidOperationException carrying that name in its message.
                throw new InvalidOperationException("Resources$NotFoundException: String resource ID #0x" + id.ToString("x"));
            }
            return text;
        }
    }

    public class AssetManager
    {
        internal static readonly AssetManager Instance = new AssetManager();

        internal string PathOf(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, "Assets", name);
        }

        public AssetFileDescriptor OpenFd(string name)
        {
            string path = PathOf(name);
            return new AssetFileDescriptor(new Java.IO.FileDescriptor { Path = path }, new FileInfo(path).Length);
        }
    }

    public class AssetFileDescriptor : Java.Lang.Object
    {
        internal AssetFileDescriptor(Java.IO.FileDescriptor fd, long length)
        {
            FileDescriptor = fd;
            Length = length;
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }
        /// <summary>
        /// Here each asset is its own file, so the offset is 0 and the length is the file's size.
        /// </summary>
        public long StartOffset => 0;
        public long Length { get; }

        public void Close()
        {
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Attribute
        {
            public const int StatePressed = 16842919;
            public const int StateSelected = 16842913;
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public class Handler : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        JellyBeanMr1 = 17,
        P = 28
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always reports API 28 here.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Android.App.DeviceHost.NetworkOn ? new NetworkInfo() : null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        /// <summary>
        /// Always true here; on Android a network can be present but not connected.
        /// </summary>
        public bool IsConnected => true;
    }
}
