using System;
using UnityEngine;

namespace EvrarioServer
{
	/// <summary>
	/// Fetches the player's products (with the special offers as helper objects) from the server.
	/// </summary>
	public class ProductServer
	{
		public interface IDelegate
		{
			void GetProductsSuccess(ResponseObjectHandler objHandler);
			void GetProductsCacheSuccess(ResponseObjectHandler objHandler);
			void GetProductsFail();
		}

		private const string PRODUCTS_ENDPOINT = "products/get";

		[Serializable]
		private class ProductsRequest
		{
			public string playerID;
		}

		private IDelegate m_delegate;

		public ProductServer(IDelegate del)
		{
			m_delegate = del;
		}

		/// <summary>
		/// A cached reply younger than cacheTime milliseconds answers without asking the server;
		/// 0 always asks.
		/// </summary>
		public void GetProducts(int cacheTime)
		{
			ProductsRequest request = new ProductsRequest();
			request.playerID = Server.Instance.AuthDetails.authPlayerId;
			string requestJson = JsonUtility.ToJson(request);

			string cached;
			if (cacheTime > 0 && Server.Instance.TryGetCachedReply(PRODUCTS_ENDPOINT, requestJson, cacheTime, out cached))
			{
				m_delegate.GetProductsCacheSuccess(new ResponseObjectHandler(cached));
				return;
			}

			Server.Instance.SendRequest(PRODUCTS_ENDPOINT, requestJson, reply =>
			{
				m_delegate.GetProductsSuccess(new ResponseObjectHandler(reply));
			}, m_delegate.GetProductsFail);
		}
	}
}
