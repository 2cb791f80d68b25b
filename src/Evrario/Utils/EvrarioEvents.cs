using System;

namespace Evrario.Utils
{
	/// <summary>
	/// Framework-wide events about the server player and the game settings.
	/// </summary>
	public static class EvrarioEvents
	{
		public static event Action<EvrarioObjects.Player> NewPlayer;
		public static event Action<EvrarioObjects.Player> PlayerSwappedAccount;
		public static event Action GameSettingsUpdated;

		public static void SendNewPlayerEvent(EvrarioObjects.Player player)
		{
			if (NewPlayer != null)
				NewPlayer(player);
		}

		public static void SendGameSettingsUpdatedEvent()
		{
			if (GameSettingsUpdated != null)
				GameSettingsUpdated();
		}

		/// <summary>
		/// Nothing listens for the server receiving the country code.
		/// </summary>
		public static void SendServerRecievedCountryCodeEvent()
		{
		}
	}
}
