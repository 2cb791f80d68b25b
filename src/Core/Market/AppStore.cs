using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Core.Market
{
	/// <summary>
	/// The game's handle on the app store: fetches prices, buys and restores, and reports each
	/// answer to its delegate.
	/// </summary>
	public class AppStore
	{
		public interface IDelegate
		{
			void OnFetchedAppStoreProducts(ProductCollection appStoreProducts);
			void OnAppStorePurchasedComplete(Product product);
			void OnAppStorePurchasedFailed();
		}

		private IDelegate m_delegate;

		public void Initialise(IDelegate del)
		{
			m_delegate = del;
		}

		public void FetchProducts(List<string> products, List<string> consumableProducts)
		{
			StoreStandIn.FetchProducts(products, consumableProducts, m_delegate.OnFetchedAppStoreProducts);
		}

		public void BuyProductID(string productId)
		{
			StoreStandIn.Purchase(productId, m_delegate.OnAppStorePurchasedComplete, PurchaseFailed);
		}

		/// <summary>
		/// Each restored product reaches the delegate as a completed purchase.
		/// </summary>
		public void RestorePurchases()
		{
			StoreStandIn.RestorePurchases(m_delegate.OnAppStorePurchasedComplete);
		}

		private void PurchaseFailed(string reason)
		{
			Debug.Log("App store purchase failed: " + reason);
			m_delegate.OnAppStorePurchasedFailed();
		}
	}
}
