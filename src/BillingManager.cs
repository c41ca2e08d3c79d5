/*
 * Singleton that works with the Google Play Billing client: it restores owned products at
 * start-up, runs purchase flows and reports failures in a dialog. Init builds the client, connects
 * and queries existing purchases; the result sets NoAds and fullGame, saves them in PlayerPrefs,
 * and starts AdManager only when ads are still wanted. BuyProduct stores an optional callback per
 * product id in pendingPurchaseActions and launches the flow. PurchasesUpdatedHandler later
 * acknowledges completed purchases and runs, then removes, the matching callback. If Init throws,
 * the flags fall back to the values saved in PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.BillingClient.Api;

namespace JigsawPuzzlesPro
{
  public class BillingManager
  {
    bool noAds;
    bool fullGame;
    IList<Android.BillingClient.Api.Purchase> purchases;
    BillingClient billingClient;
    /// <summary>
    /// Maps a product id to an action run once when its purchase arrives; a second BuyProduct for
    /// the same id replaces the earlier action.
    /// </summary>
    readonly Dictionary<string, System.Action> pendingPurchaseActions = new Dictionary<string, System.Action>();
    public bool NoAds
    {
      get
      {
        return noAds;
      }

      set
      {
        // Setting true also hides the banner and disables ads; setting false doesn't turn ads back
        // on.
        if (value)
          RemoveAds();

        noAds = value;
      }
    }

    static BillingManager _instance;
    public static BillingManager Instance
    {
      get
      {
        if (_instance == null)
          _instance = new BillingManager();

        return _instance;
      }
    }

    public async void Init()
    {
      Reporter.LogAction("BMInit");
      try
      {
        PurchasesUpdatedListener purchasesUpdatedListener = new PurchasesUpdatedListener { PurchasesUpdatedHandler = PurchasesUpdatedHandler };
        billingClient = BillingClient.NewBuilder(MainActivity.Instance).SetListener(purchasesUpdatedListener).EnablePendingPurchases().Build();
        await Connect(() =>
        {
          GetUserPurchases();
        });
      }
      catch (System.Exception ex)
      {
        Reporter.LogAction("Error at BMInit");
        Reporter.LogError(ex);
        // Fallback path: going through the NoAds setter means a saved true still removes ads.
        NoAds = PlayerPrefs.GetInt("noads", 0) == 1;
        fullGame = PlayerPrefs.GetInt("fullgame", 0) == 1;
        if (!noAds && !fullGame)
          AdManager.Instance.Init();
      }
    }

    /// <summary>
    /// Set by Connect on success and cleared by the disconnect callback; the methods below
    /// reconnect when it is false.
    /// </summary>
    private bool isConnected;
    private void OnDisconnected()
    {
      Reporter.LogAction("OnDisconnected");
      isConnected = false;
    }

    private async Task Connect(System.Action onConnected)
    {
      try
      {
        Reporter.LogAction("Connect");
        // onConnected runs only on an Ok response, and any exception is swallowed, so callers
        // carry on without a connection.
        BillingResult result = await billingClient.StartConnectionAsync(OnDisconnected);

        if (result.ResponseCode == BillingResponseCode.Ok)
        {
          Reporter.LogAction("Connected");
          isConnected = true;
          onConnected?.Invoke();
        }
      }
      catch { }
    }

    private async void GetUserPurchases()
    {
      if (!isConnected)
        await Connect(null);

      Reporter.LogAction("GetUserPurchases");

      // The response is handled in the listener callback rather than awaited. A non-Ok result
      // leaves purchases unchanged and skips AdManager.Init, so no ads load.
      billingClient.QueryPurchasesAsync(BillingClient.SkuType.Inapp, new PurchasesResponseListener { QueryPurchasesResponseHandler = (result, list) =>
    {
      if(result.ResponseCode == BillingResponseCode.Ok)
      {
        purchases = list;
        foreach(var purchase in list)
        {
          if(purchase.PurchaseState == PurchaseState.Purchased)
          {
            // The noadvertisements id sets only NoAds, and fullgame sets both flags. Other
            // purchased ids, such as puzzles, change neither flag but stay in purchases for
            // HasProduct.
            if(purchase.Skus.Any(p=>p == "noadvertisements"))
                NoAds = true;
              else if(purchase.Skus.Any(p=>p == "fullgame"))
              {
                NoAds = true;
                fullGame = true;
              }
          }
        }

        if(NoAds)
          PlayerPrefs.SetInt("noads", 1);

        if(fullGame)
          PlayerPrefs.SetInt("fullgame", 1);

        // Ads start only once ownership is known, and only when no ad-removing product was found.
        if(!NoAds)
          AdManager.Instance.Init();
      }
    }
});
    }

    private async Task<SkuDetails> GetSkuDetails(string sku)
    {
      try
      {
        if (!isConnected)
          await Connect(null);

        SkuDetailsParams.Builder paramsBuilder = SkuDetailsParams.NewBuilder();

        paramsBuilder.SetSkusList(new List<string> { sku })
              .SetType(BillingClient.SkuType.Inapp);

        var skuDetailsResult = await billingClient.QuerySkuDetailsAsync(paramsBuilder.Build());

        // Only one id is requested, so the first entry is taken. An empty list throws and is
        // caught, which also gives null.
        if (skuDetailsResult.Result.ResponseCode == BillingResponseCode.Ok)
          return skuDetailsResult.SkuDetails[0];
        else
          return null;
      }
      catch
      {
        return null;
      }
    }

    private async void PurchasesUpdatedHandler(BillingResult result, IList<Android.BillingClient.Api.Purchase> purchases)
    {
      if (result.ResponseCode == BillingResponseCode.Ok)
      {
        foreach (var purchase in purchases)
        {
          if (purchase.PurchaseState == PurchaseState.Purchased)
          {
            // Newly completed purchases are acknowledged before their callbacks run.
            if (!purchase.IsAcknowledged)
            {
              AcknowledgePurchaseParams acknowledgePurchaseParams = AcknowledgePurchaseParams.NewBuilder().SetPurchaseToken(purchase.PurchaseToken).Build();
              await billingClient.AcknowledgePurchaseAsync(acknowledgePurchaseParams);
            }

            foreach (var purchasedSku in purchase.Skus)
            {
              System.Action pendingAction;
              // The callback is removed before it runs, so a repeated update for the same id
              // doesn't fire it again.
              if (pendingPurchaseActions.TryGetValue(purchasedSku, out pendingAction))
              {
                pendingPurchaseActions.Remove(purchasedSku);
                pendingAction?.Invoke();
              }
            }
          }
        }
      }
      else if (result.ResponseCode == BillingResponseCode.UserCanceled)
        BillingHandler_OnUserCanceled();
      else
        BillingHandler_OnProductPurchasedError();
    }

    /// <summary>
    /// Does nothing when the product's details can't be fetched. An Ok result from
    /// LaunchBillingFlow only means the flow opened; the purchase itself arrives in
    /// PurchasesUpdatedHandler, which runs purchaseAction.
    /// </summary>
    public async Task BuyProduct(string sku, System.Action purchaseAction = null)
    {
      try
      {
        if (!isConnected)
          await Connect(null);

        SkuDetails skuDetail = await GetSkuDetails(sku);

        if (skuDetail != null)
        {
          BillingFlowParams flow = BillingFlowParams.NewBuilder()
          .SetSkuDetails(skuDetail).Build();
          // Registered before launching, so the callback is already in place when the purchase
          // update arrives.
          if (purchaseAction != null)
            pendingPurchaseActions[sku] = purchaseAction;
          BillingResult result = billingClient.LaunchBillingFlow(MainActivity.Instance, flow);
          if (result.ResponseCode == BillingResponseCode.Ok)
          {
          }
          else if (result.ResponseCode == BillingResponseCode.UserCanceled)
            BillingHandler_OnUserCanceled();
          else
            BillingHandler_OnProductPurchasedError();
        }
      }
      catch (System.Exception ex)
      {
        Reporter.LogAction("Error at BMBuyProduct");
        Reporter.LogError(ex);
      }
    }

    public async Task BuyPuzzle(Puzzle puzzle)
    {
      try
      {
        // On a completed purchase the bought puzzle starts straight away.
        await BuyProduct(puzzle.ProductId, () =>
        {
          GameManager.Instance.StartPuzzle(puzzle);
        });
      }
      catch(System.Exception ex)
      {
        Reporter.LogAction("Error at BMBuyPuzzle");
        Reporter.LogError(ex);
      }
    }

    public async Task BuyNoAds()
    {
      try
      {
        await BuyProduct("noadvertisements", () =>
        {
          NoAds = true;
        });
      }
      catch(System.Exception ex)
      {
        Reporter.LogAction("Error at BMBuyNoAds");
        Reporter.LogError(ex);
      }
    }

    public void BuyFullGame()
    {
      try
      {
        // Unlike BuyNoAds, this callback also saves both flags, so the Init fallback restores
        // them.
        BuyProduct("fullgame", () =>
        {
          NoAds = true;
          fullGame = true;
          PlayerPrefs.SetInt("noads", 1);
          PlayerPrefs.SetInt("fullgame", 1);
        });
      }
      catch (System.Exception ex)
      {
        Reporter.LogAction("Error at BMBuyFullGame");
        Reporter.LogError(ex);
      }
    }

    public void RemoveAds()
    {
      AdManager.Instance.RemoveAds();
    }

    void BillingHandler_OnProductPurchasedError()
    {
      try
      {
        MessageDialog msgError = null;
        System.Action action = () =>
        {
          MainActivity.RemoveFromMainView(msgError);
        };
        // msgError is declared before the lambda so that the dialog's dismiss action can remove
        // the dialog itself.
        msgError = new MessageDialog(MainActivity.Instance, Resource.Style.Dialog_Loading,
          MainActivity.Instance.Resources.GetText(Resource.String.buyWithError),
          MainActivity.Instance.Resources.GetText(Resource.String.buyWithError1),
          null, null, action, null, null);
        MainActivity.AddToMainView(msgError);
      }
      catch(System.Exception ex)
      {
        Reporter.LogAction("Error at BMOnProductPurchasedError");
        Reporter.LogError(ex);
      }
    }

    public bool HasProduct(string productId)
    {
      // Until the start-up query succeeds, nothing counts as owned. Owning fullgame makes every
      // product id report true.
      if (purchases == null)
        return false;

      foreach (var item in purchases)
        if (item.Skus.Any(p => p == productId || p == "fullgame"))
          return true;

      return false;
    }

    public async Task<string> GetProductPrice(string sku)
    {
      try
      {
        if (!isConnected)
          await Connect(null);

        SkuDetails skuDetail = await GetSkuDetails(sku);
        // Converts micros to units: 1990000 micros with currency USD gives "1.99USD". Null details
        // throw here, and the catch returns an empty string.
        float localPrice = skuDetail.PriceAmountMicros / 1000000f;
        string currencyCode = skuDetail.PriceCurrencyCode;
        return localPrice.ToString() + currencyCode;
      }
      catch
      {
        return "";
      }
    }

    void BillingHandler_OnUserCanceled()
    {
      MessageDialog msgError = null;

      // The same self-removing dialog pattern as the error dialog, with the cancellation text as
      // its title.
      System.Action action = () =>
      {
        MainActivity.RemoveFromMainView(msgError);
      };

      msgError = new MessageDialog(MainActivity.Instance, Resource.Style.Dialog_Loading,
        MainActivity.Instance.Resources.GetText(Resource.String.userCancelled),
        MainActivity.Instance.Resources.GetText(Resource.String.buyWithError1), null, null, action, null, null);

      MainActivity.AddToMainView(msgError);
    }
  }
}
