/*
 * Wraps the player endpoints. Create or get fetches a player, stores it, tells the delegate, then
 * sends any country or token update asked for before a player existed. Later update replies are
 * copied field by field onto the stored object, so every holder of that object sees them. Only the
 * latest pending country and token are kept. Failures of create and get go to the delegate's
 * Error; failures of updates call nothing.
 */
using System;
using EvrarioObjects;
using UnityEngine;

namespace EvrarioServer
{
	/// <summary>
	/// Creates, loads and updates the server player. The created or loaded player reaches the
	/// delegate through PlayerCreated; later updates are copied onto that same player object.
	/// Updates asked for before the player exists are sent once it does.
	/// </summary>
	public class PlayerServer
	{
		public interface IDelegateCreate
		{
			void PlayerCreated(Player player);
			void Error();
		}

		[Serializable]
		private class PlayerRequest
		{
			public string playerID;
			public string country;
			public string pushNotificationToken;
			public Player.Acquisition acquisition;
		}

		private IDelegateCreate m_delegate;
		/// <summary>
		/// Null until create or get succeeds; updates asked for while it is null go into the two
		/// pending fields instead of being sent.
		/// </summary>
		private Player m_player;
		private string m_pendingCountry;
		private string m_pendingToken;

		public PlayerServer(IDelegateCreate del)
		{
			m_delegate = del;
		}

		public void CreatePlayer()
		{
			Server.Instance.SendRequest("player/create", "{}", reply =>
			{
				Player player = new ResponseObjectHandler(reply).GetHitFromIndex<Player>(0);
				if (player == null)
				{
					m_delegate.Error();
					return;
				}
				// The new id is stored before PlayerArrived, because pending updates sent from
				// there read the auth id through Send.
				Server.Instance.SetAuthPlayerId(player.objectID);
				PlayerArrived(player);
			}, m_delegate.Error);
		}

		public void GetPlayer()
		{
			Send("player/get", new PlayerRequest(), reply =>
			{
				Player player = new ResponseObjectHandler(reply).GetHitFromIndex<Player>(0);
				if (player == null)
				{
					m_delegate.Error();
					return;
				}
				PlayerArrived(player);
			}, m_delegate.Error);
		}

		public void UpdateAcquisition(string playerObjectID, Player.Acquisition acquisition)
		{
			PlayerRequest request = new PlayerRequest();
			request.acquisition = acquisition;
			// Not deferred: it takes the player id explicitly, so it can be sent before any player
			// is stored.
			Send("player/update_acquisition", request, CopyUpdate, null, playerObjectID);
		}

		public void UpdatePlayer(string countryCode)
		{
			if (m_player == null)
			{
				// A second call before the player arrives replaces the first value.
				m_pendingCountry = countryCode;
				return;
			}
			PlayerRequest request = new PlayerRequest();
			request.country = countryCode;
			Send("player/update", request, CopyUpdate, null);
		}

		public void UpdatePlayerNotificationToken(string token)
		{
			if (m_player == null)
			{
				m_pendingToken = token;
				return;
			}
			PlayerRequest request = new PlayerRequest();
			request.pushNotificationToken = token;
			Send("player/update_token", request, CopyUpdate, null);
		}

		private void PlayerArrived(Player player)
		{
			// Set first so that the UpdatePlayer calls below send their requests instead of
			// storing the values again.
			m_player = player;
			m_delegate.PlayerCreated(player);

			if (m_pendingCountry != null)
			{
				UpdatePlayer(m_pendingCountry);
				// Cleared after the call, which has already sent the request because m_player is
				// set.
				m_pendingCountry = null;
			}
			if (m_pendingToken != null)
			{
				UpdatePlayerNotificationToken(m_pendingToken);
				m_pendingToken = null;
			}
		}

		/// <summary>
		/// Copies the server's copy of the player onto the one the game holds.
		/// </summary>
		private void CopyUpdate(string reply)
		{
			Player updated = new ResponseObjectHandler(reply).GetHitFromIndex<Player>(0);
			// A reply for another player, or one with no hit, changes nothing; objectID is never
			// overwritten.
			if (m_player != null && updated != null && updated.objectID == m_player.objectID)
			{
				m_player.country = updated.country;
				m_player.pushNotificationToken = updated.pushNotificationToken;
				m_player.recordAnalytics = updated.recordAnalytics;
				m_player.acquisition = updated.acquisition;
			}
		}

		private void Send(string endpoint, PlayerRequest request, Action<string> onSuccess, Action onFail, string playerID = null)
		{
			// Without an explicit id, the request uses the authenticated player's id.
			request.playerID = playerID != null ? playerID : Server.Instance.AuthDetails.authPlayerId;
			Server.Instance.SendRequest(endpoint, JsonUtility.ToJson(request), onSuccess, onFail);
		}
	}
}
