using System;
using UnityEngine;

namespace EvrarioObjects
{
	/// <summary>
	/// A product from the server. Store products carry a store receipt; the others are paid in the
	/// in-game currency named by costCurrency. Price fields are filled from the store.
	/// </summary>
	[Serializable]
	public class Product
	{
		public string code;
		public string clientID;
		public string name;
		public bool requiresStoreReceipt;
		public bool consumable;
		public bool showInShop;
		public string costCurrency;
		public long cost;
		public string localizedPrice;
		public string currencyCode;
		public decimal price;

		public void Print(string prefix)
		{
			Debug.Log(prefix + name);
		}

		public string GetCostCurrency()
		{
			return costCurrency;
		}

		public long GetCost()
		{
			return cost;
		}
	}
}
