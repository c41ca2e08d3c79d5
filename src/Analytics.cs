/*
 * Wraps one Google Analytics tracker held in static fields. Init must run first, building it from
 * the application context, and SendScreen then records screen views through it.
 */
using Android.Content;
using Android.Gms.Analytics;

namespace JigsawPuzzlesPro
{
    public static class Analytics
    {
        public static string TrackingId = "UA-XXXXXXXX-X";
        
        private static GoogleAnalytics GAInstance;
        private static Tracker GATracker;

        public static void Init(Context context)
        {
            GAInstance = GoogleAnalytics.GetInstance(context.ApplicationContext);
            // The local dispatch period is in seconds, so queued hits are sent about every second.
            GAInstance.SetLocalDispatchPeriod(1);
            GATracker = GAInstance.NewTracker(TrackingId);
            GATracker.EnableExceptionReporting(true);
            GATracker.EnableAdvertisingIdCollection(true);
            // With automatic activity tracking off, screen views are recorded only through
            // SendScreen.
            GATracker.EnableAutoActivityTracking(false);
        }

        public static void SendScreen(string screenName)
        {
            // GATracker stays null until Init has run, so any earlier call is dropped.
            if (GATracker == null)
                return;

            GATracker.SetScreenName(screenName);
            GATracker.Send(new HitBuilders.ScreenViewBuilder().Build());
        }
    }
}
