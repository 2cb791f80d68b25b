using System.Collections.Generic;
using Core.Ads;
using Core.Utils;
using Evrario.Market;
using UnityEngine;

/// <summary>
/// Builds a cell per power-up asset. A press plays the power-up's rewarded ad and, once watched,
/// grants it for its duration with a countdown bar (more time on the bar when one of that type
/// runs). The double revenue cell buys the product instead. Running bars survive a pause or
/// restart, less the time away.
/// </summary>
public class PowerUps : BaseBehaviour
{
	[SerializeField]
	private PowerUpCell m_cellPrefab;
	[SerializeField]
	private RectTransform m_cellContainer;
	[SerializeField]
	private PowerUpBar m_barPrefab;
	[SerializeField]
	private RectTransform m_barContainer;

	private List<PowerUpCell> m_cells = new List<PowerUpCell>();
	private List<PowerUpBar> m_bars = new List<PowerUpBar>();

	protected override void Awake()
	{
		base.Awake();
		GameplayEvents.PrePause += HandlePrePause;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameplayEvents.PrePause -= HandlePrePause;
	}

	protected override void Start()
	{
		base.Start();
		List<ScriptablePowerUp> powerUps = new List<ScriptablePowerUp>(Resources.LoadAll<ScriptablePowerUp>("PowerUps"));
		powerUps.Sort();

		for (int i = 0; i < powerUps.Count; i++)
		{
			PowerUpCell cell = Instantiate(m_cellPrefab, m_cellContainer, false);
			cell.Configure(powerUps[i], this);
			m_cells.Add(cell);
		}

		RestoreBars(powerUps);
	}

	public void PowerUpPressed(ScriptablePowerUp powerUp)
	{
		if (powerUp.type == ScriptablePowerUp.Type.IAP_DOUBLE_REVENUE)
		{
			EvrarioObjects.Product product = ProductManager.Instance.GetProductWithClientID(FalafelProducts.GetDoubleRevenueProduct());
			ProductManager.Instance.BuyProduct(product, OnDoubleRevenuePurchased);
		}
		else
		{
			MonoSingleton<AdsManager>.Instance.ShowUserRequestedAd((AdsManager.VideoResult result) => OnVideoFinished(result, powerUp), powerUp.rewardPlacement);
		}
	}

	private void OnVideoFinished(AdsManager.VideoResult result, ScriptablePowerUp powerUp)
	{
		switch (result)
		{
			case AdsManager.VideoResult.Finished:
				GrantPowerUp(powerUp);
				break;
			case AdsManager.VideoResult.FailedNoInternet:
				PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
				break;
		}
	}

	private void OnDoubleRevenuePurchased(EvrarioObjects.Product product, ProductManager.PurchaseResult result)
	{
		if (result == ProductManager.PurchaseResult.SUCCESS)
		{
			MonoSingleton<Kitty>.Instance.SetMultiplierGraphic();
		}
	}

	private void GrantPowerUp(ScriptablePowerUp powerUp)
	{
		PowerUpBar bar = GetBar(powerUp.type);
		if (bar == null)
		{
			CreateBar(powerUp);
		}
		else
		{
			bar.AddTime(powerUp.GetDuration());
		}
		GameplayEvents.SendPowerUpActivated(powerUp.type, true);
	}

	private PowerUpBar CreateBar(ScriptablePowerUp powerUp)
	{
		PowerUpBar bar = Instantiate(m_barPrefab, m_barContainer, false);
		bar.Configure(powerUp, this);
		m_bars.Add(bar);
		return bar;
	}

	private PowerUpBar GetBar(ScriptablePowerUp.Type type)
	{
		for (int i = 0; i < m_bars.Count; i++)
		{
			if (m_bars[i].GetPowerUpType() == type)
			{
				return m_bars[i];
			}
		}
		return null;
	}

	public void RemoveBar(PowerUpBar bar)
	{
		m_bars.Remove(bar);
	}

	public int GetNumActive()
	{
		return m_bars.Count;
	}

	public Vector3 GetPosition(ScriptablePowerUp.Type type)
	{
		for (int i = 0; i < m_cells.Count; i++)
		{
			if (m_cells[i].GetPowerUpType() == type)
			{
				return m_cells[i].transform.position;
			}
		}
		return Vector3.zero;
	}

	/// <summary>
	/// On pause each type's remaining and start seconds are saved (0 remaining with no bar) with
	/// the time; on resume the running bars lose the seconds spent away.
	/// </summary>
	private void HandlePrePause(bool pause)
	{
		if (pause)
		{
			for (int i = 0; i < (int)ScriptablePowerUp.Type.NUM_OF; i++)
			{
				ScriptablePowerUp.Type type = (ScriptablePowerUp.Type)i;
				PowerUpBar bar = GetBar(type);
				SaveDataManager.SetInt(BucketGameplay.POWER_UP_TIME_REMAINING, type.ToString(), bar == null ? 0 : bar.GetRemainingTime());
				SaveDataManager.SetInt(BucketGameplay.POWER_UP_START_TIME, type.ToString(), bar == null ? 0 : bar.GetStartTime());
			}
			SaveDataManager.SetLong(BucketGameplay.SUSPEND_TIMESTAMP_POWER, Date.GetEpochTimeMills());
		}
		else
		{
			int timeAway = GetSecondsAway();
			for (int i = 0; i < m_bars.Count; i++)
			{
				// A bar left at zero or below ends on its next update.
				m_bars[i].SetTime(m_bars[i].GetRemainingTime() - timeAway, m_bars[i].GetStartTime());
			}
		}
	}

	private void RestoreBars(List<ScriptablePowerUp> powerUps)
	{
		int timeAway = GetSecondsAway();
		for (int i = 0; i < powerUps.Count; i++)
		{
			string type = powerUps[i].type.ToString();
			int remaining = SaveDataManager.GetInt(BucketGameplay.POWER_UP_TIME_REMAINING, type, 0) - timeAway;
			if (remaining > 0)
			{
				PowerUpBar bar = CreateBar(powerUps[i]);
				bar.SetTime(remaining, SaveDataManager.GetInt(BucketGameplay.POWER_UP_START_TIME, type, 0));
				GameplayEvents.SendPowerUpActivated(powerUps[i].type, true);
			}
		}
	}

	/// <summary>
	/// Whole seconds since the last pause, as the bars' times are saved in whole seconds.
	/// </summary>
	private int GetSecondsAway()
	{
		long now = Date.GetEpochTimeMills();
		return (int)((now - SaveDataManager.GetLong(BucketGameplay.SUSPEND_TIMESTAMP_POWER, now)) / 1000);
	}
}
