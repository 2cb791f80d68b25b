/// <summary>
/// The bigger balls power-up: balls spawned while it runs are twice the size.
/// </summary>
public class BiggerBalls : PowerUpEffect
{
	private static bool s_active;

	public static float GetSizeMultiplier()
	{
		return s_active ? 2f : 1f;
	}

	protected override ScriptablePowerUp.Type GetPowerUpType()
	{
		return ScriptablePowerUp.Type.BIGGER_BALLS;
	}

	protected override void Activate(bool active)
	{
		s_active = active;
	}
}
