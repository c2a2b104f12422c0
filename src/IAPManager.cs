using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Wraps Unity IAP and also acts as the IStoreListener that receives its initialization and
/// purchase callbacks.
/// </summary>
public class IAPManager : Singleton<IAPManager>, IStoreListener
{
    private bool hasInitialized;
    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    public Action<bool> onInAppPuchased;
    public Action<bool> onRestoreResult;

    public static void Init()
    {
        Singleton<IAPManager>.Instance.InitIAP();
    }

    public static void Purchase(string productId)
    {
        Singleton<IAPManager>.Instance.BuyProductID(productId);
    }

    void InitIAP()
    {
        // Unity IAP is started only once. If initialization fails, the flag stays true, so calling
        // Init again does not retry.
        if (hasInitialized)
        {
            return;
        }

        hasInitialized = true;

        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Products come from the IAP catalog asset. Products with per-store IDs get them mapped;
        // the others register under product.id for every store.
        ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();

        foreach (var product in catalog.allValidProducts)
        {
            if (product.allStoreIDs.Count > 0)
            {
                var ids = new IDs();

                foreach (var storeId in product.allStoreIDs)
                {
                    // Maps each store-specific ID to its store name.
                    ids.Add(storeId.id, storeId.store);
                }

                builder.AddProduct(product.id, product.type, ids);
            }
            else
            {
                builder.AddProduct(product.id, product.type);
            }
        }

        // Initialization is asynchronous. IsInitialized stays false until OnInitialized runs, and
        // after OnInitializeFailed it stays false for good.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both references are set only in OnInitialized.
    /// </summary>
    bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// An unknown ID, an unavailable product, or a call before initialization only logs. No
    /// callback fires, so onInAppPuchased is never called with false.
    /// </summary>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Returns "-" before initialization or for an unknown ID. Otherwise it returns the store's
    /// formatted price string.
    /// </summary>
    public string GetLocalizedPrice(string productId)
    {
        // If Purchasing has been initialized ...
        if (!IsInitialized())
        {
            Debug.Log("IAP Not initialized.");
            return "-";
        }

        // ... look up the Product reference with the general product identifier and the Purchasing 
        // system's products collection.
        Product product = m_StoreController.products.WithID(productId);

        // If the look up found a product for this device's store and that product is ready to be sold ... 
        if (product == null)
        {
            Debug.Log("FAIL. Product not found");
            return "-";
        }

        return product.metadata.localizedPriceString;
    }

    /// <summary>
    /// Returns true only when the product exists and carries a receipt. It also returns false
    /// before initialization.
    /// </summary>
    public bool GetNumberBought(string productId)
    {
        if (!IsInitialized())
        {
            Debug.Log("IAP Not initialized.");
            return false;
        }

        // ... look up the Product reference with the general product identifier and the Purchasing 
        // system's products collection.
        Product product = m_StoreController.products.WithID(productId);

        // If the look up found a product for this device's store and that product is ready to be sold ... 
        if (product != null && product.hasReceipt)
        {
            return true;
        }
        else
            return false;
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the 
        //  user.
        Debug.Log("Billing failed to initialize!");
        // Failure reasons not listed here log only the generic line above.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.Log("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The receipt is parsed as UnifiedReceipt JSON. The purchase counts only when Payload is
        // non-empty.
        UnifiedReceipt unifiedPayload = JsonUtility.FromJson<UnifiedReceipt>(args.purchasedProduct.receipt);

        // Complete is returned on both branches, so the store does not redeliver this purchase
        // even when the payload was empty.
        if (unifiedPayload != null && !string.IsNullOrEmpty(unifiedPayload.Payload))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS -> START GAMESPARKS VALIDATION. Product: '{0}'", args.purchasedProduct.definition.id));
            UnityChannelPurchaseReceipt appleUnityReceiptPayload = JsonUtility.FromJson<UnityChannelPurchaseReceipt>(unifiedPayload.Payload);

            // Subscribers receive only true and no product ID, so they cannot tell which product
            // was bought.
            if (onInAppPuchased != null)
                onInAppPuchased(true);
        }
        else
        {
            /// Native IAP receipt validation failed. 
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Restore runs only on iOS and macOS players. Everywhere else, and before initialization,
    /// onRestoreResult gets false at once.
    /// </summary>
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            if (onRestoreResult != null)
                onRestoreResult(false);
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
             Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // result is the restore outcome reported by the Apple extension. Restored items
                // themselves arrive through ProcessPurchase.
                if (onRestoreResult != null)
                    onRestoreResult(result);
            });
        }
        // Otherwise ...
        else
        {
            // ... We are not running on an Apple device. No work is necessary to restore purchases.
            if (onRestoreResult != null)
                onRestoreResult(false);
        }
    }

    /// <summary>
    /// Only logs. Listeners are not notified of the failure.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
         product.definition.storeSpecificId, failureReason));
    }
    #endregion
}
