/*
 * Sells the game's products through Unity IAP. Initialize registers ten consumable hint bundles
 * and two non-consumable part-two ids, and the store's OnInitialized then hands over the
 * controller and extensions that MakePurchase, GetItemLocalizedPrice and RestoreTransactions need.
 * Until that callback these methods fall back to an empty price or a failure event. A bought
 * product comes back through ProcessPurchase, which credits the player's data, saves it, sends
 * analytics and raises the success event. A failed purchase comes back through OnPurchaseFailed.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store: registers the happy bundles and part two, buys, credits the player and restores.
/// Results go out as events: event_paymentSuccess, event_paymentFailed and
/// event__purchaseRestoreResut.
/// </summary>
public class MyIAPManager : Singleton<MyIAPManager>, IStoreListener
{
    private IStoreController mStoreController;
    private IExtensionProvider mStoreExtensions;

    protected MyIAPManager()
    {
    }

    public void Initialize()
    {
        // A second call after OnInitialized returns here; a call made before that callback arrives
        // still builds and initializes again.
        if (mStoreController != null)
        {
            return;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // The plain and the a-suffixed bundle ids are all registered as consumables, so each can
        // be bought more than once.
        string[] happyBundles = {
            Constants.IAP_HAPPY_BUNDLE1, Constants.IAP_HAPPY_BUNDLE2, Constants.IAP_HAPPY_BUNDLE3, Constants.IAP_HAPPY_BUNDLE4, Constants.IAP_HAPPY_BUNDLE5,
            Constants.IAP_HAPPY_BUNDLE1a, Constants.IAP_HAPPY_BUNDLE2a, Constants.IAP_HAPPY_BUNDLE3a, Constants.IAP_HAPPY_BUNDLE4a, Constants.IAP_HAPPY_BUNDLE5a
        };
        for (int i = 0; i < happyBundles.Length; i++)
        {
            builder.AddProduct(happyBundles[i], ProductType.Consumable);
        }
        // Both part-two ids are non-consumable, so the store treats them as owned and they can
        // come back through a restore.
        builder.AddProduct(Constants.IAP_GAME_PART_2, ProductType.NonConsumable);
        builder.AddProduct(Constants.IAP_GAME_PART_2a, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Empty while the store has no price for the item.
    /// </summary>
    public string GetItemLocalizedPrice(string productId)
    {
        // Before OnInitialized, or for an id the store doesn't know, product is null and the price
        // is empty.
        Product product = mStoreController != null ? mStoreController.products.WithID(productId) : null;
        return product != null ? product.metadata.localizedPriceString : string.Empty;
    }

    public void MakePurchase(string productId)
    {
        // The failure payload is a PurchaseFailureReason, as in OnPurchaseFailed, so listeners
        // handle both cases alike.
        if (mStoreController == null)
        {
            Debug.LogWarning("Store not initialized, can't buy " + productId);
            Singleton<EventManagerScript>.Instance.TriggerEvent("event_paymentFailed", PurchaseFailureReason.PurchasingUnavailable);
            return;
        }
        mStoreController.InitiatePurchase(productId);
    }

    public void RestoreTransactions()
    {
        // A restore before initialization reports false at once.
        if (mStoreExtensions == null)
        {
            Singleton<EventManagerScript>.Instance.TriggerEvent("event__purchaseRestoreResut", false);
            return;
        }
        // Only the Google Play extension is asked, and its flag goes out unchanged as the event
        // payload.
        mStoreExtensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions((bool restored) =>
        {
            Debug.Log("Restore purchases result: " + restored);
            Singleton<EventManagerScript>.Instance.TriggerEvent("event__purchaseRestoreResut", restored);
        });
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("Store initialized");
        mStoreController = controller;
        mStoreExtensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("Store initialization failed: " + error);
    }

    /// <summary>
    /// Part two opens the second part; a happy bundle adds the hints of the bundle at that id's
    /// place in the player's A/B set.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Product product = e.purchasedProduct;
        string productId = product.definition.id;
        PlayerDataVO playerData = Singleton<GameManager>.Instance.playerData;
        // Either part-two id opens part two; any other id is treated as a bundle.
        if (productId == Constants.IAP_GAME_PART_2 || productId == Constants.IAP_GAME_PART_2a)
        {
            playerData.payment.part2Open = true;
        }
        else
        {
            Constants.HappyBundle[] bundleSet = ABTestingUtils.GetHappyBundleSetAccordingToAB();
            // i starts at 1 because GetHappyBundleAccordingToAB takes a 1-based place while
            // bundleSet is 0-based: a match at i = 2 adds bundleSet[1]'s counts. An id that
            // matches no place adds nothing, and the steps below still run.
            for (int i = 1; i <= bundleSet.Length; i++)
            {
                if (ABTestingUtils.GetHappyBundleAccordingToAB(i) == productId)
                {
                    playerData.payment.bHintCount += bundleSet[i - 1].bHintCount;
                    playerData.payment.picHintCount += bundleSet[i - 1].picHintCount;
                }
            }
        }
        Debug.Log("Purchase of " + productId + " succeeded");
        // SaveData runs before the success event, so listeners are called after the credit has
        // been handed to the save.
        Singleton<GameManager>.Instance.SaveData();
        Singleton<AnalyticsUtils>.Instance.SendUserPurchaceEvent(product.metadata.isoCurrencyCode, product.metadata.localizedPrice, product.definition.type.ToString(), productId, product.receipt);
        Singleton<EventManagerScript>.Instance.TriggerEvent("event_paymentSuccess", productId);
        // Complete tells the store the purchase is done, so it isn't delivered again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// The store calls this for a purchase that did not go through; nothing is credited.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + reason);
        Singleton<EventManagerScript>.Instance.TriggerEvent("event_paymentFailed", reason);
    }
}
