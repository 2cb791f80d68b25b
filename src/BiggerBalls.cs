using Core.Utils;

/// <summary>
/// The bigger balls power-up: balls spawned while it runs are twice the size.
/// </summary>
public class BiggerBalls : BaseBehaviour
{
	private static bool s_active;

	public static float GetSizeMultiplier()
	{
		return s_active ? 2f : 1f;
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
		if (type == ScriptablePowerUp.Type.BIGGER_BALLS)
		{
			s_active = active;
		}
	}
}
