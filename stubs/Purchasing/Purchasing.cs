// Stands in for Unity IAP (namespace UnityEngine.Purchasing) as the game's Purchaser uses it: a store
// that lists the products it is given and never takes a payment. Initialization succeeds a frame
// later; every purchase fails a frame later with PaymentDeclined (or ExistingPurchasePending while
// another one is open, or ProductUnavailable), so no product is ever bought and ProcessPurchase is
// never called. Only a test can set the store to paid (UnityPurchasing.paid, internal, seen by the
// tests alone): then a purchase is bought a frame later, with a Google Play receipt, and handed to
// ProcessPurchase; it stays pending until confirmed. Prices come from an optional catalogue text,
// Resources/Purchasing/catalog.txt, one product a line: "<id> <price> <ISO currency code>";
// products not in it show no price.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }
    /// <summary>
    /// Empty in this stub. Unity IAP's IExtensionProvider offers GetExtension&lt;T&gt; for
    /// store-specific extensions, which this stub cannot hand out.
    /// </summary>
    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(string productId, string payload);
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public string localizedTitle { get; internal set; } = "";
        public string localizedDescription { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        /// <summary>Set only for a bought product, which this store never has.</summary>
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
    }

    public class ProductCollection
    {
        readonly List<Product> list;
        internal ProductCollection(List<Product> list) { this.list = list; }
        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
        public Product WithStoreSpecificID(string id) => list.FirstOrDefault(p => p.definition.storeSpecificId == id);
        public Product[] all => list.ToArray();
        public HashSet<Product> set => new HashSet<Product>(list);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;
        public static StandardPurchasingModule Instance() => instance ?? (instance = new StandardPurchasingModule());
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        public IPurchasingModule module { get; private set; }
        ConfigurationBuilder(IPurchasingModule module) { this.module = module; }

        /// <summary>
        /// Only the first module is kept and the others are ignored, unlike Unity IAP, which takes
        /// all the modules given.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder(first);

        public HashSet<ProductDefinition> products => new HashSet<ProductDefinition>(definitions);

        /// <summary>Adds a product; a second one with the same id is ignored.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (string.IsNullOrEmpty(id)) throw new ArgumentException("product id is empty");
            if (!definitions.Any(d => d.id == id)) definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Unpaid unless a test sets it: with it set, a purchase is bought.</summary>
        internal static bool paid;

        /// <summary>The store answers a frame later: initialized with the builder's products, or NoProductsAvailable without any.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null) throw new ArgumentNullException("listener");
            if (builder == null) throw new ArgumentNullException("builder");
            var controller = new UnpaidStoreController(listener, builder.definitions);
            StoreCallbacks.Later(() =>
            {
                if (controller.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(controller, controller);
            });
        }
    }

    /// <summary>The store's controller: knows its products, takes no payment.</summary>
    class UnpaidStoreController : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;
        readonly ProductCollection collection;
        Product open;
        int bought;

        public UnpaidStoreController(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            Dictionary<string, (decimal price, string currency)> catalog = ReadCatalog();
            var list = new List<Product>();
            foreach (ProductDefinition d in definitions)
            {
                var meta = new ProductMetadata { localizedTitle = d.id };
                if (catalog.TryGetValue(d.id, out var c))
                {
                    meta.localizedPrice = c.price;
                    meta.isoCurrencyCode = c.currency;
                    meta.localizedPriceString = c.currency + " " + c.price.ToString(CultureInfo.InvariantCulture);
                }
                list.Add(new Product(d, meta) { availableToPurchase = true });
            }
            collection = new ProductCollection(list);
        }

        static Dictionary<string, (decimal, string)> ReadCatalog()
        {
            var result = new Dictionary<string, (decimal, string)>();
            TextAsset t = Resources.Load<TextAsset>("Purchasing/catalog");
            if (t == null) return result;
            foreach (string line in t.text.Split('\n'))
            {
                string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2 || parts[0].StartsWith("#")) continue;
                if (!decimal.TryParse(parts[1], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal price)) continue;
                result[parts[0]] = (price, parts.Length > 2 ? parts[2] : "");
            }
            return result;
        }

        public ProductCollection products => collection;

        public void InitiatePurchase(Product product, string payload)
        {
            if (product == null) { Debug.LogWarning("Purchasing: InitiatePurchase with no product"); return; }
            Product known = collection.WithID(product.definition.id);
            PurchaseFailureReason reason;
            if (known == null || !known.availableToPurchase) reason = PurchaseFailureReason.ProductUnavailable;
            else if (open != null) reason = PurchaseFailureReason.ExistingPurchasePending;
            else if (UnityPurchasing.paid)
            {
                open = known;
                known.transactionID = "GPA.test-" + (++bought);
                string json = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string> { { "productId", known.definition.id }, { "purchaseToken", "token-" + bought }, { "developerPayload", payload ?? "" } });
                // The receipt follows Unity IAP's Google Play layout, but its signature is empty
                // where a real Google Play purchase carries one signed by Google.
                string googlePayload = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", "" } });
                known.receipt = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", "GooglePlay" }, { "TransactionID", known.transactionID }, { "Payload", googlePayload } });
                Debug.Log("Purchasing: " + known.definition.id + " bought (" + known.transactionID + ")");
                StoreCallbacks.Later(() => listener.ProcessPurchase(new PurchaseEventArgs(known)));
                return;
            }
            else
            {
                // The payment sheet opens and is declined: nothing is charged, nothing is bought.
                open = known;
                reason = PurchaseFailureReason.PaymentDeclined;
            }
            Product target = known ?? product;
            Debug.Log("Purchasing: " + target.definition.id + " not bought (" + reason + ")");
            StoreCallbacks.Later(() =>
            {
                if (open == target) open = null;
                listener.OnPurchaseFailed(target, reason);
            });
        }
        public void InitiatePurchase(string productId, string payload)
        {
            Product p = collection.WithID(productId);
            if (p != null) InitiatePurchase(p, payload);
            else StoreCallbacks.Later(() => listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata()), PurchaseFailureReason.ProductUnavailable));
        }
        public void InitiatePurchase(Product product) => InitiatePurchase(product, string.Empty);
        public void InitiatePurchase(string productId) => InitiatePurchase(productId, string.Empty);

        /// <summary>Ends the pending purchase of a paid store; unpaid, nothing is ever pending.</summary>
        public void ConfirmPendingPurchase(Product product)
        {
            if (product != null && open == product && open.hasReceipt) { open = null; return; }
            Debug.LogWarning("Purchasing: no pending purchase of " + (product == null ? "null" : product.definition.id) + " to confirm");
        }
    }

    /// <summary>Runs the store's answers on the main thread in a later frame, as a real store does.</summary>
    class StoreCallbacks : MonoBehaviour
    {
        static StoreCallbacks runner;
        readonly List<Action> queue = new List<Action>();

        public static void Later(Action a)
        {
            if (runner == null)
            {
                var go = new GameObject("UnityPurchasingCallbacks");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                runner = go.AddComponent<StoreCallbacks>();
            }
            runner.queue.Add(a);
        }

        void Update()
        {
            if (queue.Count == 0) return;
            Action[] now = queue.ToArray();
            queue.Clear();
            foreach (Action a in now)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
