// Stand-in for Unity's services: Analytics (prints each event), Unity Ads (a rewarded video that is
// ready once initialised and always watched to the end), Unity IAP (the product catalog that ships
// with the game, and a store that answers unpaid) and the GameCenter namespace.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

// Only the tests may make the store answer paid.
[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("Analytics " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static void Initialize(string gameId)
        {
            initialized = true;
            Console.WriteLine("Unity Ads initialised");
        }

        public static bool IsReady() { return initialized; }

        public static void Show(ShowOptions options)
        {
            Console.WriteLine("Unity Ads rewarded video watched");
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
        public Product(string id) { definition = new ProductDefinition { id = id }; }
    }

    public class ProductCatalogItem
    {
        public string id { get; set; }
        public string price { get; set; }
    }

    public class ProductCatalog
    {
        public List<ProductCatalogItem> products { get; set; } = new List<ProductCatalogItem>();
        public ICollection<ProductCatalogItem> allProducts { get { return products; } }

        /// <summary>Reads Resources/IAPProductCatalog.json beside the program.</summary>
        public static ProductCatalog LoadDefaultCatalog()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", "IAPProductCatalog.json");
            return JsonSerializer.Deserialize<ProductCatalog>(File.ReadAllText(file));
        }
    }

    /// <summary>
    /// The store answers unpaid: no purchase it is asked for completes, unless a test has set paid;
    /// then the completed purchase is reported to the listener that the button registers.
    /// </summary>
    public static class Store
    {
        internal static bool paid;

        public static void InitiatePurchase(string productId, Action<Product> onPurchaseComplete)
        {
            if (paid) onPurchaseComplete(new Product(productId));
            else Console.WriteLine("Store purchase of " + productId + " not completed: unpaid");
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform { }
}
