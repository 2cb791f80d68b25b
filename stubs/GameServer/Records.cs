// Stand-in for the game's server: the records it keeps and serves. Field names are the JSON
// names the game's client reads and writes.
using System.Collections.Generic;

namespace GameServer
{
	public class Acquisition
	{
		public string status;
		public string campaign;
		public string source;
		public string campaignHash;
		public string sourceHash;
	}

	public class Player
	{
		public string objectID;
		public string country;
		public string pushNotificationToken;
		public bool recordAnalytics = true;
		/// <summary>Null until the first acquisition is recorded.</summary>
		public List<Acquisition> acquisition;
	}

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
	}

	public class Purchase
	{
		public string playerID;
		public string productCode;
		public bool restore;
	}

	public class ProductSpecialOffer
	{
		public class Trigger
		{
			public string conditionType;
			public long value;
		}

		public string objectID;
		public string imageURL;
		public string oldProductCode;
		public string productCode;
		public string[] locations = new string[0];
		/// <summary>-1 for no limit.</summary>
		public int repeatCount = -1;
		public long cooldownTimer;
		public int cooldownBoots;
		public int cooldownSessions;
		public Trigger[] triggers = new Trigger[0];
	}

	public class CrossPromotionCampaign
	{
		public string objectID;
		public string[] locations = new string[0];
		public string targetURL;
		public string appName;
	}

	public class AnalyticsEvent
	{
		public string name;
		public string playerID;
		public Dictionary<string, string> parameters = new Dictionary<string, string>();
	}
}
