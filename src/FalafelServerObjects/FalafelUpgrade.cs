using System;

namespace FalafelServerObjects
{
	/// <summary>
	/// An upgrade from the server: its levels, each with a cost and the values the upgrade's effect
	/// reads (only the ones that upgrade uses are set).
	/// </summary>
	[Serializable]
	public class FalafelUpgrade
	{
		[Serializable]
		public class UpgradeParameters
		{
			/// <summary>Cannons, bumpers or balls per shot.</summary>
			public int amount;
			/// <summary>Ball power.</summary>
			public int power;
			/// <summary>Seconds between auto-fire shots.</summary>
			public float delay;
			/// <summary>Bumper width.</summary>
			public float width;
			/// <summary>Ball size multiplier.</summary>
			public float ballSize;
		}

		[Serializable]
		public class UpgradeLevel
		{
			public long cost;
			public UpgradeParameters parameters;
		}

		public string clientID;
		public UpgradeLevel[] upgradeLevels;
	}
}
