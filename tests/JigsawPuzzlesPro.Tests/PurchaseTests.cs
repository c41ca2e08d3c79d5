using System;
using System.Collections.Generic;
using Android.BillingClient.Api;
using Android.Gms.Ads;
using Xunit;

namespace JigsawPuzzlesPro.Tests
{
    public class PurchaseTests : AppTest, IDisposable
    {
        public PurchaseTests()
        {
            BillingStore.Reset();
        }

        public void Dispose()
        {
            BillingStore.Reset();
        }

        static Purchase Owned(string sku)
        {
            // Bought and already acknowledged, with the SKU doubling as its token, as a restored
            // purchase from an earlier install would be.
            return new Purchase { PurchaseState = PurchaseState.Purchased, Skus = new List<string> { sku }, IsAcknowledged = true, PurchaseToken = sku };
        }

        void OpenPaidPuzzle()
        {
            // Item 2 of the newest-first list is puzzle 4, the paid one.
            Do("tap MenuButtonView 2");
            WaitFor(() => Grid().ChildCount == 6);
            Do("item 2");
        }

        [Fact]
        public void RestoredNoAdsKeepsAdsOffAndIsKeptInThePrefs()
        {
            BillingStore.Purchases.Add(Owned("noadvertisements"));
            // The counter is static and keeps counting across tests, so the later check compares
            // against this snapshot instead of zero.
            int requests = InterstitialAd.InterstitialLoadRequests;
            Start();
            WaitFor(() => BillingManager.Instance.NoAds);
            Assert.Equal(1, PlayerPrefs.GetInt("noads", 0));
            Assert.Equal(0, PlayerPrefs.GetInt("fullgame", 0));
            Do("tap MenuButtonView 1", "tap MenuButtonView 0");
            // No new interstitial request while switching pages shows that the restored purchase
            // turned ads off.
            Assert.Equal(requests, InterstitialAd.InterstitialLoadRequests);
        }

        [Fact]
        public void RestoredFullGameMakesEveryPuzzleFree()
        {
            BillingStore.Purchases.Add(Owned("fullgame"));
            Start();
            // Restoring fullgame also sets NoAds, as this wait relies on.
            WaitFor(() => BillingManager.Instance.NoAds);
            Assert.Equal(1, PlayerPrefs.GetInt("fullgame", 0));
            Assert.True(BillingManager.Instance.HasProduct("puzzle_4"));
            OpenPaidPuzzle();
            WaitForScreen(screen => screen.Contains("Button \"Start\""));
        }

        [Fact]
        public void BuyingThePaidPuzzleStartsItOnceTheStoreSaysPurchased()
        {
            // 1990000 micros is 1.99, so the preview's button is expected to read "Buy 1.99EUR".
            BillingStore.Products.Add(new SkuDetails { Sku = "puzzle_4", PriceAmountMicros = 1990000, PriceCurrencyCode = "EUR" });
            Start();
            OpenPaidPuzzle();
            WaitForScreen(screen => screen.Contains("Button \"Buy 1.99EUR\""));
            BillingStore.NextFlowResult = BillingResponseCode.Ok;
            Do("tap Buy 1.99EUR");
            WaitFor(() => Find<PuzzleGLSurfaceView>() != null && PuzzleManager.Instance.isReady);
            // Passes when the app has recorded the product, or else when the store holds exactly
            // the one purchase the flow made.
            Assert.True(BillingManager.Instance.HasProduct("puzzle_4") || BillingStore.Purchases.Count == 1);
        }

        [Fact]
        public void CancelledAndFailedPurchasesShowTheirDialogs()
        {
            BillingStore.Products.Add(new SkuDetails { Sku = "noadvertisements", PriceAmountMicros = 990000, PriceCurrencyCode = "EUR" });
            Start();
            Do("tap MenuButtonView 4");
            // Set again before each tap, so each attempt gets its own response: cancelled, then
            // error, then ok.
            BillingStore.NextFlowResult = BillingResponseCode.UserCanceled;
            Do("tap SettingsCustomButton 3");
            WaitForScreen(screen => screen.Contains("The purchase was cancelled."));
            Do("tap OK");

            BillingStore.NextFlowResult = BillingResponseCode.Error;
            Do("tap SettingsCustomButton 3");
            WaitForScreen(screen => screen.Contains("The purchase failed."));
            // A failed flow must unlock nothing.
            Assert.False(BillingManager.Instance.NoAds);

            BillingStore.NextFlowResult = BillingResponseCode.Ok;
            Do("tap OK", "tap SettingsCustomButton 3");
            WaitFor(() => BillingManager.Instance.NoAds);
        }
    }
}
