using Core.Utils;

/// <summary>
/// The double fire power-up: twice the balls a shot while it runs.
/// </summary>
public class DoubleFire : BaseBehaviour
{
	private static bool s_active;

	public static int GetBallMutliplier()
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
		if (type == ScriptablePowerUp.Type.DOUBLE_FIRE)
		{
			s_active = active;
		}
	}
}
