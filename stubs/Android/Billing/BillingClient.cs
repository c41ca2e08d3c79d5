// Stand-in for Play Billing (Android.BillingClient.Api): a store that answers unpaid unless a test's BillingStore says otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Android.BillingClient.Api
{
    /// <summary>
    /// Play Billing types answered from BillingStore's static lists instead of Google Play: the
    /// connection always succeeds, queries copy or filter those lists, a purchase flow completes
    /// only with a queued NextFlowResult, and listener callbacks run on the UI thread or are posted
    /// to it.
    /// </summary>
    public enum BillingResponseCode
    {
        ServiceDisconnected = -1,
        Ok = 0,
        UserCanceled = 1,
        ServiceUnavailable = 2,
        BillingUnavailable = 3,
        ItemUnavailable = 4,
        DeveloperError = 5,
        Error = 6,
        ItemAlreadyOwned = 7,
        ItemNotOwned = 8
    }

    public enum PurchaseState
    {
        UnspecifiedState = 0,
        Purchased = 1,
        Pending = 2
    }

    public class BillingResult
    {
        public BillingResponseCode ResponseCode { get; }

        internal BillingResult(BillingResponseCode code)
        {
            ResponseCode = code;
        }
    }

    public class Purchase
    {
        public PurchaseState PurchaseState { get; set; }
        public IList<string> Skus { get; set; }
        public bool IsAcknowledged { get; set; }
        public string PurchaseToken { get; set; }
    }

    public class SkuDetails
    {
        public string Sku { get; set; }
        public long PriceAmountMicros { get; set; }
        public string PriceCurrencyCode { get; set; }
    }

    public class QuerySkuDetailsResult
    {
        public BillingResult Result { get; internal set; }
        public IList<SkuDetails> SkuDetails { get; internal set; }
    }

    public class SkuDetailsParams
    {
        internal IList<string> Skus;

        public static Builder NewBuilder()
        {
            return new Builder();
        }

        public class Builder
        {
            readonly SkuDetailsParams p = new SkuDetailsParams();

            public Builder SetSkusList(IList<string> skus)
            {
                p.Skus = skus;
                return this;
            }

            /// <summary>
            /// The type is ignored, so in-app and subscription queries return the same products
            /// here.
            /// </summary>
            public Builder SetType(string type)
            {
                return this;
            }

            public SkuDetailsParams Build()
            {
                return p;
            }
        }
    }

    public class BillingFlowParams
    {
        internal SkuDetails Details;

        public static Builder NewBuilder()
        {
            return new Builder();
        }

        public class Builder
        {
            readonly BillingFlowParams p = new BillingFlowParams();

            public Builder SetSkuDetails(SkuDetails details)
            {
                p.Details = details;
                return this;
            }

            public BillingFlowParams Build()
            {
                return p;
            }
        }
    }

    public class AcknowledgePurchaseParams
    {
        internal string Token;

        public static Builder NewBuilder()
        {
            return new Builder();
        }

        public class Builder
        {
            readonly AcknowledgePurchaseParams p = new AcknowledgePurchaseParams();

            public Builder SetPurchaseToken(string token)
            {
                p.Token = token;
                return this;
            }

            public AcknowledgePurchaseParams Build()
            {
                return p;
            }
        }
    }

    public interface IPurchasesUpdatedListener
    {
        void OnPurchasesUpdated(BillingResult result, IList<Purchase> purchases);
    }

    public interface IPurchasesResponseListener
    {
        void OnQueryPurchasesResponse(BillingResult result, IList<Purchase> purchases);
    }

    public class PurchasesUpdatedListener : IPurchasesUpdatedListener
    {
        public Action<BillingResult, IList<Purchase>> PurchasesUpdatedHandler { get; set; }

        public void OnPurchasesUpdated(BillingResult result, IList<Purchase> purchases)
        {
            PurchasesUpdatedHandler?.Invoke(result, purchases);
        }
    }

    public class PurchasesResponseListener : IPurchasesResponseListener
    {
        public Action<BillingResult, IList<Purchase>> QueryPurchasesResponseHandler { get; set; }

        public void OnQueryPurchasesResponse(BillingResult result, IList<Purchase> purchases)
        {
            QueryPurchasesResponseHandler?.Invoke(result, purchases);
        }
    }

    // The stand-in's test hook: only a test's own call may give the store products, purchases or a flow result.
    public static class BillingStore
    {
        public static List<SkuDetails> Products { get; } = new List<SkuDetails>();
        public static List<Purchase> Purchases { get; } = new List<Purchase>();
        // Used once by the next LaunchBillingFlow, then cleared.
        public static BillingResponseCode? NextFlowResult { get; set; }

        public static void Reset()
        {
            Products.Clear();
            Purchases.Clear();
            NextFlowResult = null;
        }
    }

    public class BillingClient
    {
        IPurchasesUpdatedListener listener;

        public static class SkuType
        {
            public const string Inapp = "inapp";
            public const string Subs = "subs";
        }

        public static Builder NewBuilder(Context context)
        {
            return new Builder();
        }

        public class Builder
        {
            readonly BillingClient client = new BillingClient();

            public Builder SetListener(IPurchasesUpdatedListener listener)
            {
                client.listener = listener;
                return this;
            }

            public Builder EnablePendingPurchases()
            {
                return this;
            }

            public BillingClient Build()
            {
                return client;
            }
        }

        static BillingResult R(BillingResponseCode code)
        {
            return new BillingResult(code);
        }

        // Play answers on the main thread.
        static void OnMain(Action action)
        {
            if (DeviceHost.IsUiThread)
                action();
            else
                DeviceHost.Post(action);
        }

        /// <summary>
        /// Always Ok, and onDisconnected is never called here, unlike Play, where the connection
        /// can fail or drop.
        /// </summary>
        public Task<BillingResult> StartConnectionAsync(Action onDisconnected)
        {
            return Task.FromResult(R(BillingResponseCode.Ok));
        }

        public void QueryPurchasesAsync(string skuType, IPurchasesResponseListener listener)
        {
            IList<Purchase> list = BillingStore.Purchases.ToList();
            OnMain(() => listener.OnQueryPurchasesResponse(R(BillingResponseCode.Ok), list));
        }

        public Task<QuerySkuDetailsResult> QuerySkuDetailsAsync(SkuDetailsParams p)
        {
            IList<SkuDetails> found = BillingStore.Products.Where(d => p.Skus.Contains(d.Sku)).ToList();
            return Task.FromResult(new QuerySkuDetailsResult { Result = R(BillingResponseCode.Ok), SkuDetails = found });
        }

        /// <summary>
        /// No purchase screen is shown here: without a queued NextFlowResult or SkuDetails this
        /// returns Error; otherwise the queued code is used once, Ok adds a Purchased entry with a
        /// fresh token, and that code reaches the listener while the call itself returns Ok.
        /// </summary>
        public BillingResult LaunchBillingFlow(Activity activity, BillingFlowParams p)
        {
            BillingResponseCode? code = BillingStore.NextFlowResult;
            if (code == null || p.Details == null)
                return R(BillingResponseCode.Error);
            BillingStore.NextFlowResult = null;
            IList<Purchase> list = null;
            if (code == BillingResponseCode.Ok)
            {
                Purchase bought = new Purchase { PurchaseState = PurchaseState.Purchased, Skus = new List<string> { p.Details.Sku }, PurchaseToken = Guid.NewGuid().ToString("N") };
                BillingStore.Purchases.Add(bought);
                list = new List<Purchase> { bought };
            }
            OnMain(() => listener?.OnPurchasesUpdated(R(code.Value), list));
            return R(BillingResponseCode.Ok);
        }

        public Task<BillingResult> AcknowledgePurchaseAsync(AcknowledgePurchaseParams p)
        {
            Purchase purchase = BillingStore.Purchases.FirstOrDefault(x => x.PurchaseToken == p.Token);
            if (purchase == null)
                return Task.FromResult(R(BillingResponseCode.ItemNotOwned));
            purchase.IsAcknowledged = true;
            return Task.FromResult(R(BillingResponseCode.Ok));
        }
    }
}
