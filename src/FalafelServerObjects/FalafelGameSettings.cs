/*
 * Plain data holding the server's game settings, with nested classes for gameplay, tutorial, pins,
 * power-ups and prestige balls. Every class is marked Serializable, because Unity's JsonUtility
 * only fills fields of serializable types, including the nested parts. Fields missing from the
 * JSON keep their C# defaults: 0, false or null. Each power-up and each prestige ball has its own
 * named field, sharing one settings class.
 */
using System;

namespace FalafelServerObjects
{
	/// <summary>
	/// The game's tuning values served by the game server. Times are in milliseconds unless noted.
	/// </summary>
	[Serializable]
	public class FalafelGameSettings
	{
		[Serializable]
		public class GameplaySettings
		{
			[Serializable]
			public class TutorialSettings
			{
				public bool fullTutorial;
				public int passiveOffUpgrades;
				public int powerUpTutorialLevel;
				public int idleTime;
			}

			[Serializable]
			public class PinSettings
			{
				public int minNumPins;
				public int maxNumPins;
				public float pinStrengthScalar;
				public int pinMinPower;
				public int pinMaxPower;
				public float pinMinRadius;
				public float pinMaxRadius;
			}

			public TutorialSettings tutorialSettings;
			public PinSettings pinSettings;
			public int clickCooldown;
			public float ballPowerMin;
			public float ballPowerMax;
			public float tabletBallPowerMultiplier;
			/// <summary>
			/// A long, unlike the other times, so it can go past int's limit of 2,147,483,647
			/// milliseconds, about 24.8 days.
			/// </summary>
			public long timeBeforeAFKBonus;
			public int collectButtonTimeout;
			public int collectDoubleEffectTime;
			public int cashAnimationTime;
			public int collectDoubleCooldown;
			public float collectDoubleChance;
		}

		[Serializable]
		public class PowerUpSettings
		{
			/// <summary>
			/// duration in seconds; order is the position in the power-up list.
			/// </summary>
			[Serializable]
			public class BaseSetting
			{
				public int duration;
				public int order;
			}

			public BaseSetting makeItRain;
			public BaseSetting doubleProfit;
			public BaseSetting doubleDamage;
			public BaseSetting bouncyBalls;
			public BaseSetting biggerBalls;
			public BaseSetting doubleFire;
			/// <summary>
			/// A separate entry with the same shape as the other power-ups.
			/// </summary>
			public BaseSetting iapDoubleProfit;
		}

		[Serializable]
		public class PrestigeBallSettings
		{
			[Serializable]
			public class PrestigeBall
			{
				public int order;
				public int availableLevel;
				public int power;
			}

			public PrestigeBall fire;
			public PrestigeBall energy;
			public PrestigeBall disco;
			public PrestigeBall rainbow;
			public PrestigeBall eyeball;
		}

		public string noAdsProductID;
		public string doubleRevenueProductID;
		public int levelsBetweenSpecialOffer;
		/// <summary>
		/// The interstitial locations where an interstitial may show.
		/// </summary>
		public string[] interstitialLocations;
		public GameplaySettings gameplaySettings;
		public PowerUpSettings powerUpSettings;
		public PrestigeBallSettings prestigeBallSettings;
	}
}
