// Stand-in for the Unity IAP store (a billing service). It answers unpaid: every purchase ends in
// OnPurchaseFailed with no receipt, on a later frame, as a store answers. Only a test's own call to
// UnityPurchasing.ApprovePendingPurchase makes it approve one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
        /// <summary>
        /// Always equals id in this stub; in Unity IAP a store-specific id can be set and can
        /// differ.
        /// </summary>
        public string storeSpecificId { get { return id; } }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }
        /// <summary>
        /// Always true in this stub; in Unity IAP it follows the product metadata the store
        /// returns.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal List<Product> All = new List<Product>();

        public Product WithID(string id)
        {
            return All.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static Store Current;

        /// <summary>
        /// The store knows the built products at once.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Current = new Store(listener);
            Current.products.All.AddRange(builder.Products.Select(d => new Product(d)));
            Console.WriteLine("[store] ready: " + string.Join(", ", builder.Products.Select(d => d.id)));
            // Here OnInitialized runs before Initialize returns; in Unity IAP it arrives
            // asynchronously once the store answers.
            listener.OnInitialized(Current, Current);
        }

        /// <summary>
        /// For tests only: the purchase now waiting for the store's answer is paid (ProcessPurchase,
        /// then a receipt). Returns false when none is waiting.
        /// </summary>
        public static bool ApprovePendingPurchase()
        {
            return Current != null && Current.Approve();
        }

        private class Store : IStoreController, IExtensionProvider
        {
            private IStoreListener Listener;
            private Product Pending;

            public Store(IStoreListener listener)
            {
                Listener = listener;
                products = new ProductCollection();
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                Console.WriteLine("[store] purchase asked: " + product.definition.id);
                Pending = product;
                Engine.Invoke(0f, () =>
                {
                    if (Pending == product)
                    {
                        Pending = null;
                        Console.WriteLine("[store] not paid: " + product.definition.id);
                        Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                });
            }

            public bool Approve()
            {
                Product product = Pending;
                Pending = null;
                if (product == null)
                {
                    return false;
                }
                Console.WriteLine("[store] paid: " + product.definition.id);
                Listener.ProcessPurchase(new PurchaseEventArgs(product));
                product.hasReceipt = true;
                return true;
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                // Gives null for every extension in this stub, unlike Unity IAP, which returns the
                // store's extension object.
                return default(T);
            }
        }
    }
}
