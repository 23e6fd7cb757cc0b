/*
 * Wraps Unity IAP in a lazily created singleton. Start stores the product list and, if no store
 * controller exists yet, registers those products and begins asynchronous initialization. Unity
 * then calls OnInitialized, which saves the static controller and extensions that Buy,
 * RestorePurchases and IsPurchase depend on. A purchase sets IsBuying, and ProcessPurchase maps
 * the bought id back to an InAppPurchases entry, raises OnProcessPurchase and reports to Firebase
 * and AppsFlyer. OnLoading carries a boxed bool as sender: true while a purchase is pending, false
 * when the flow ends or fails.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using Firebase.Analytics;
using System.Linq;

public class Purchaser : IStoreListener
{
    #region property
    private static Purchaser _instance;
    /// <summary>
    /// Static and null until OnInitialized runs; IsInitialized needs both this and
    /// StoreExtensionProvider to be set.
    /// </summary>
    private static IStoreController StoreController;
    private static IExtensionProvider StoreExtensionProvider;
    /// <summary>
    /// Set true only once InitiatePurchase starts a purchase; ProcessPurchase raises
    /// OnProcessPurchase only while this is true, so a transaction delivered with no purchase
    /// started is completed silently.
    /// </summary>
    private bool IsBuying;
    /// <summary>
    /// Used to register products with the store and, through GetInAppProduct, to map purchased ids
    /// back to entries.
    /// </summary>
    private List<InAppPurchases> ProductsList { get; set; }
    public static Purchaser Build
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Purchaser();
            }
            return _instance;
        }
    }
    #endregion
    #region api method
    public EventHandler OnProcessPurchase;
    public EventHandler OnRestorePruchase;
    public EventHandler OnLoading;

    public Purchaser()
    {

    }

    /// <summary>
    /// Starts purchasing with the specified products.
    /// </summary>
    /// <param name="productsLis">The products.</param>
    public void Start(List<InAppPurchases> productsLis)
    {
        // Stored even when the store is already initialized, so later id lookups use the newest
        // list, while the products registered with the store stay those from the first
        // initialization.
        ProductsList = productsLis;
        IsBuying = false;
        // An empty or null list only logs a warning and leaves the store uninitialized.
        if (StoreController == null)
        {

            // If we haven't set up the Unity Purchasing reference
            if (ProductsList == null || ProductsList.Count == 0)
            {
                Debug.LogWarning("Set the product list to purchase");
            }
            else
            {

                InitializePurchasing();

            }
        }
    }

    /// <summary>
    /// Initializes the purchasing.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        // Each entry is registered by the id and type taken from its Definition.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var product in ProductsList)
        {
            builder.AddProduct(product.Definition.id, product.Definition.type);
        }

        // Initialization is asynchronous; the result arrives through OnInitialized or
        // OnInitializeFailed on this instance.
        UnityPurchasing.Initialize(this, builder);
    }
    /// <summary>
    /// Determines whether this instance is initialized.
    /// </summary>
    /// <returns></returns>
    private bool IsInitialized()
    {
        return StoreController != null && StoreExtensionProvider != null;
    }

    /// <summary>
    /// Buys the specified product.
    /// </summary>
    /// <param name="consumable">The consumable.</param>
    public void Buy(InAppPurchases consumable)
    {
        BuyProductID(consumable.Definition.id);
    }
    #endregion

    /// <summary>
    /// Buies the product identifier.
    /// </summary>
    /// <param name="productId">The product identifier.</param>
    private void BuyProductID(string productId)
    {
        // false is sent first and true only after InitiatePurchase is called, so an unknown id or
        // an uninitialized store sends just false and leaves IsBuying false.
        if (OnLoading != null)
            OnLoading(false, EventArgs.Empty);
        if (IsInitialized())
        {
            // WithID gives null for an id that was not registered at initialization.
            Product product = StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                IsBuying = true;
                StoreController.InitiatePurchase(product);
                if (OnLoading != null)
                    OnLoading(true, EventArgs.Empty);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                IsBuying = false;
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Restores the purchases.
    /// </summary>
    public void RestorePurchases()
    {
        // Returns early only when the store is not initialized and no purchase is in progress.
        if (!IsInitialized() && !IsBuying)
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring goes through IAppleExtensions and runs only on iOS and macOS players; other
        // platforms just log.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
        // Raised with a null sender right after the request on every platform, before the restore
        // callback, so it does not signal that anything was restored.
        if (OnRestorePruchase != null)
            OnRestorePruchase(null, EventArgs.Empty);
    }
    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // Saving these makes IsInitialized true, which unlocks Buy, RestorePurchases and
        // IsPurchase.
        StoreController = controller;
        StoreExtensionProvider = extensions;
        IsBuying = false;
    }
    /// <summary>
    /// Called when [initialize failed].
    /// </summary>
    /// <param name="error">The error.</param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // The controller stays null, so later Buy calls only log that the store is not
        // initialized.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        if (OnLoading != null)
            OnLoading(false, EventArgs.Empty);
    }

    /// <summary>
    /// Processes the purchase.
    /// </summary>
    /// <param name="args">The <see cref="PurchaseEventArgs"/> instance containing the event data.</param>
    /// <returns></returns>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (OnLoading != null)
            OnLoading(false, EventArgs.Empty);

        // When IsBuying is false the transaction is still marked Complete below, without raising
        // the event or any analytics.
        if (IsBuying)
        {
            var productID = args.purchasedProduct.definition.id;
            // Throws if the id is missing from ProductsList or appears more than once.
            InAppPurchases product = GetInAppProduct(productID);


            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productID));

            if (OnProcessPurchase != null)
                OnProcessPurchase(product, EventArgs.Empty);


            // Event name is the prefix plus the product id, for example SA_IAP_ followed by the
            // bought id.
            FirebaseAnalytics.LogEvent("SA_IAP_" + product.Definition.id);
            SetAppFlyer(product);
        }
        IsBuying = false;
        // Complete is returned on every path, so the store treats each delivered transaction as
        // finished.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Purchases the failed.
    /// </summary>
    /// <param name="product">The product.</param>
    /// <param name="failureReason">The failure reason.</param>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Event name ends with the failure reason's enum name.
        FirebaseAnalytics.LogEvent("SA_IAP_fail_reason_" + failureReason);
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        // A product purchase attempt did not succeed. Check failureReason for more detail.
        // Consider sharing this reason with the user to guide their troubleshooting actions.
        if (OnLoading != null) 
            OnLoading(false, EventArgs.Empty);
       
        // Cleared so a later ProcessPurchase is not taken as a response to this attempt.
        IsBuying = false;
    }

    /// <summary>
    /// Determines whether the specified product is purchased.
    /// </summary>
    /// <param name="productPurchase">The product.</param>
    /// <returns></returns>
    public bool IsPurchase(InAppPurchases productPurchase)
    {
        // Needs OnInitialized to have run, since StoreController is null before then; WithID gives
        // null for an unregistered id.
        Product product = StoreController.products.WithID(productPurchase.Definition.id);
        return product.hasReceipt;
    }
    #endregion
    public InAppPurchases GetInAppProduct(string id)
    {
        // Single throws when no entry or more than one entry has this id.
        return (from x in ProductsList
                where x.Definition.id == id
                select x).Single();
    }

    #region privateMethods
    private void SetAppFlyer(InAppPurchases product)
    {
        // Only the product id and the Price as text are passed; the other arguments are null.
        AppsFlyer.validateReceipt(product.Definition.id, null, null, product.Price.ToString(), null, null);
    }
    #endregion
}
/// <summary>
/// Product description held by callers: Id and Type form the store definition, Price is sent to
/// AppsFlyer, and PurchaseAmount is not read by Purchaser.
/// </summary>
public class InAppPurchases
{
    public InAppPurchases()
    {

    }

    public InAppPurchases(string id, ProductType type)
    {
        this.Id = id;
        this.Type = type;
    }

    public string Id { get; set; }

    public ProductType Type { get; set; }

    public float PurchaseAmount { get; set; }

    public float Price { get; set; }

    public ProductDefinition Definition
    {
        // A new definition is built on each access from the current Id and Type, so changes to
        // either show up in later calls.
        get { return new ProductDefinition(Id, Type); }
    }
}
