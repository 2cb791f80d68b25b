// Stand-in for the app store SDK's product (Unity IAP's Product, ProductDefinition and
// ProductMetadata): a product as the store stand-in (StoreStandIn) lists and sells it.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; internal set; }
		/// <summary>Null until the store has sold or restored the product.</summary>
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		internal bool consumable { get; private set; }

		internal ProductDefinition(string id, bool consumable)
		{
			this.id = id;
			this.consumable = consumable;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }

		internal ProductMetadata(decimal price, string currencyCode, string priceString)
		{
			localizedPrice = price;
			isoCurrencyCode = currencyCode;
			localizedPriceString = priceString;
		}
	}
}
