// Stand-in for the app store SDK's product collection (Unity IAP's ProductCollection): the
// products the store stand-in (StoreStandIn) answers to a fetch.
namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		public Product[] all { get; private set; }

		internal ProductCollection(Product[] products)
		{
			all = products;
		}
	}
}
