/*
 * Sells four consumable donation products through Unity IAP and thanks the player with an
 * on-screen note when one is delivered. Start or InitializePurchasing registers the products and
 * starts asynchronous initialization. The store then calls OnInitialized, which stores the
 * controller and extension provider in static fields shared by every instance. The BuyConsDon
 * methods route through BuyProductID, which only starts a purchase once both fields are set. The
 * store later answers with ProcessPurchase or OnPurchaseFailed.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener {
    /// <summary>
    /// Static, so a later instance reuses the store connection instead of initializing again;
    /// assigned only in OnInitialized.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Generic product IDs used throughout the code; InitializePurchasing maps each one to the
    /// matching Google Play ID below, which here is the same string.
    /// </summary>
    private static string consGenDonate0060 = "don0060";
    private static string consGenDonate0140 = "don0140";
    private static string consGenDonate0300 = "don0300";
    private static string consGenDonate0800 = "don0800";
    private static string consGoogDonate0060 = "don0060";
    private static string consGoogDonate0140 = "don0140";
    private static string consGoogDonate0300 = "don0300";
    private static string consGoogDonate0800 = "don0800";

    void Start() {
        // Skips initialization when an earlier instance already received a controller.
        if (m_StoreController == null) {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() {
        if (IsInitialized()) {
            return;
        }
        // Each donation is declared Consumable so it can be bought repeatedly; the IDs object maps
        // the generic ID to its Google Play store ID.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(consGenDonate0060, ProductType.Consumable, new IDs() {
          { consGoogDonate0060, GooglePlay.Name },
        });
        builder.AddProduct(consGenDonate0140, ProductType.Consumable, new IDs() {
          { consGoogDonate0140, GooglePlay.Name },
        });
        builder.AddProduct(consGenDonate0300, ProductType.Consumable, new IDs() {
          { consGoogDonate0300, GooglePlay.Name },
        });
        builder.AddProduct(consGenDonate0800, ProductType.Consumable, new IDs() {
          { consGoogDonate0800, GooglePlay.Name },
        });
        // Returns immediately and later calls OnInitialized or OnInitializeFailed on this object,
        // so BuyProductID refuses purchases made before that callback.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Both fields are required; OnInitialized assigns them together.
    /// </summary>
    private bool IsInitialized() {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyConsDon0060() {
        BuyProductID(consGenDonate0060);
    }

    public void BuyConsDon0140() {
        BuyProductID(consGenDonate0140);
    }

    public void BuyConsDon0300() {
        BuyProductID(consGenDonate0300);
    }
    public void BuyConsDon0800() {
        BuyProductID(consGenDonate0800);
    }

    /// <summary>
    /// Looks the product up in the initialized catalogue. A null result means the ID was never
    /// registered, and availableToPurchase false means the store rejected it; either case, or an
    /// uninitialized store, only logs a message.
    /// </summary>
    void BuyProductID(string productId) {
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase) {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            } else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } else {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }
    public void RestorePurchases() {
        if (!IsInitialized()) {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
        // Restore runs only on iPhone and macOS players, through the Apple extension; other
        // platforms just log that it is not supported.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback's result only reports whether the restore request ran; any restored
            // items arrive through ProcessPurchase.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        } else {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Matches the delivered product's ID exactly, with an ordinal comparison, against the four
    /// donation IDs and shows a different thank-you note for each tier; an unknown ID logs a
    /// failure and shows a failure note.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        if (String.Equals(args.purchasedProduct.definition.id, consGenDonate0060, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            ObjectFactory.NewNote("Thank you for your support");
        } else if (String.Equals(args.purchasedProduct.definition.id, consGenDonate0140, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            ObjectFactory.NewNote("Thank you for your generous support");
        } else if (String.Equals(args.purchasedProduct.definition.id, consGenDonate0300, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            ObjectFactory.NewNote("The game was not worth that much!");
        } else if (String.Equals(args.purchasedProduct.definition.id, consGenDonate0800, StringComparison.Ordinal)) {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            ObjectFactory.NewNote("You are far too kind! Thanks!");
        } else {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            ObjectFactory.NewNote("Purchace failed");
        }
        // Complete is returned for every product, including unrecognized ones, telling Unity IAP
        // the transaction is finished so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        // Logs the store-specific ID rather than the generic one.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
