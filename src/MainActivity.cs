using System;
using Java.Lang;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android;
using Android.Util;
using Java.Lang.Reflect;

namespace JigsawPuzzlesPro
{
    [Activity(Label = "Jigsaw Puzzles", MainLauncher = true, Icon = "@drawable/icon", HardwareAccelerated = false, Immersive = true, Theme = "@android:style/Theme.Black.NoTitleBar.Fullscreen", ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class MainActivity : Activity
    {
        public static MainActivity Instance;

        public static RelativeLayout Rlayout;

        public int screenWidth;
        public int screenHeight;

        public float screenWidthCm;
        public float screenHeightCm;
        public float xdpi;

        public float screenHeightDp;

        public int MemoryClass;

        protected override void OnCreate(Bundle bundle)
        {
#if !DEBUG
            Firebase.FirebaseApp.InitializeApp(this);
#endif
            base.OnCreate(bundle);

            Analytics.Init(this);

            GetMemoryInfo();

            Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);

            GetScreenDimensions();

            Instance = this;

            Rlayout = new RelativeLayout(this);
            Rlayout.SetClipChildren(false);
            Rlayout.SetBackgroundColor(Android.Graphics.Color.White);

            SetContentView(Rlayout);

            Rlayout.SystemUiVisibilityChange += (sender, e) =>
            {
                SetImmersiveMode();
            };

            SetImmersiveMode();

            GameManager.Instance.Init();

#if !DEBUG
            Reporter.LogAction("FCM Token: " + Firebase.Iid.FirebaseInstanceId.Instance.Token);
#endif
        }

        private bool IsPlayServicesAvailable()
        {
            if (Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this) != Android.Gms.Common.ConnectionResult.Success)
            {
                return false;
            }

            return true;
        }

        public static void AddToMainView(View view)
        {
            try
            {
                if (view.Parent == null)
                {
                    Rlayout.AddView(view);
                }
                else
                {
                    ((ViewGroup)view.Parent).RemoveView(view);
                    Rlayout.AddView(view);
                }
            }
            catch (System.Exception ex)
            {
                Reporter.LogError(ex);
            }
        }

        public static void RemoveFromMainView(View view)
        {
            try
            {
                if (view.Parent != null && view.Parent == Rlayout)
                {
                    Rlayout.RemoveView(view);
                }
            }
            catch (System.Exception ex)
            {
                Reporter.LogError(ex);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            GameManager.Instance.OnResume();
            SetImmersiveMode();
        }

        protected override void OnPause()
        {
            base.OnPause();
            GameManager.Instance.OnPause();
        }

        public override void OnBackPressed()
        {
            GameManager.Instance.HandleBackButton();
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
        }

        private void GetMemoryInfo()
        {
            ActivityManager am = (ActivityManager)GetSystemService(ActivityService);
            MemoryClass = am.LargeMemoryClass;

            Reporter.LogAction("MemoryClass: " + MemoryClass);
        }

        public void GetScreenDimensions()
        {
            DisplayMetrics metrics = new DisplayMetrics();
            Display display = WindowManager.DefaultDisplay;

            Java.Lang.Reflect.Method mGetRawH = null, mGetRawW = null;

            try
            {
                if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.JellyBeanMr1)
                {
                    display.GetRealMetrics(metrics);
                    screenWidth = metrics.WidthPixels;
                    screenHeight = metrics.HeightPixels;
                }
                else
                {
                    mGetRawH = display.Class.GetMethod("getRawHeight");
                    mGetRawW = display.Class.GetMethod("getRawWidth");

                    screenWidth = (int)mGetRawW.Invoke(display);
                    screenHeight = (int)mGetRawH.Invoke(display);
                }

                display.GetMetrics(metrics);
                screenWidthCm = screenWidth / metrics.Xdpi * 2.54f;
                screenHeightCm = screenHeight / metrics.Ydpi * 2.54f;
                screenHeightDp = screenHeight / (metrics.Xdpi / 160.0f);

                xdpi = metrics.Xdpi;

                Reporter.LogAction("ScreenSize: " + screenWidth + "-" + screenHeight);
                Reporter.LogAction("ScreenSizeCm: " + screenWidthCm + "-" + screenHeightCm);
            }
            catch (System.Exception ex)
            {
                Reporter.LogError(ex);
            }
        }

        void SetImmersiveMode()
        {
            var decorView = this.Window.DecorView;
            var uiOptions = (int)decorView.SystemUiVisibility;

            uiOptions |= (int)SystemUiFlags.LowProfile;
            uiOptions |= (int)SystemUiFlags.Fullscreen;
            uiOptions |= (int)SystemUiFlags.HideNavigation;
            uiOptions |= (int)SystemUiFlags.ImmersiveSticky;

            decorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
        }
    }
}
