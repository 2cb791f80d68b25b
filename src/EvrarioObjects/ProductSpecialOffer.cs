using System;

namespace EvrarioObjects
{
	/// <summary>
	/// A special offer from the server: which product it sells (replacing oldProductCode), where and
	/// how often it may show, and the triggers that must all hold.
	/// </summary>
	[Serializable]
	public class ProductSpecialOffer
	{
		[Serializable]
		public class Trigger
		{
			public string conditionType;
			public long value;
		}

		public string objectID;
		public string imageURL;
		public string oldProductCode;
		public string productCode;
		public string[] locations;
		public int repeatCount;
		public long cooldownTimer;
		public int cooldownBoots;
		public int cooldownSessions;
		public Trigger[] triggers;
	}
}
