// Stand-in for Play Services Ads (Android.Gms.Ads): no ad ever loads.
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    /// <summary>
    /// Ad types whose load calls are only counted here; Play Services Ads fetches and shows real
    /// ads.
    /// </summary>
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdView : View
    {
        // The stand-in's diagnostics: banner requests made so far.
        public static int BannerLoadRequests { get; private set; }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }

        public AdView(Context context) : base(context)
        {
        }

        public void LoadAd(AdRequest request)
        {
            BannerLoadRequests++;
        }
    }

    public class InterstitialAd
    {
        // The stand-in's diagnostics: interstitial requests made so far.
        public static int InterstitialLoadRequests { get; private set; }

        public string AdUnitId { get; set; }
        /// <summary>
        /// Always false here; the real one turns true once a load completes.
        /// </summary>
        public bool IsLoaded => false;

        public InterstitialAd(Context context)
        {
        }

        public void LoadAd(AdRequest request)
        {
            InterstitialLoadRequests++;
        }

        public void Show()
        {
        }
    }
}
