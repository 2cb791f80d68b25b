/*
 * Bridges the server product catalogue, the Unity IAP store and the purchase-verification server.
 * Init loads receipts saved in earlier sessions and asks the product server for the catalogue.
 * TryFetchProducts passes the codes of store-receipt products to AppStore, and
 * OnFetchedAppStoreProducts copies store prices onto matching products and marks them
 * store-verified. A store purchase goes from BuyProduct to AppStore, then to
 * OnAppStorePurchasedComplete, PurchaseServer and PurchaseSuccess or PurchaseFail. Finish hands
 * the result to the stored callback and clears m_purchaseInProgress, the field that blocks
 * overlapping purchases and restores. Receipts that arrive before an authenticated player exists
 * are kept in PlayerPrefs as JSON and resent once there is one.
 */
using System;
using System.Collections.Generic;
using Core.Analytics;
using Core.Events;
using Core.Market;
using Core.Utils;
using EvrarioObjects;
using EvrarioServer;
using UnityEngine;
using UnityEngine.Purchasing;
using Product = EvrarioObjects.Product;

namespace Evrario.Market
{
    /// <summary>
    /// Implements all three delegate interfaces, so the store and both servers call back into this
    /// one singleton, and every path shares m_purchaseInProgress and m_finishedCallback.
    /// </summary>
    public class ProductManager : MonoSingleton<ProductManager>, AppStore.IDelegate, ProductServer.IDelegate, PurchaseServer.IDelegate
    {
        private const int PRODUCTS_REQUEST_CACHE_TIME = 540000; // 9 minutes

        // Store Production, Evrario Product
        private List<Product> m_storeVerifiedProducts = new List<Product>();

        /// <summary>
        /// Full catalogue from the last server response, including items priced in game currency;
        /// TryFetchProducts rebuilds it and OnFetchedAppStoreProducts reorders it, and
        /// m_storeVerifiedProducts holds the same objects.
        /// </summary>
        private List<Product> m_evrarioProducts = new List<Product>();

        // Evrario Product Data Model
        private Products m_products;

        // App Store handler
        private AppStore m_appStore;

        // Callback
        private Action<Product, PurchaseResult> m_finishedCallback;

        // Product server
        private ProductServer m_productServer;

        // Store server
        private PurchaseServer m_purchaseServer;

        // Flag for if products are ready
        private bool m_evrarioProductsReady;

        // Holds the product that is being purchased
        private Product m_purchaseInProgress;

        /// <summary>
        /// Receipts waiting for server verification; null until loaded from PlayerPrefs or until
        /// the first receipt arrives with no player, and its JSON copy is rewritten on each add and
        /// each removal.
        /// </summary>
        private RestoreProductsData m_productsToRestore;

        private const string RESTORE_PREFS_KEY = "products_restore";

        /// <summary>
        /// Saved restores are loaded before the servers are built, so an existing player can resend
        /// them at the end of this method; the servers and AppStore must exist before
        /// GetServerProducts and TryToRestoreSavedRestores use them.
        /// </summary>
        protected override void Init()
        {
            // If there are saved restores, get them
            if (PlayerPrefs.HasKey(RESTORE_PREFS_KEY))
            {
                var json = PlayerPrefs.GetString(RESTORE_PREFS_KEY, string.Empty);
                m_productsToRestore = JsonUtility.FromJson<RestoreProductsData>(json);
            }

            // Server 
            m_productServer = new ProductServer(this);
            m_purchaseServer = new PurchaseServer(this);
            // Model
            m_products = new Products();

            // App Store handler
            m_appStore = new AppStore();
            // AppStore reports back through OnFetchedAppStoreProducts, OnAppStorePurchasedComplete
            // and OnAppStorePurchasedFailed on this object.
            m_appStore.Initialise(this);

            // The catalogue arrives later, through GetProductsSuccess or GetProductsCacheSuccess;
            // until then m_evrarioProducts is empty and every lookup returns null.
            GetServerProducts(0);

            // Listen to these events for going from not existing to existing and having to reload any data
            Evrario.Utils.EvrarioEvents.NewPlayer += HandleNewPlayer;
            Evrario.Utils.EvrarioEvents.PlayerSwappedAccount += HandleSwappedAccount;

            // If there's a player set up already, check for any
            if(MonoSingleton<PlayerHandler>.Instance.HasAuthPlayer())
            {
                // Without an authenticated player, saved receipts wait until HandleNewPlayer
                // resends them.
                TryToRestoreSavedRestores();
            }
        }

        /// <summary>
        /// Starts a restore with no callback and sets a persistent flag; while the flag stays set,
        /// each OnFetchedAppStoreProducts call starts another restore, and the next
        /// OnAppStorePurchasedComplete clears it.
        /// </summary>
        public void RestorePurchasesOnInitialised()
        {
            RestorePurchases(null);
            SaveDataManager.SetBool("upgrade_restore_required", true);
        }

        private void HandleNewPlayer(Player player)
        {
            GetServerProducts(0);

            // If there's a player just created, check for any restores to do
            TryToRestoreSavedRestores();
        }

        /// <summary>
        /// Reloads the catalogue only; saved receipts are not resent on an account swap.
        /// </summary>
        private void HandleSwappedAccount(Player player)
        {
            // Just call this for now
            GetServerProducts(0);
        }

        private void GetServerProducts(int time)
        {
            m_productServer.GetProducts(time);
        }

        /// <summary>
        /// Rebuilds m_evrarioProducts from a server response. Only products that require a store
        /// receipt are sent to the app store, split by consumable or not. Items bought with in-game
        /// currency are kept but never store-verified.
        /// </summary>
        private void TryFetchProducts(ResponseObjectHandler objHandler)
        {
            // Clearing first means a response with no hits leaves the catalogue empty and asks
            // AppStore for two empty lists.
            m_evrarioProducts.Clear();

            // Special offers are replaced on every catalogue response, cached or fresh.
            MonoSingleton<SpecialOfferManager>.Instance.SetSpecialOffers(objHandler.GetHelperObjects<ProductSpecialOffer>());
            
            var storeProducts = new List<string>();
            var storeProductsConsumable = new List<string>(); 

            var numProducts = objHandler.GetNumHits();
            for (var i = 0; i < numProducts; i++)
            {
                var product = objHandler.GetHitFromIndex<Product>(i);

                if (product != null)
                {
                    product.Print("Evrario product: " + product.code + " ");

                    // Products without a receipt requirement still join m_evrarioProducts below
                    // but never either store list, so they never become store-verified.
                    if (product.requiresStoreReceipt)
                    {
                        if(product.consumable)
                        {
                            storeProductsConsumable.Add(product.code);
                        }
                        else
                        {
                            storeProducts.Add(product.code);
                        }
                    }

                    m_evrarioProducts.Add(product);
                }
            }

            // m_storeVerifiedProducts keeps its previous contents until AppStore answers through
            // OnFetchedAppStoreProducts.
            m_appStore.FetchProducts(storeProducts, storeProductsConsumable);
        }

        public void RegisterProducts(Products products)
        {
            m_products = products;
        }

        /// <summary>
        /// Goes from the model's no-ads client ID to the catalogue product and asks
        /// InventoryItemManager; false when the model names no product or the catalogue has not
        /// loaded it.
        /// </summary>
        public bool HasPurchasedNoAds()
        {
            bool result = false;

            string productID = m_products.GetNoAdsProduct();
            if (!string.IsNullOrEmpty(productID))
            {
                var productExtended = GetProductWithClientID(productID);
                if (productExtended != null)
                {
                    result = MonoSingleton<InventoryItemManager>.Instance.HasPurchasedProduct(productExtended);
                }
            }

            return result;
        }

        public Product GetNoAdsProduct()
        {
            Product result = null;

            var productID = m_products.GetNoAdsProduct();
            if (!string.IsNullOrEmpty(productID))
            {
                result = GetProductWithClientID(productID);
            }

            return result;
        }

        /// <summary>
        /// When the catalogue lacks the no-ads product, the callback runs at once with a null
        /// product and ERROR.
        /// </summary>
        public void BuyNoAds(Action<Product, PurchaseResult> finishedCallback)
        {
            var product = GetNoAdsProduct();

            if (product != null)
            {
                BuyProduct(product, finishedCallback);
            }
            else
            {
                finishedCallback.Invoke(product, PurchaseResult.ERROR);
            }
        }

        public List<Product> GetAllShopProducts()
        {
            var products = new List<Product>();

            foreach(var prod in m_evrarioProducts)
            {
                if (prod.showInShop)
                {
                    products.Add(prod);
                }
            }

            return products;
        }

        /// <summary>
        /// Matches on clientID, not on code, and returns the first match, so duplicate client IDs
        /// resolve to the earliest product in the current list order.
        /// </summary>
        public Product GetProductWithClientID(string clientID)
        {
            // Get product
            foreach(var prod in m_evrarioProducts)
            {
                if(prod.clientID == clientID)
                {
                    return prod;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on code; Find returns the first match or null.
        /// </summary>
        private Product GetEvrarioProduct(string productCode)
        {
            Product product = null;

            if (m_evrarioProducts != null)
            {
                product = m_evrarioProducts.Find(item => item.code == productCode);
            }

            return product;
        }

        /// <summary>
        /// Same lookup as GetProduct: by code in the full catalogue, whether or not the store has
        /// verified the product.
        /// </summary>
        public Product GetProductFromProductCode(string productCode)
        {
            return GetEvrarioProduct(productCode);
        }

        private Product GetStoreVerifiedProduct(string productCode)
        {
            Product product = null;

            if (m_storeVerifiedProducts != null)
            {
                product = m_storeVerifiedProducts.Find(item => item.code == productCode);
            }

            return product;
        }

        /// <summary>
        /// A null product, or a call made while another purchase is in progress, returns without
        /// calling back. A receipt product that the store has not verified also returns silently.
        /// </summary>
        public void BuyProduct(Product product, Action<Product, PurchaseResult> finishedCallback)
        {
            if (product != null)
            {
                if (m_purchaseInProgress == null)
                {
                    // Stored before the branch, so it replaces any earlier callback even when the
                    // store branch below returns without buying.
                    m_finishedCallback = finishedCallback;

                    if(product.requiresStoreReceipt)
                    {
                        var prod = GetStoreVerifiedProduct(product.code);
                        if (prod != null)
                        {
                            // Set before BuyProductID so OnAppStorePurchasedComplete sees a
                            // purchase in progress and sends the receipt with restore false.
                            m_purchaseInProgress = product;
                            m_appStore.BuyProductID(product.code);
                        }
                    }
                    else
                    {
                        // The currency path is synchronous: items are granted, the cost is
                        // recorded as a negative bank transaction (a cost of 50 records -50), and
                        // Finish reports SUCCESS within this call.
                        var canPurchaseInventoryItem = MonoSingleton<BankManager>.Instance.CanAffordProduct(product);
                        if (canPurchaseInventoryItem)
                        {
                            m_purchaseInProgress = product;
                            MonoSingleton<InventoryItemManager>.Instance.PurchaseInventoryItemsFromProduct(m_purchaseInProgress);
                            MonoSingleton<MutationHistoryManager>.Instance.DoBankTransaction(m_purchaseInProgress.GetCostCurrency(), -m_purchaseInProgress.GetCost());
                            Finish(PurchaseResult.SUCCESS);
                        }
                        else
                        {
                            // m_purchaseInProgress is still null here, so the callback receives a
                            // null product with CANNOT_AFFORD.
                            Finish(PurchaseResult.CANNOT_AFFORD);
                        }
                    }
                }
            }
        }

        public void BuyProduct(string productID, Action<Product, PurchaseResult> finishedCallback)
        {
            var product = GetEvrarioProduct(productID);
            BuyProduct(product, finishedCallback);
        }

        public Product GetProduct(string productID)
        {
            var product = GetEvrarioProduct(productID);

            return product;
        }

        /// <summary>
        /// Ignored while a purchase is in progress; otherwise the callback replaces any stored one.
        /// Restored receipts return through OnAppStorePurchasedComplete with no purchase in
        /// progress, so they are sent with restore true.
        /// </summary>
        public void RestorePurchases(Action<Product, PurchaseResult> finishedCallback)
        {
            if (m_purchaseInProgress == null)
            {
                m_finishedCallback = finishedCallback;
                m_appStore.RestorePurchases();
            }
        }

        /// <summary>
        /// Passes the current purchase to the stored callback, which is null for restores and
        /// failed currency checks, then clears it so a new purchase can start. The callback itself
        /// is kept, so a later Finish calls it again.
        /// </summary>
        private void Finish(PurchaseResult result)
        {
            if (m_finishedCallback != null)
            {
                m_finishedCallback.Invoke(m_purchaseInProgress, result);
            }

            m_purchaseInProgress = null;
        }

        [System.Serializable]
        public class ProductData
        {
            public string productDefID;
            public string receipt;
            public bool restore;
            public string localisedPrice;
            public string currencyCode;
        }

        [System.Serializable]
        public class RestoreProductsData
        {
            public List<ProductData> products = new List<ProductData>();
        }

        #region ProductServer.IDelegate

        /// <summary>
        /// Each verified Purchase hit removes the saved receipt with the same code; resent restores
        /// also end here and reach Finish.
        /// </summary>
        public void PurchaseSuccess(ResponseObjectHandler objHandler)
        {
            // Get all successfully verified product codes
            for (var i = 0; i < objHandler.GetNumHits(); i++)
            {
                var purchase = objHandler.GetHitFromIndex<Purchase>(i);

                if (purchase != null)
                {
                    RemoveProductDataFromRestore(purchase.productCode);
                }
            }

            if (m_purchaseInProgress != null && MonoSingleton<Server>.Instance.IsCurrentEnvironmentLive())
            {
                MonoSingleton<AppsFlyerSetup>.Instance.ProductPurchased(m_purchaseInProgress.price, m_purchaseInProgress.currencyCode, m_purchaseInProgress.name);

                List<Dispatcher.Param> appsFlyerProductPurchasedParams = new List<Dispatcher.Param>();
                appsFlyerProductPurchasedParams.Add(new Dispatcher.Param("cost_value", m_purchaseInProgress.price));
                appsFlyerProductPurchasedParams.Add(new Dispatcher.Param("cost_code", m_purchaseInProgress.currencyCode));
                appsFlyerProductPurchasedParams.Add(new Dispatcher.Param("name", m_purchaseInProgress.name));
                Dispatcher.SendEvent("appsflyer_product_purchased", appsFlyerProductPurchasedParams.ToArray());
            }

            // The analytics block above reads m_purchaseInProgress, so it must run before Finish
            // clears it.
            Finish(PurchaseResult.SUCCESS);

            // Do server dosh update
            MarketEvents.SendProductsFetchedEvent();

            // Save current server cache because purchasing doesn't guarantee caching currently so it can get out of sync
            MonoSingleton<Server>.Instance.WriteOutCache();
        }

        /// <summary>
        /// Saved receipts stay in the restore list, so they are resent on the next
        /// TryToRestoreSavedRestores.
        /// </summary>
        public void PurchaseFail()
        {
            Finish(PurchaseResult.ERROR);
        }

        public void GetProductsSuccess(ResponseObjectHandler objHandler)
        {
            TryFetchProducts(objHandler);
        }

        public void GetProductsCacheSuccess(ResponseObjectHandler objHandler)
        {
            TryFetchProducts(objHandler);
        }

        /// <summary>
        /// The previous catalogue and store-verified list stay as they were.
        /// </summary>
        public void GetProductsFail()
        {
        }

        #endregion ProductServer.IDelegate

        #region AppStore.IDelegate

        public void OnFetchedAppStoreProducts(ProductCollection appStoreProducts)
        {
            // A pending upgrade restore is started again every time store products arrive until a
            // purchase callback clears the flag.
            if (SaveDataManager.GetBool("upgrade_restore_required", false))
            {
                RestorePurchases(null);
            }

            m_storeVerifiedProducts.Clear();

            // For each product possibly available in the store
            for (var i = 0; i < appStoreProducts.all.Length; ++i)
            {
                var appStoreProduct = appStoreProducts.all[i];

                // If the product is available
                if (appStoreProduct.availableToPurchase)
                {
                    // Matches the store definition id against the catalogue code; store products
                    // missing from the catalogue are ignored.
                    var storeProduct = m_evrarioProducts.Find(item => item.code == appStoreProduct.definition.id);

                    // If the product exists, set it up
                    if (storeProduct != null)
                    {
                        // Give the stub information about it from the appStore Product
                        storeProduct.localizedPrice = appStoreProduct.metadata.localizedPriceString;
                        storeProduct.currencyCode = appStoreProduct.metadata.isoCurrencyCode;
                        storeProduct.price = appStoreProduct.metadata.localizedPrice;

                        // Store verified to be fair
                        m_storeVerifiedProducts.Add(storeProduct);

                        // Moves it to the end of the list
                        m_evrarioProducts.Remove(storeProduct);
                        // Remove then Add moves each verified product behind all others, in store
                        // order. Catalogue [A store, B coin, C store] with A then C available
                        // becomes [B, A, C], and GetAllShopProducts keeps that order.
                        m_evrarioProducts.Add(storeProduct);
                    }
                }
            }

            MarketEvents.SendProductsFetchedEvent();
        }

        /// <summary>
        /// Sends each saved receipt again; calling this a second time before replies arrive sends
        /// every receipt twice.
        /// </summary>
        private void TryToRestoreSavedRestores()
        {
            if (m_productsToRestore != null && m_productsToRestore.products != null && m_productsToRestore.products.Count > 0)
            {
                // Attempt a restore
                for(int i = 0; i < m_productsToRestore.products.Count; i++)
                {
                    ProductData data = m_productsToRestore.products[i];
                    m_purchaseServer.PurchaseAppStoreProduct(data.productDefID, data.receipt, data.restore, data.localisedPrice, data.currencyCode);
                }

                // Items are removed from the saved restores once they are verified as a purchase
            }
        }

        /// <summary>
        /// Removes only the first entry with a matching productDefID, so two saved receipts for one
        /// code need two successes. PlayerPrefs changes only after a removal: the key is deleted
        /// when the list empties and rewritten otherwise.
        /// </summary>
        private void RemoveProductDataFromRestore(string code)
        {
            var removed = false;

            if (m_productsToRestore != null && m_productsToRestore.products != null && m_productsToRestore.products.Count > 0)
            {
                // Find the saved restore for this code
                for (int i = 0; i < m_productsToRestore.products.Count; i++)
                {
                    ProductData data = m_productsToRestore.products[i];

                    if(data.productDefID == code)
                    {
                        removed = true;
                        m_productsToRestore.products.Remove(data);
                        break;
                    }
                }
            }

            if(removed && m_productsToRestore != null && m_productsToRestore.products != null && m_productsToRestore.products.Count == 0)
            {
                PlayerPrefs.DeleteKey(RESTORE_PREFS_KEY);
            }
            else if(removed && m_productsToRestore != null && m_productsToRestore.products != null)
            {
                // It removed something and is still good to hold some restores
                var json = JsonUtility.ToJson(m_productsToRestore);
                PlayerPrefs.SetString(RESTORE_PREFS_KEY, json);
            }
        }

        /// <summary>
        /// The restore flag sent with the receipt is true whenever no BuyProduct is waiting, which
        /// covers restores and receipts the store delivers on its own.
        /// </summary>
        public void OnAppStorePurchasedComplete(UnityEngine.Purchasing.Product product)
        {
            if (SaveDataManager.GetBool("upgrade_restore_required", false))
            {
                SaveDataManager.SetBool("upgrade_restore_required", false);
            }

            if(MonoSingleton<PlayerHandler>.Instance.HasAuthPlayer())
            {
                m_purchaseServer.PurchaseAppStoreProduct(product.definition.id, product.receipt, (m_purchaseInProgress == null), product.metadata.localizedPrice.ToString(), product.metadata.isoCurrencyCode);
            }
            else
            {
                // The purchase in progress is not finished on this path, so m_purchaseInProgress
                // stays set and further BuyProduct and RestorePurchases calls are ignored until
                // some Finish runs.
                if(m_productsToRestore == null)
                {
                    m_productsToRestore = new RestoreProductsData();
                }

                ProductData data = new ProductData();
                data.productDefID = product.definition.id;
                data.receipt = product.receipt;
                data.restore = m_purchaseInProgress == null;
                data.localisedPrice = product.metadata.localizedPrice.ToString();
                data.currencyCode = product.metadata.isoCurrencyCode;
                m_productsToRestore.products.Add(data);

                var json = JsonUtility.ToJson(m_productsToRestore);

                PlayerPrefs.SetString(RESTORE_PREFS_KEY, json);
            }
        }

        /// <summary>
        /// Reports ERROR with the current product, or null if none was in progress, and frees the
        /// purchase slot.
        /// </summary>
        public void OnAppStorePurchasedFailed()
        {
            Finish(PurchaseResult.ERROR);
        }

        #endregion AppStore.IDelegate

        /// <summary>
        /// SUCCESS covers both currency purchases and server-verified store purchases;
        /// CANNOT_AFFORD comes only from the currency path.
        /// </summary>
        public enum PurchaseResult
        {
            SUCCESS,
            CANNOT_AFFORD,
            ERROR
        }
    }
}
