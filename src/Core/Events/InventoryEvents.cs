using System;

namespace Core.Events
{
	/// <summary>
	/// Inventory notifications: the player's owned items were fetched from the server.
	/// </summary>
	public static class InventoryEvents
	{
		public static event Action InventoryFetched;

		public static void SendInventoryFetchedEvent()
		{
			if (InventoryFetched != null)
			{
				InventoryFetched();
			}
		}
	}
}
