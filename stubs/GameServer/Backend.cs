// Stand-in for the game's server, in process. The client sends a JSON request by endpoint name
// and gets a JSON reply: {"hits":[...], "helpers":{...}} or {"error":"..."}. It keeps players,
// purchases, inventories and received analytics events in memory, and serves the upgrades,
// products, special offers, cross-promotion campaigns and game settings read from data/*.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Backend
	{
		public const string STORE_NAME = "StandInStore";

		private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

		public static readonly List<Player> Players = new List<Player>();
		/// <summary>Every verified purchase, in order.</summary>
		public static readonly List<Purchase> Purchases = new List<Purchase>();
		/// <summary>Player id to the codes of the products the player owns.</summary>
		public static readonly Dictionary<string, List<string>> Inventory = new Dictionary<string, List<string>>();
		public static readonly List<AnalyticsEvent> AnalyticsEvents = new List<AnalyticsEvent>();
		public static readonly List<Product> Products = new List<Product>();
		/// <summary>None by default; served with the products.</summary>
		public static readonly List<ProductSpecialOffer> SpecialOffers = new List<ProductSpecialOffer>();
		/// <summary>None by default.</summary>
		public static readonly List<CrossPromotionCampaign> CrossPromotions = new List<CrossPromotionCampaign>();
		/// <summary>The upgrade definitions, as served.</summary>
		public static JsonArray Upgrades;
		/// <summary>The game settings, as served.</summary>
		public static JsonObject Settings;

		static Backend()
		{
			LoadData();
		}

		public static string Handle(string endpoint, string requestJson)
		{
			JsonObject request = (string.IsNullOrEmpty(requestJson) ? null : JsonNode.Parse(requestJson) as JsonObject) ?? new JsonObject();

			switch (endpoint)
			{
				case "player/create":
					return CreatePlayer();
				case "player/get":
					return WithPlayer(request, player => ReplyOne(player));
				case "player/update":
					return WithPlayer(request, player => UpdatePlayer(player, request, false));
				case "player/update_token":
					return WithPlayer(request, player => UpdatePlayer(player, request, true));
				case "player/update_acquisition":
					return WithPlayer(request, player => UpdateAcquisition(player, request));
				case "products/get":
					return ReplyWithHelpers(Products, SpecialOffers);
				case "purchase/appstore":
					return WithPlayer(request, player => VerifyPurchase(player, request));
				case "inventory/get":
					return WithPlayer(request, player => ReplyList(GetInventory(player).Select(code => new JsonObject { ["productCode"] = code })));
				case "upgrades/get":
					return ReplyHits(Upgrades);
				case "settings/get":
					return ReplyHits(new JsonArray(Settings.DeepClone()));
				case "crosspromotion/campaigns":
					return ReplyList(CrossPromotions);
				case "analytics/events":
					return ReceiveEvents(request);
				default:
					return Error("unknown endpoint " + endpoint);
			}
		}

		private static string CreatePlayer()
		{
			Player player = new Player();
			player.objectID = Guid.NewGuid().ToString("N");
			Players.Add(player);
			return ReplyOne(player);
		}

		/// <summary>Each update changes only its own field: the country, or the push token.</summary>
		private static string UpdatePlayer(Player player, JsonObject request, bool token)
		{
			if (token)
				player.pushNotificationToken = (string)request["pushNotificationToken"];
			else
				player.country = (string)request["country"];
			return ReplyOne(player);
		}

		/// <summary>
		/// Replaces the player's acquisition with the same campaign hash, or adds it.
		/// </summary>
		private static string UpdateAcquisition(Player player, JsonObject request)
		{
			JsonNode node = request["acquisition"];
			if (node == null)
				return Error("no acquisition");

			Acquisition acquisition = node.Deserialize<Acquisition>(s_options);
			if (player.acquisition == null)
				player.acquisition = new List<Acquisition>();
			int index = player.acquisition.FindIndex(a => a.campaignHash == acquisition.campaignHash);
			if (index >= 0)
				player.acquisition[index] = acquisition;
			else
				player.acquisition.Add(acquisition);
			return ReplyOne(player);
		}

		/// <summary>
		/// Accepts a receipt the stand-in store issued for this product; the product goes into the
		/// player's inventory (once, unless it is consumable).
		/// </summary>
		private static string VerifyPurchase(Player player, JsonObject request)
		{
			string productCode = (string)request["productDefID"];
			string receipt = (string)request["receipt"];

			JsonObject receiptObject = null;
			try
			{
				receiptObject = string.IsNullOrEmpty(receipt) ? null : JsonNode.Parse(receipt) as JsonObject;
			}
			catch (JsonException)
			{
			}
			if (receiptObject == null || (string)receiptObject["store"] != STORE_NAME || string.IsNullOrEmpty(productCode) || (string)receiptObject["productId"] != productCode)
				return Error("receipt refused");

			Purchase purchase = new Purchase();
			purchase.playerID = player.objectID;
			purchase.productCode = productCode;
			purchase.restore = request["restore"] != null && (bool)request["restore"];
			Purchases.Add(purchase);

			List<string> inventory = GetInventory(player);
			Product product = Products.Find(p => p.code == productCode);
			if ((product != null && product.consumable) || !inventory.Contains(productCode))
				inventory.Add(productCode);

			JsonObject hit = new JsonObject
			{
				["productCode"] = purchase.productCode,
			};
			return ReplyOne(hit);
		}

		private static string ReceiveEvents(JsonObject request)
		{
			JsonArray events = request["events"] as JsonArray;
			if (events == null)
				return Error("no events");

			foreach (JsonNode node in events)
			{
				AnalyticsEvent analyticsEvent = new AnalyticsEvent();
				analyticsEvent.name = (string)node["name"];
				analyticsEvent.playerID = (string)node["playerID"];
				JsonArray parameters = node["parameters"] as JsonArray;
				if (parameters != null)
				{
					foreach (JsonNode parameter in parameters)
					{
						analyticsEvent.parameters[(string)parameter["name"]] = (string)parameter["value"];
					}
				}
				AnalyticsEvents.Add(analyticsEvent);
			}
			return ReplyHits(new JsonArray());
		}

		private static List<string> GetInventory(Player player)
		{
			List<string> inventory;
			if (!Inventory.TryGetValue(player.objectID, out inventory))
			{
				inventory = new List<string>();
				Inventory[player.objectID] = inventory;
			}
			return inventory;
		}

		private static string WithPlayer(JsonObject request, Func<Player, string> handle)
		{
			string playerID = (string)request["playerID"];
			Player player = Players.Find(p => p.objectID == playerID);
			return player != null ? handle(player) : Error("unknown player");
		}

		private static string ReplyOne<T>(T hit)
		{
			return ReplyList(new[] { hit });
		}

		private static string ReplyList<T>(IEnumerable<T> hits)
		{
			return ReplyHits(JsonSerializer.SerializeToNode(hits.ToList(), s_options).AsArray());
		}

		private static string ReplyWithHelpers<T, H>(IEnumerable<T> hits, List<H> helpers)
		{
			JsonObject reply = new JsonObject
			{
				["hits"] = JsonSerializer.SerializeToNode(hits.ToList(), s_options),
				["helpers"] = new JsonObject { [typeof(H).Name] = JsonSerializer.SerializeToNode(helpers, s_options) },
			};
			return reply.ToJsonString();
		}

		private static string ReplyHits(JsonArray hits)
		{
			JsonObject reply = new JsonObject { ["hits"] = hits.DeepClone() };
			return reply.ToJsonString();
		}

		private static string Error(string message)
		{
			return new JsonObject { ["error"] = message }.ToJsonString();
		}

		private static void LoadData()
		{
			Products.Clear();
			Products.AddRange(JsonSerializer.Deserialize<List<Product>>(ReadData("products.json"), s_options));
			SpecialOffers.Clear();
			SpecialOffers.AddRange(JsonSerializer.Deserialize<List<ProductSpecialOffer>>(ReadData("special_offers.json"), s_options));
			CrossPromotions.Clear();
			CrossPromotions.AddRange(JsonSerializer.Deserialize<List<CrossPromotionCampaign>>(ReadData("cross_promotions.json"), s_options));
			Upgrades = JsonNode.Parse(ReadData("upgrades.json")).AsArray();
			Settings = JsonNode.Parse(ReadData("settings.json")).AsObject();
		}

		private static string ReadData(string file)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "GameServer", "data", file);
			if (!File.Exists(path))
				path = Path.Combine(Path.GetDirectoryName(typeof(Backend).Assembly.Location), "GameServer", "data", file);
			return File.ReadAllText(path);
		}

		/// <summary>
		/// Forgets every player, purchase, inventory and event, and reloads the served data.
		/// </summary>
		internal static void ResetStandIn()
		{
			Players.Clear();
			Purchases.Clear();
			Inventory.Clear();
			AnalyticsEvents.Clear();
			LoadData();
		}
	}
}
