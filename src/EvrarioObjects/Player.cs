using System;

namespace EvrarioObjects
{
	/// <summary>
	/// The server's player record, with every attribution (acquisition) recorded for it.
	/// </summary>
	[Serializable]
	public class Player
	{
		[Serializable]
		public class Acquisition
		{
			public string status;
			public string campaign;
			public string source;
			public string campaignHash;
			public string sourceHash;
		}

		public string objectID;
		public string country;
		public string pushNotificationToken;
		public bool recordAnalytics;
		public Acquisition[] acquisition;

		/// <summary>
		/// The acquisition with the organic status, or null.
		/// </summary>
		public Acquisition GetOrganicAcquisition()
		{
			if (acquisition != null)
			{
				foreach (Acquisition item in acquisition)
				{
					if (item != null && item.status == AppsFlyerTrackerCallbacks.CONVERSION_STATUS_ORGANIC)
						return item;
				}
			}
			return null;
		}

		public Acquisition GetAcquisitionWithCampaignHash(string campaignHash)
		{
			if (acquisition != null)
			{
				foreach (Acquisition item in acquisition)
				{
					if (item != null && item.campaignHash == campaignHash)
						return item;
				}
			}
			return null;
		}
	}
}
