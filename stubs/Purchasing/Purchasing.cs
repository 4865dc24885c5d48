// Stand-in for Unity IAP (UnityEngine.Purchasing): a store selling what Purchasing/store.json lists; purchases end unpaid unless a test calls StoreStandIn.PayNextPurchase().
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    /// <summary>Store-specific ids of one product: id → the stores it is used in.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> _ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) _ids.Add(new KeyValuePair<string, string>(store, id));
        }

        internal string For(string store) => _ids.FirstOrDefault(kv => kv.Key == store).Value;

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _ids.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        /// <summary>
        /// The modules passed in are ignored, and every builder starts empty with no store
        /// attached.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The product type is dropped, and only the Google Play id is kept (the plain id when
            // none is given for Google Play), whatever store the build targets; Unity IAP picks
            // the id for the active store.
            Products.Add(new ProductDefinition(id, storeIDs?.For(GooglePlay.Name) ?? id));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; }
        public string storeSpecificId { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool available)
        {
            this.definition = definition;
            this.metadata = metadata;
            Available = available;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Unity IAP exposes this as the public availableToPurchase; here it is internal. It is
        /// true only when Purchasing/store.json lists the product's store-specific id.
        /// </summary>
        internal bool Available { get; }
        public string receipt { get; internal set; }

        public override string ToString() => definition.id;
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; }

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers on the next frame, as the store would: OnInitialized when the catalogue has any configured product.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Dictionary<string, CatalogueEntry> catalogue = Catalogue.Load();
            Product[] products = builder.Products.Select(d => catalogue.TryGetValue(d.storeSpecificId, out CatalogueEntry c)
                ? new Product(d, new ProductMetadata(c.PriceString, c.Title, c.Description, c.Currency, c.Price), true)
                : new Product(d, new ProductMetadata("", d.id, "", "", 0m), false)).ToArray();
            var store = new Store(listener, new ProductCollection(products));
            Store.NextFrame(() =>
            {
                if (products.Any(p => p.Available)) listener.OnInitialized(store, store);
                else listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            });
        }
    }

    internal sealed class CatalogueEntry
    {
        public string Title;
        public string Description;
        public string PriceString;
        public string Currency;
        public decimal Price;
    }

    internal static class Catalogue
    {
        /// <summary>What the app store lists for this app: Purchasing/store.json beside the assembly, by store-specific id.</summary>
        public static Dictionary<string, CatalogueEntry> Load()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Purchasing", "store.json");
            return JsonConvert.DeserializeObject<Dictionary<string, CatalogueEntry>>(File.ReadAllText(path));
        }
    }

    internal sealed class Store : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener _listener;
        private readonly List<Product> _pending = new List<Product>();

        public Store(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !product.Available)
            {
                NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            if (_pending.Contains(product))
            {
                NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                return;
            }
            if (!StoreStandIn.TakePaidPurchase())
            {
                NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled));
                return;
            }
            product.receipt = StoreReceipts.Issue(product.definition.storeSpecificId);
            _pending.Add(product);
            NextFrame(() =>
            {
                if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete) _pending.Remove(product);
            });
        }

        public void ConfirmPendingPurchase(Product product) => _pending.Remove(product);

        internal static void NextFrame(Action action)
        {
            Action once = null;
            once = () =>
            {
                Engine.Updated -= once;
                action();
            };
            Engine.Updated += once;
        }
    }
}
