// Stand-in for Play Services Analytics (Android.Gms.Analytics): hits are dropped.
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Analytics
{
    /// <summary>
    /// Analytics calls that record and send nothing here, unlike the real tracker, which dispatches
    /// hits.
    /// </summary>
    public class GoogleAnalytics
    {
        static readonly GoogleAnalytics instance = new GoogleAnalytics();

        public static GoogleAnalytics GetInstance(Context context)
        {
            return instance;
        }

        public void SetLocalDispatchPeriod(int seconds)
        {
        }

        public Tracker NewTracker(string trackingId)
        {
            return new Tracker();
        }
    }

    public class Tracker
    {
        public void EnableExceptionReporting(bool on)
        {
        }

        public void EnableAdvertisingIdCollection(bool on)
        {
        }

        public void EnableAutoActivityTracking(bool on)
        {
        }

        public void SetScreenName(string name)
        {
        }

        public void Send(IDictionary<string, string> hit)
        {
        }
    }

    public static class HitBuilders
    {
        public class ScreenViewBuilder
        {
            public IDictionary<string, string> Build()
            {
                return new Dictionary<string, string> { { "&t", "screenview" } };
            }
        }
    }
}
