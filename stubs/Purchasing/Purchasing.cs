// Stand-in for Unity IAP (UnityEngine.Purchasing): the store initializes with the products asked
// for; every purchase fails as unpaid (PaymentDeclined); restore finds nothing.
// Only test code may set StandInStore.AnswerPaid to make purchases succeed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
        }

        public ProductDefinition definition { get; private set; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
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
        internal readonly List<Product> Products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new Product(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.Products);
            // Calls OnInitialized before Initialize returns; Unity IAP answers later, after it has
            // fetched the products from the store.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The store behind the stand-in: it declines every payment unless a test sets AnswerPaid.</summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>Set only by tests. Nothing in the game or the host sets it.</summary>
        public static bool AnswerPaid;

        private readonly IStoreListener _listener;
        private readonly List<Product> _products;

        internal StandInStore(IStoreListener listener, List<Product> products)
        {
            _listener = listener;
            _products = products;
        }

        /// <summary>
        /// Answers at once, declining the payment unless AnswerPaid is set; Unity IAP answers only
        /// after the store's purchase flow ends.
        /// </summary>
        public void InitiatePurchase(string productId)
        {
            var product = _products.Find(item => item.definition.id == productId);
            if (AnswerPaid)
            {
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Reports success with nothing restored, whereas Unity IAP sends each restored
            // purchase to ProcessPurchase.
            callback(true);
        }
    }
}
