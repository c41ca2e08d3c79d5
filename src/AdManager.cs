/*
 * Lazily created singleton that shows a bottom-centred banner and keeps one interstitial ad
 * loaded. Init allows ads and starts loading the first interstitial. Until Init runs, LoadBanner
 * and ShowInterstitial do nothing. RemoveAds switches them off again and takes the banner out of
 * the main view. Every time ShowInterstitial runs, whether an ad was shown or it wasn't loaded
 * yet, a fresh interstitial is requested so a later call has something to show.
 */
using Android.Gms.Ads;
using Android.Views;
using Android.Widget;
using Android.Content;

namespace JigsawPuzzlesPro
{
  public class AdManager
  {
    const string bannerUnit = "ca-app-pub-0000000000000000/0000000000";
    const string interstitialUnit = "ca-app-pub-0000000000000000/1111111111";
    const string testDevice = "TEST_DEVICE_ID";
    public static AdManager Instance
    {
      get
      {
        if (instance == null)
          instance = new AdManager();
        return instance;
      }
    }

    private static AdManager instance;
    private AdView bannerAd;
    /// <summary>
    /// Gate for all ad display. Init sets it and RemoveAds clears it; it starts false, so no ads
    /// appear before Init.
    /// </summary>
    private bool isReady;
    private InterstitialAd interstitialAd;
    private AdManager() { }

    public void Init()
    {
      isReady = true;
      LoadInterstitial();
    }

    public void RemoveAds()
    {
      isReady = false;
      HideBanner();
    }

    public void LoadBanner()
    {
      try
      {
        if (!isReady)
          return;

        // Each call builds a new AdView, anchors it to the bottom centre through RelativeLayout
        // rules and adds it to the main view.
        bannerAd = new AdView(MainActivity.Instance);
        bannerAd.AdSize = AdSize.SmartBanner;
        RelativeLayout.LayoutParams adParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        adParams.AddRule(LayoutRules.AlignParentBottom);
        adParams.AddRule(LayoutRules.CenterHorizontal);
        bannerAd.LayoutParameters = adParams;
        bannerAd.AdUnitId = bannerUnit;
        AdRequest.Builder adBuild = new AdRequest.Builder().AddTestDevice(testDevice);
        bannerAd.LoadAd(adBuild.Build());
        MainActivity.AddToMainView(bannerAd);
      }
      catch (System.Exception ex)
      {
        Reporter.LogAction("Error at AMLoadBanner");
        Reporter.LogError(ex);
      }
    }

    private void HideBanner()
    {
      // The Parent check skips removal when the banner was never added or is already detached.
      if (bannerAd != null && bannerAd.Parent != null)
        MainActivity.RemoveFromMainView(bannerAd);
    }

    private void LoadInterstitial()
    {
      interstitialAd = new InterstitialAd(MainActivity.Instance);
      interstitialAd.AdUnitId = interstitialUnit;
      AdRequest.Builder adBuild = new AdRequest.Builder().AddTestDevice(testDevice);
      interstitialAd.LoadAd(adBuild.Build());
    }

    public void ShowInterstitial()
    {
      if (!isReady)
        return;
      // An ad that hasn't finished loading is not shown, but a new request starts either way, so a
      // later call can succeed.
      if (interstitialAd.IsLoaded)
      {
        interstitialAd.Show();
        LoadInterstitial();
      }
      else
        LoadInterstitial();
    }
  }
}
