using Core.Utils;

/// <summary>
/// The prestige level: saved, up by one on each prestige reset. Upgrade prices are multiplied by
/// level + 1, so the first prestige doubles them.
/// </summary>
public class Prestige : MonoSingleton<Prestige>
{
	private const string PRESTIGE_LEVEL_KEY = "prestige_level";

	protected override void Init()
	{
		GameplayEvents.PrestigeReset += HandlePrestigeReset;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameplayEvents.PrestigeReset -= HandlePrestigeReset;
	}

	public int GetLevel()
	{
		return SaveDataManager.GetInt(PRESTIGE_LEVEL_KEY, 0);
	}

	public float GetCostMultiplier()
	{
		return GetLevel() + 1;
	}

	private void HandlePrestigeReset()
	{
		SaveDataManager.SetInt(PRESTIGE_LEVEL_KEY, GetLevel() + 1);
	}
}
