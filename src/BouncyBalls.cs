using Core.Utils;

/// <summary>
/// The bouncy balls power-up: while it runs a ball leaves each hit half as fast again.
/// </summary>
public class BouncyBalls : BaseBehaviour
{
	private static bool s_active;

	public static float GetBounceMultiplier()
	{
		return s_active ? 1.5f : 1f;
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
		if (type == ScriptablePowerUp.Type.BOUNCY_BALLS)
		{
			s_active = active;
		}
	}
}
