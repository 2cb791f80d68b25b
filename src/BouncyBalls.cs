/// <summary>
/// The bouncy balls power-up: while it runs a ball leaves each hit half as fast again.
/// </summary>
public class BouncyBalls : PowerUpEffect
{
	private static bool s_active;

	public static float GetBounceMultiplier()
	{
		return s_active ? 1.5f : 1f;
	}

	protected override ScriptablePowerUp.Type GetPowerUpType()
	{
		return ScriptablePowerUp.Type.BOUNCY_BALLS;
	}

	protected override void Activate(bool active)
	{
		s_active = active;
	}
}
