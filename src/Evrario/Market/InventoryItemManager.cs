/*
 * Keeps the set of product codes the player owns. The set is loaded from local save data at start
 * and merged with the server inventory whenever a player exists or a new one arrives. Purchases
 * and server results both go through AddOwnedProduct, which skips empty and already-known codes
 * and rewrites the saved comma-joined list each time. A finished fetch raises the
 * inventory-fetched event; a failed one only logs, leaving the local list as it was.
 */
using System;
using System.Collections.Generic;
using Core.Events;
using Core.Utils;
using EvrarioServer;
using UnityEngine;
using Product = EvrarioObjects.Product;

namespace Evrario.Market
{
    /// <summary>
    /// What the player owns, by product code: fetched from the server's inventory when a player
    /// exists, added to by purchases, and saved locally.
    /// </summary>
    public class InventoryItemManager : MonoSingleton<InventoryItemManager>
    {
        private const string INVENTORY_ENDPOINT = "inventory/get";
        private const string OWNED_PRODUCTS_KEY = "inventory_owned_products";

        private List<string> m_ownedProductCodes = new List<string>();

        [Serializable]
        private class InventoryRequest
        {
            public string playerID;
        }

        [Serializable]
        private class InventoryItem
        {
            public string productCode;
        }

        protected override void Init()
        {
            var saved = SaveDataManager.GetString(OWNED_PRODUCTS_KEY, string.Empty);
            // RemoveEmptyEntries turns an empty saved string into no codes; "a,b" gives a and b.
            m_ownedProductCodes.AddRange(saved.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));

            Evrario.Utils.EvrarioEvents.NewPlayer += HandleNewPlayer;

            // When a player already exists at start, the fetch happens now; otherwise the
            // NewPlayer subscription fetches later.
            if (MonoSingleton<PlayerHandler>.Instance.HasAuthPlayer())
            {
                FetchInventory();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Evrario.Utils.EvrarioEvents.NewPlayer -= HandleNewPlayer;
        }

        public bool HasPurchasedProduct(Product product)
        {
            // A null product is never owned.
            return product != null && m_ownedProductCodes.Contains(product.code);
        }

        public void PurchaseInventoryItemsFromProduct(Product product)
        {
            if (product != null)
            {
                AddOwnedProduct(product.code);
            }
        }

        private void HandleNewPlayer(EvrarioObjects.Player player)
        {
            FetchInventory();
        }

        private void FetchInventory()
        {
            var request = new InventoryRequest();
            request.playerID = MonoSingleton<PlayerHandler>.Instance.GetPlayerID();
            MonoSingleton<Server>.Instance.SendRequest(INVENTORY_ENDPOINT, JsonUtility.ToJson(request), HandleInventory, HandleInventoryFailed);
        }

        /// <summary>
        /// What the server holds is added to what is owned here, which keeps currency purchases
        /// that never reach the server.
        /// </summary>
        private void HandleInventory(string json)
        {
            var response = new ResponseObjectHandler(json);
            for (var i = 0; i < response.GetNumHits(); i++)
            {
                var item = response.GetHitFromIndex<InventoryItem>(i);
                if (item != null)
                {
                    AddOwnedProduct(item.productCode);
                }
            }

            // Raised after every parsed reply, even one with no hits.
            InventoryEvents.SendInventoryFetchedEvent();
        }

        private void HandleInventoryFailed()
        {
            Debug.Log("Inventory could not be fetched");
        }

        private void AddOwnedProduct(string code)
        {
            if (!string.IsNullOrEmpty(code) && !m_ownedProductCodes.Contains(code))
            {
                m_ownedProductCodes.Add(code);
                // Saves on every new code: owning "a" and then adding "b" stores "a,b".
                SaveDataManager.SetString(OWNED_PRODUCTS_KEY, string.Join(",", m_ownedProductCodes));
            }
        }
    }
}
