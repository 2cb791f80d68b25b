// Stand-in for the app store (the platform store that Unity IAP talks to), in process.
// It lists every product the game asks for as available, at price 0.
// A purchase is refused as unpaid, and a restore finds nothing, unless a test's own call sets
// Pays; then a purchase issues a receipt and a non-consumable is remembered for restores.
// Every answer arrives on a later frame. Core.Market.AppStore is the only caller in the game.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class StoreStandIn
	{
		private const string CURRENCY_CODE = "USD";
		private const string STORE_NAME = "StandInStore";

		// Every product the game has asked for, by id
		private static Dictionary<string, Product> s_products = new Dictionary<string, Product>();
		// Receipts of the non-consumables bought, by id, in purchase order, for restores
		private static List<KeyValuePair<string, string>> s_ownedReceipts = new List<KeyValuePair<string, string>>();

		#region Test controls
		/// <summary>
		/// Whether the player pays. False: purchases are refused and restores find nothing.
		/// Only a test's own call may set it; nothing in the game, the example or settings does.
		/// </summary>
		public static bool Pays { get; set; }
		#endregion

		#region Store
		/// <summary>
		/// Answers on a later frame with every product asked for, available, at price 0.
		/// </summary>
		public static void FetchProducts(IEnumerable<string> productIds, IEnumerable<string> consumableIds, Action<ProductCollection> onFetched)
		{
			var asked = new List<KeyValuePair<string, bool>>();
			foreach (var id in productIds)
			{
				asked.Add(new KeyValuePair<string, bool>(id, false));
			}
			foreach (var id in consumableIds)
			{
				asked.Add(new KeyValuePair<string, bool>(id, true));
			}

			StandIn.Schedule(() =>
			{
				var products = new List<Product>();
				foreach (var pair in asked)
				{
					var product = GetOrAddProduct(pair.Key, pair.Value);
					product.availableToPurchase = true;
					products.Add(product);
				}
				onFetched(new ProductCollection(products.ToArray()));
			});
		}

		/// <summary>
		/// Answers on a later frame: the product with a new receipt when the player pays, else
		/// onFailed with the reason ("unavailable" for a product never fetched, else "unpaid").
		/// </summary>
		public static void Purchase(string productId, Action<Product> onPurchased, Action<string> onFailed)
		{
			StandIn.Schedule(() =>
			{
				Product product;
				if (!s_products.TryGetValue(productId, out product) || !product.availableToPurchase)
				{
					onFailed("unavailable");
				}
				else if (!Pays)
				{
					onFailed("unpaid");
				}
				else
				{
					product.receipt = CreateReceipt(productId);
					if (!product.definition.consumable)
					{
						s_ownedReceipts.Add(new KeyValuePair<string, string>(productId, product.receipt));
					}
					onPurchased(product);
				}
			});
		}

		/// <summary>
		/// Answers on a later frame with each non-consumable bought before, carrying its receipt,
		/// when the player pays; otherwise nothing is found and nothing is called.
		/// </summary>
		public static void RestorePurchases(Action<Product> onRestored)
		{
			StandIn.Schedule(() =>
			{
				if (!Pays)
				{
					return;
				}

				foreach (var owned in new List<KeyValuePair<string, string>>(s_ownedReceipts))
				{
					var product = GetOrAddProduct(owned.Key, false);
					product.receipt = owned.Value;
					onRestored(product);
				}
			});
		}
		#endregion

		internal static void ResetStandIn()
		{
			Pays = false;
			s_products.Clear();
			s_ownedReceipts.Clear();
		}

		private static Product GetOrAddProduct(string productId, bool consumable)
		{
			Product product;
			if (!s_products.TryGetValue(productId, out product))
			{
				product = new Product(new ProductDefinition(productId, consumable), CreateMetadata());
				s_products.Add(productId, product);
			}
			return product;
		}

		private static ProductMetadata CreateMetadata()
		{
			return new ProductMetadata(0m, CURRENCY_CODE, "$0.00");
		}

		private static string CreateReceipt(string productId)
		{
			return System.Text.Json.JsonSerializer.Serialize(new { store = STORE_NAME, productId = productId });
		}
	}
}
