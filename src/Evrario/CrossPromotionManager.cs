using System;
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

namespace Evrario
{
	/// <summary>
	/// Fetches the cross-promotion campaigns from the server once at start and hands out the one
	/// for a location. Until they arrive, or when the fetch fails, there is none anywhere.
	/// </summary>
	public class CrossPromotionManager : MonoSingleton<CrossPromotionManager>
	{
		private const string CAMPAIGNS_ENDPOINT = "crosspromotion/campaigns";

		private List<CrossPromotionCampaign> m_campaigns = new List<CrossPromotionCampaign>();

		// Set when a cross-promotion interstitial shows and cleared when another ad network's
		// interstitial shows, so the two take turns.
		private bool m_interstitialCoolingDown;

		protected override void Init()
		{
			EvrarioServer.Server.Instance.SendRequest(CAMPAIGNS_ENDPOINT, "{}", HandleCampaigns, HandleCampaignsFailed);
		}

		private void HandleCampaigns(string json)
		{
			EvrarioServer.ResponseObjectHandler response = new EvrarioServer.ResponseObjectHandler(json);
			m_campaigns.Clear();
			for (int i = 0; i < response.GetNumHits(); i++)
			{
				m_campaigns.Add(response.GetHitFromIndex<CrossPromotionCampaign>(i));
			}
		}

		private void HandleCampaignsFailed()
		{
			Debug.Log("Cross-promotion campaigns could not be fetched");
		}

		/// <summary>
		/// The first campaign that lists location, or null.
		/// </summary>
		public CrossPromotionCampaign GetCampaign(string location)
		{
			foreach (CrossPromotionCampaign campaign in m_campaigns)
			{
				if (campaign.locations != null && Array.IndexOf(campaign.locations, location) >= 0)
				{
					return campaign;
				}
			}
			return null;
		}

		public bool IsInterstitialCoolingDown()
		{
			return m_interstitialCoolingDown;
		}

		public void SetInterstitialCoolingDown(bool coolingDown)
		{
			m_interstitialCoolingDown = coolingDown;
		}
	}
}
