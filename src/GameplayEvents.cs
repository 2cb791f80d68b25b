/// <summary>
/// A static hub of gameplay events: senders call the static Send methods, and any component can
/// subscribe to the matching event. Each Send method checks the event for null first, so sending
/// with no subscribers does nothing instead of throwing. Because the events are static, they keep a
/// reference to every subscriber until it unsubscribes, which is why handlers are removed in
/// OnDestroy.
/// </summary>
public class GameplayEvents 
{
	public delegate void UpgradePurchasedEvent(ScriptableUpgrade.Type type, FalafelServerObjects.FalafelUpgrade.UpgradeLevel upgrade, int level);
	public static event UpgradePurchasedEvent UpgradePurchased;
	public static void SendUpgradePurchasedEvent(ScriptableUpgrade.Type type, FalafelServerObjects.FalafelUpgrade.UpgradeLevel upgrade, int level)
	{
		if (UpgradePurchased != null)
		{
			UpgradePurchased(type, upgrade, level);
		}
	}

	/// <summary>
	/// Uses the same delegate signature as UpgradePurchased, but is raised through its own Send
	/// method.
	/// </summary>
	public static event UpgradePurchasedEvent UpgradeInitialised;
	public static void SendUpgradeInitialisedEvent(ScriptableUpgrade.Type type, FalafelServerObjects.FalafelUpgrade.UpgradeLevel upgrade, int level)
	{
		if (UpgradeInitialised != null)
		{
			UpgradeInitialised(type, upgrade, level);
		}
	}

	public delegate void PowerUpActivatedEvent(ScriptablePowerUp.Type type, bool active);
	public static event PowerUpActivatedEvent PowerUpActivated;
	public static void SendPowerUpActivated(ScriptablePowerUp.Type type, bool active)
	{
		if(PowerUpActivated != null)
		{
			PowerUpActivated(type, active);
		}
	}

	/// <summary>
	/// Shared by every parameterless event below.
	/// </summary>
	public delegate void GenericEvent();
	public static event GenericEvent LevelUp;
	public static void SendLevelUpEventEvent()
	{
		if (LevelUp != null)
		{
			LevelUp();
		}
	}

	public static event GenericEvent MoreCash;
	public static void SendMoreCashEvent()
	{
		if (MoreCash != null)
		{
			MoreCash();
		}
	}

	public static event GenericEvent CashSpent;
	public static void SendCashSpentEvent()
	{
		if (CashSpent != null)
		{
			CashSpent();
		}
	}

    public static event GenericEvent PrestigeReset;
    public static void SendPrestigeResetEvent()
    {
        if (PrestigeReset != null)
        {
            PrestigeReset();
        }
    }

    public static event GenericEvent UpdatedUpgrades;
    public static void SendUpdatedUpgradesEvent()
    {
        if (UpdatedUpgrades != null)
        {
            UpdatedUpgrades();
        }
    }

    /// <summary>
    /// Gameplay and Kitty save their state when pause is true, and Gameplay counts away earnings
    /// when it is false.
    /// </summary>
    public delegate void PrePauseEvent(bool pause);
    public static event PrePauseEvent PrePause;
    public static void SendPrePauseEvent(bool pause) 
    {
        if(PrePause != null)
        {
            PrePause(pause);
        }
    }    
}
