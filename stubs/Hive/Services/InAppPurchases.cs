// Stand-in for the maker's framework (Hive.InAppPurchases): products registered, no store: every purchase and restore answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Hive.InAppPurchases
{
    public enum InAppProductType
    {
        Consumable,
        NonConsumable
    }

    public class InAppProduct
    {
        public InAppProduct(string identifier, InAppProductType type)
        {
            Identifier = identifier;
        }

        public string Identifier { get; }
        /// <summary>Store data: none without a store (0 and null).</summary>
        public float Price { get; }
        public string CurrencyCode { get; }
    }

    /// <summary>A purchase the store started outside the app (a promoted product).</summary>
    public class InAppPurchaseIntention
    {
        public InAppProduct Product;
    }

    public class InAppPurchaseEventArgs : EventArgs
    {
        public bool Succeeded;
    }

    public static class InAppPurchases
    {
        public static List<InAppProduct> Products { get; } = new List<InAppProduct>();
        public static bool RequestProductsDataOnStartup { get; set; }
        /// <summary>No store, so no intentions.</summary>
        public static int PurchaseIntentionsCount => 0;

        public static void Start()
        {
            Debug.Log("InAppPurchases: started with " + Products.Count + " products"
                + (RequestProductsDataOnStartup ? "; product data requested: no store data" : ""));
        }

        public static InAppPurchaseIntention[] GetPurchaseIntentions()
        {
            return new InAppPurchaseIntention[0];
        }

        public static void ProcessPurchaseIntention(InAppPurchaseIntention intention, EventHandler<InAppPurchaseEventArgs> callback)
        {
            Purchase(intention.Product, callback);
        }

        public static void Purchase(InAppProduct product, EventHandler<InAppPurchaseEventArgs> callback)
        {
            Debug.Log("InAppPurchases: purchase " + product.Identifier + " -> unpaid");
            callback(null, new InAppPurchaseEventArgs());
        }

        public static void RestorePurchases(EventHandler<InAppPurchaseEventArgs> callback)
        {
            Debug.Log("InAppPurchases: restore -> nothing to restore");
            callback(null, new InAppPurchaseEventArgs());
        }
    }
}
