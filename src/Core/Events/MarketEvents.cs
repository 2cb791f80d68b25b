using System;

namespace Core.Events
{
	/// <summary>
	/// Market notifications: the product list (and what the player owns) has changed.
	/// </summary>
	public static class MarketEvents
	{
		public static event Action ProductsFetched;

		public static void SendProductsFetchedEvent()
		{
			if (ProductsFetched != null)
			{
				ProductsFetched();
			}
		}
	}
}
