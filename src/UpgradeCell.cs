/*
 * Shop cell for one upgrade type. Configure links the asset with the server's level list and
 * announces the saved level, so gameplay components can apply it. Reconfigure runs on start, on
 * enable, on cash and upgrade-list events, and when another type is bought. It redraws the price,
 * colours and level, hides the cell once it is fully upgraded, and tracks affordability in a
 * static set. BuyUpgrade spends the cached m_cost, bumps the saved level, fires the purchase event
 * and sends analytics. The saved value is a zero-based index into upgradeLevels: index n is the
 * level owned, n+1 is the level for sale, and the label shows n+1.
 */
using Core.Audio;
using Core.Utils;
using FalafelServerObjects;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeCell : BaseItemCell
{
	[SerializeField]
	private Text m_costUI;
	[SerializeField]
	private Button m_buyButton;
	[SerializeField]
	private UIAnimator m_animator;
	[SerializeField]
	private Text m_levelText;

	private ScriptableUpgrade m_scriptableUpgrade;
	private FalafelUpgrade m_upgrade;
	/// <summary>
	/// This holds the next level's price as computed by the latest Reconfigure or BuyUpgrade;
	/// BuyUpgrade checks cash against it.
	/// </summary>
	private ulong m_cost;

	private const string ANIM_UPGRADE = "Upgrade";
	private const string ANIM_LOCKED = "Locked";
	private const string ANIM_PURCHASE = "Purchase";
	/// <summary>
	/// Static, so it holds every cell whose upgrade was affordable at its last Reconfigure.
	/// </summary>
	private static readonly HashSet<UpgradeCell> s_powerupAvailable = new HashSet<UpgradeCell>();

	/// <summary>
	/// Returns true while at least one cell could be afforded at its last redraw.
	/// </summary>
	public static bool IsPowerupAvailable()
	{
		return s_powerupAvailable.Count > 0;
	}

	protected override void Start()
	{
		base.Start();
		// Reconfigure runs once before subscribing, so the cell is drawn with the current cash
		// right away.
		Reconfigure();
		GameplayEvents.MoreCash += Reconfigure;
		GameplayEvents.UpdatedUpgrades += Reconfigure;
		GameplayEvents.UpgradePurchased += HandleUpgradePurchased;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Removing the cell keeps a destroyed cell from holding the availability flag on.
		s_powerupAvailable.Remove(this);
		GameplayEvents.MoreCash -= Reconfigure;
		GameplayEvents.UpdatedUpgrades -= Reconfigure;
		GameplayEvents.UpgradePurchased -= HandleUpgradePurchased;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// The redraw is skipped until Configure has supplied an asset.
		if (m_scriptableUpgrade != null)
			Reconfigure();
	}

	public void Configure(ScriptableUpgrade item, FalafelUpgrade upgrade)
	{
		Configure(item);
		m_scriptableUpgrade = item;
		m_upgrade = upgrade;

		int level = SaveDataManager.GetInt("upgrade_level_", m_scriptableUpgrade.type.ToString(), 0);
		// Clamping keeps a saved level above the server's top level from indexing past the array.
		// An empty array clamps 0 to -1, so the check below skips the event.
		int levelIndex = Mathf.Clamp(level, 0, m_upgrade.upgradeLevels.Length - 1);
		if (levelIndex >= 0)
			GameplayEvents.SendUpgradeInitialisedEvent(m_scriptableUpgrade.type, m_upgrade.upgradeLevels[levelIndex], level + 1);
	}

	public ScriptableUpgrade.Type GetUpgradeType()
	{
		return m_scriptableUpgrade.type;
	}

	public Vector3 GetButtonPosition()
    {
		var position = m_buyButton.transform.position;
		return position;
	}

	private void HandleUpgradePurchased(ScriptableUpgrade.Type type, FalafelUpgrade.UpgradeLevel upgrade, int level)
	{
		// Purchases of this cell's own type are redrawn by the purchase animation callback. Other
		// purchases change the cash, so the cell redraws now.
		if (type != m_scriptableUpgrade.type)
		{
			Reconfigure();
		}
	}

	private void Reconfigure()
	{
		ulong cash = MonoSingleton<Kitty>.Instance.GetCashAmount();
		int level = SaveDataManager.GetInt("upgrade_level_", m_scriptableUpgrade.type.ToString(), 0);

		// Example: with 5 levels, a saved index of 4 leaves nothing to buy, so the cell hides.
		if (level + 1 >= m_upgrade.upgradeLevels.Length)
		{
			s_powerupAvailable.Remove(this);
			m_buyButton.interactable = false;
			m_image.color = m_buyButton.colors.disabledColor;
			m_costUI.text = Core.Localisation.TextManager.Get($"{"Upgrades"}.{ "FullyUpgraded"}");
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		m_levelText.text = string.Format(Core.Localisation.TextManager.Get($"{"Upgrades"}.{"Level"}"), level + 1);

		// When a parent is inactive, the price refresh is skipped and the old cost and texts stay.
		if (m_upgrade.upgradeLevels.Length > level + 1 && gameObject.activeInHierarchy)
		{
			FalafelUpgrade.UpgradeLevel ul = m_upgrade.upgradeLevels[level + 1];
			// The raw cost times the prestige multiplier (converted to long) is rounded down to a
			// multiple of 10. Example: cost 1234 with multiplier 2 gives 2468, which becomes 2460.
			m_cost = (ulong)(ul.cost * (long)MonoSingleton<Prestige>.Instance.GetCostMultiplier()) / 10ul * 10ul;
			bool hasEnoughCash = cash >= m_cost;
			if (hasEnoughCash)
            {
				s_powerupAvailable.Add(this);
				m_buyButton.interactable = true;
				m_animator.PlayAnimation(ANIM_UPGRADE);
				m_buttonImage.color = m_scriptableUpgrade.colour;
                m_image.color = m_scriptableUpgrade.colour;
                m_levelText.color = m_scriptableUpgrade.colour;
			} 
			else
			{
				s_powerupAvailable.Remove(this);
				// Unaffordable cells stay clickable, so BuyUpgrade can play the not-enough-cash
				// feedback.
				m_buyButton.interactable = true;
				m_animator.PlayAnimation(ANIM_LOCKED);
                m_image.color = Color.black;
				m_buttonImage.color = Color.black;
				m_levelText.color = Color.black;

			}
			m_costUI.text = string.Format(Core.Localisation.TextManager.Get("Gameplay.CashString"), MonoSingleton<Kitty>.Instance.GetStringAmount(m_cost));
		}
	}

	public void BuyUpgrade()
	{
		if (m_cost <= MonoSingleton<Kitty>.Instance.GetCashAmount())
		{
			int level = SaveDataManager.GetInt("upgrade_level_", m_scriptableUpgrade.type.ToString(), 0);
			// After the increment, the saved index is the level just bought.
			level++;
            SaveDataManager.SetInt("upgrade_level_", m_scriptableUpgrade.type.ToString(), level);
            MonoSingleton<Kitty>.Instance.SpendAmount(m_cost);

			// The price actually paid is kept for the analytics event, because m_cost moves on to
			// the next level below.
			ulong oldCost = m_cost;
			if (m_upgrade.upgradeLevels.Length > level + 1 && gameObject.activeInHierarchy)
			{
				FalafelUpgrade.UpgradeLevel ul = m_upgrade.upgradeLevels[level + 1];
				m_cost = (ulong)(ul.cost * (long)MonoSingleton<Prestige>.Instance.GetCostMultiplier()) / 10ul * 10ul;
				m_costUI.text = string.Format(Core.Localisation.TextManager.Get("Gameplay.CashString"), MonoSingleton<Kitty>.Instance.GetStringAmount(m_cost));
				m_levelText.text = string.Format(Core.Localisation.TextManager.Get($"{"Upgrades"}.{"Level"}"), level + 1);
			}
			else
			{
				// No next price: the button stays off until Reconfigure hides or redraws the cell.
				m_buyButton.interactable = false;
			}

			// This guards the read of upgradeLevels at the new index.
			if (m_upgrade.upgradeLevels.Length > level)
			{
				MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.BUTTON_POSITIVE);
				HapticFeedbackManager.MEDIUM_IMPACT_HAPTIC.Trigger();
				// The cell redraws itself when the purchase animation ends.
				m_animator.PlayAnimation(ANIM_PURCHASE, () => { Reconfigure(); });
				// Listeners receive the bought level's data and its one-based number.
				GameplayEvents.SendUpgradePurchasedEvent(m_scriptableUpgrade.type, m_upgrade.upgradeLevels[level], level + 1);
				List<Core.Analytics.Dispatcher.Param> options = new List<Core.Analytics.Dispatcher.Param>();
				options.Add(new Core.Analytics.Dispatcher.Param("level_number", Core.Utils.MonoSingleton<LevelManager>.Instance.GetLevel()));
				options.Add(new Core.Analytics.Dispatcher.Param("prestige_level", Core.Utils.MonoSingleton<Prestige>.Instance.GetLevel()));
				options.Add(new Core.Analytics.Dispatcher.Param("cost", oldCost));
				Core.Analytics.Dispatcher.SendEvent("upgrade_purchased", options.ToArray());
			}
		}
		else
		{
			MonoSingleton<Kitty>.Instance.ShowPurchaseFeedback();
			HapticFeedbackManager.MEDIUM_IMPACT_HAPTIC.Trigger();
        }
	}

}
