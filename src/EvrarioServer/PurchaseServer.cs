/*
 * Sends one receipt to the purchase endpoint, with the product id, the restore flag and the price
 * details. On a reply it looks up each returned purchase's product code in ProductManager and adds
 * each known product to the inventory. It then hands the whole reply to PurchaseSuccess; a failed
 * request calls PurchaseFail.
 */
using System;
using Core.Utils;
using Evrario.Market;
using EvrarioObjects;
using UnityEngine;

namespace EvrarioServer
{
	/// <summary>
	/// Sends a store receipt to the server for verification. On success the purchased products'
	/// items go into the inventory before the delegate hears of it.
	/// </summary>
	public class PurchaseServer
	{
		public interface IDelegate
		{
			void PurchaseSuccess(ResponseObjectHandler objHandler);
			void PurchaseFail();
		}

		private const string PURCHASE_ENDPOINT = "purchase/appstore";

		[Serializable]
		private class PurchaseRequest
		{
			public string playerID;
			public string productDefID;
			public string receipt;
			public bool restore;
			public string localisedPrice;
			public string currencyCode;
		}

		private IDelegate m_delegate;

		public PurchaseServer(IDelegate del)
		{
			m_delegate = del;
		}

		public void PurchaseAppStoreProduct(string productDefID, string receipt, bool restore, string localisedPrice, string currencyCode)
		{
			PurchaseRequest request = new PurchaseRequest();
			// Uses the authenticated player's id at the time of the call.
			request.playerID = Server.Instance.AuthDetails.authPlayerId;
			request.productDefID = productDefID;
			request.receipt = receipt;
			request.restore = restore;
			request.localisedPrice = localisedPrice;
			request.currencyCode = currencyCode;

			Server.Instance.SendRequest(PURCHASE_ENDPOINT, JsonUtility.ToJson(request), reply =>
			{
				ResponseObjectHandler objHandler = new ResponseObjectHandler(reply);
				for (int i = 0; i < objHandler.GetNumHits(); i++)
				{
					Purchase purchase = objHandler.GetHitFromIndex<Purchase>(i);
					if (purchase != null)
					{
						Product product = MonoSingleton<ProductManager>.Instance.GetProductFromProductCode(purchase.productCode);
						// Unknown codes are skipped here, but they still reach the delegate inside
						// the reply.
						if (product != null)
							MonoSingleton<InventoryItemManager>.Instance.PurchaseInventoryItemsFromProduct(product);
					}
				}
				// Called even when the reply has no hits, so success does not show that anything
				// was added.
				m_delegate.PurchaseSuccess(objHandler);
			}, m_delegate.PurchaseFail);
		}
	}
}
