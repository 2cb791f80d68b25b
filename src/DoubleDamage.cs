using Core.Utils;

/// <summary>
/// The double damage power-up: balls deal twice the damage while it runs.
/// </summary>
public class DoubleDamage : BaseBehaviour
{
	private static bool s_active;

	public static int GetDamageMutliplier()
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
		if (type == ScriptablePowerUp.Type.DOUBLE_DAMAGE)
		{
			s_active = active;
		}
	}
}
