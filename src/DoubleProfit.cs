using Core.Utils;

/// <summary>
/// The double profit power-up: hits pay twice while it runs, and the kitty's multiplier shows it.
/// </summary>
public class DoubleProfit : BaseBehaviour
{
	private static bool s_active;

	public static int GetMutliplier()
	{
		return s_active ? 2 : 1;
	}

	protected override void Awake()
	{
		base.Awake();
		GameplayEvents.PowerUpActivated += HandlePowerUpActivated;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameplayEvents.PowerUpActivated -= HandlePowerUpActivated;
		s_active = false;
	}

	private void HandlePowerUpActivated(ScriptablePowerUp.Type type, bool active)
	{
		if (type == ScriptablePowerUp.Type.DOUBLE_PROFIT)
		{
			s_active = active;
			MonoSingleton<Kitty>.Instance.SetMultiplierGraphic();
		}
	}
}
